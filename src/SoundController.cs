/*
 * Plays the AudioPlayer singleton's background music each time HallEntered is dispatched on the
 * context dispatcher.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class SoundController
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    private AudioPlayer _audioPlayer
    {
        get { return AudioPlayer.Instance; }
    }

    [PostConstruct]
    public void Initialize()
    {
        // Subscribes in PostConstruct, after injection has set the dispatcher.
        dispatcher.AddListener(NotificationType.HallEntered, OnHallEntered);
    }

    private void OnHallEntered()
    {
        _audioPlayer.PlayMusic(_audioPlayer.bgm);
    }
}
