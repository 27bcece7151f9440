/*
 * Plays background music and sound effects through two AudioSources on one GameObject that
 * survives scene loads and is reached through a static instance. Effects are picked by an index
 * into AltalixSetting's audio list or passed as a clip, and play as one-shots that layer over the
 * music. Music is started from a location string. An http location is downloaded asynchronously
 * and played from the completion handler on the main thread. Any other location is loaded at once
 * from Resources. _lastMusicRes holds the newest request, so a slower, older download cannot
 * replace it.
 */
using System;
using System.Collections;
using Altalix;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake and null before any AudioPlayer has woken.
    /// </summary>
    private static AudioPlayer _instance;

    public static AudioPlayer Instance
    {
        get { return _instance; }
    }

    public void Awake()
    {
        _instance = this;

        Debug.LogFormat("persistentDataPath: {0}", Application.persistentDataPath);

        // Sources assigned in the inspector are kept, and missing ones are added here so
        // PlayEffect and PlayMusic always have a source to use.
        if (MusicSource == null)
        {
            MusicSource = gameObject.AddComponent<AudioSource>();
        }

        if (EffectSource == null)
        {
            EffectSource = gameObject.AddComponent<AudioSource>();
        }

        // Keeps the object, and any music playing on it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public AudioSource MusicSource;
    public AudioSource EffectSource;

    public AudioClip bgm;
    public AudioClip success;
    public AudioClip fail;

    public void PlayEffect(Altalix.R.audios audioType)
    {
        // The enum value is used directly as the array index, so value 2 picks audioItems[2]. A
        // value outside the array leaves clip null, and the overload below then does nothing.
        var idx = (int) audioType;
        AudioClip clip = null;
        if (idx > -1 && idx < MonoSingleton<AltalixSetting>.instance.audioItems.Length)
        {
            clip = MonoSingleton<AltalixSetting>.instance.audioItems[idx].audioClip;
        }

        PlayEffect(clip);
    }

    public void PlayEffect(AudioClip clip)
    {
        if (clip != null)
        {
            // PlayOneShot mixes the clip over whatever EffectSource is already playing instead of
            // replacing its clip.
            EffectSource.PlayOneShot(clip);
        }
    }

    private float _musicVolume;
    private float _effectVolume;

    public float musicVolume
    {
        get { return _musicVolume; }
        set
        {
            // The value is written straight through to the source, so the change is heard at once.
            _musicVolume = value;
            MusicSource.volume = _musicVolume;
        }
    }

    public float effectVolume
    {
        get { return _effectVolume; }
        set
        {
            _effectVolume = value;
            EffectSource.volume = _effectVolume;
        }
    }

    private LoadCallback _lastCallback;
    private String _lastMusicRes;

    public void StartPlayMusic(string res)
    {
        // Recorded before loading starts, so onLoadCompleted can compare the finished request's
        // URL against the newest request.
        _lastMusicRes = res;
        LoadAudioClipAt(res, PlayMusic);
    }

    public void PlayMusic(AudioClip audioClip)
    {
        if (audioClip == null)
        {
            Debug.LogWarning("Play Music audioClip null");
        }

        if (audioClip == null) return;

        var audioSource = this.MusicSource;
        // Stops the current track first so the new clip starts from its beginning on the same
        // source.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        // Music loops until StopMusic or another PlayMusic call.
        audioSource.loop = true;
        audioSource.clip = audioClip;
        audioSource.Play();
    }

    public void StopMusic()
    {
        if (MusicSource.isPlaying)
        {
            MusicSource.Stop();
        }
    }

    private IEnumerator LoadAudioClip(string res, LoadCallback callback)
    {
        string uri = res;
        Debug.LogFormat("Load Resource uri. {0}", uri);

        using UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(uri, AudioType.MPEG);
        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogErrorFormat("Load Resource Network Error. {0}", request.error);
            callback(null);
        }
        else
        {
            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(request);
            callback(audioClip);
        }
    }

    private void LoadAudioClipAt(string location, LoadCallback callback)
    {
        Debug.LogFormat("Load Resource location. {0}", location);

        if (location.StartsWith(SongResourceLoader.HTTP_PREFIX))
        {
            var uri = location;
            UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(uri, AudioType.MPEG);
            var asyncOperation = request.SendWebRequest();
            // Completion goes to onLoadCompleted, which plays the clip itself.
            asyncOperation.completed += this.onLoadCompleted;
        }
        else
        {
            // Resources.Load takes paths without an extension, so everything from the last dot on
            // is dropped: "Audio/Commons/bgm.mp3" becomes "Audio/Commons/bgm".
            var lastIndex = location.LastIndexOf(".", StringComparison.Ordinal);
            if (lastIndex > -1)
            {
                location = location.Substring(0, lastIndex);
            }
            
            var audioClip = Resources.Load<AudioClip>(location);
            // The callback runs synchronously. A path with no matching asset passes null, which
            // PlayMusic logs and ignores.
            callback(audioClip);
        }
    }

    private void onLoadCompleted(AsyncOperation operation)
    {
        // The cast holds because this handler is only subscribed to operations returned by
        // SendWebRequest.
        var request = ((UnityWebRequestAsyncOperation) operation).webRequest;
        // A download that a later StartPlayMusic has overtaken is dropped.
        if (request.url != _lastMusicRes)
        {
            request.Dispose();
            return;
        }
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogErrorFormat("Load Resource Network Error. {0}", request.error);
            PlayMusic(null);
        }
        else
        {
            AudioClip audioClip = DownloadHandlerAudioClip.GetContent(request);
            // Playback is handed through Loom to the main thread, where the Unity audio calls are
            // made.
            Loom.RunOnMainThread(() => { PlayMusic(audioClip); });
        }
        // Reached on both the error and success paths after the clip has been taken out, and
        // releases the request.
        request.Dispose();
    }
}
