using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread: they may be queued from any thread and run in this
/// component's Update once their delay (scaled game time) has passed. The component is created on
/// the first call, which must come from the main thread.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<KeyValuePair<float, Action>> Queued = new List<KeyValuePair<float, Action>>();
    private readonly List<KeyValuePair<float, Action>> _waiting = new List<KeyValuePair<float, Action>>();

    public static void RunOnMainThread(Action action, float delayTime = 0f)
    {
        if (_current == null)
        {
            var go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            _current = go.AddComponent<Loom>();
        }
        lock (Queued)
        {
            Queued.Add(new KeyValuePair<float, Action>(delayTime, action));
        }
    }

    void Update()
    {
        lock (Queued)
        {
            foreach (var item in Queued) _waiting.Add(new KeyValuePair<float, Action>(Time.time + item.Key, item.Value));
            Queued.Clear();
        }
        var due = _waiting.FindAll(item => item.Key <= Time.time);
        _waiting.RemoveAll(item => item.Key <= Time.time);
        foreach (var item in due) item.Value();
    }
}
