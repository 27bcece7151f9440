/*
 * Hosts coroutines on a persistent MonoBehaviour that is built on first access during Play mode,
 * and keeps a small scheduling model. SimpleTaskScheduler turns a relative delay into an absolute
 * real-time due time, wraps the action in a ScheduledFutureTask and appends it to a
 * DelayedWorkQueue.
 */
using UnityEngine;

public class AsyncTaskScript : MonoBehaviour
{
    private const string GameObjectName = ("[" + nameof(AsyncTaskScript) + "]");

    private static AsyncTaskScript _instance;


    public static AsyncTaskScript Instance
    {
        get
        {
            // Outside Play mode no host object is made and callers get null.
            if (!Application.isPlaying)
            {
                return null;
            }

            // The UnityEngine.Object comparison also treats a destroyed host as null, so a new
            // host is built after destruction.
            if (_instance != null)
            {
                return _instance;
            }

            var gameObject = new GameObject(GameObjectName);
            DontDestroyOnLoad(gameObject);
            _instance = gameObject.GetComponent<AsyncTaskScript>();
            if (_instance == null)
            {
                _instance = gameObject.AddComponent<AsyncTaskScript>();
            }

            return _instance;
        }
    }
}

internal class SimpleTaskScheduler
{
    private DelayedWorkQueue _queue = new DelayedWorkQueue();

    public void Schedule(System.Action task, float delay)
    {
        // The due time is absolute and unscaled: at 12.5 s with delay 2 the task is stored for
        // 14.5 s.
        float nowTime = Time.realtimeSinceStartup;
        var scheduledTask = new ScheduledFutureTask(task, nowTime + delay);
        _queue.Add(scheduledTask);
    }

    public void AddDelayTask(System.Action task, float delayTime)
    {
        float nowTime = Time.realtimeSinceStartup;
        var newReadyTask = new ScheduledFutureTask(task, delayTime);
    }
}


internal class ScheduledFutureTask
{
    private readonly long _period;
    private System.Action _task;
    private float _time;

    public ScheduledFutureTask(System.Action task, float time, long period = 0)
    {
        _task = task;
        _time = time;
        _period = period;
    }
}

internal class DelayedWorkQueue
{
    private System.Collections.Generic.List<ScheduledFutureTask> _queue = new System.Collections.Generic.List<ScheduledFutureTask>();

    /// <summary>
    /// Tasks are appended in call order; nothing here sorts them by due time.
    /// </summary>
    public void Add(ScheduledFutureTask task)
    {
        _queue.Add(task);
    }
}
