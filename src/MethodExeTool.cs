/*
 * Runs coroutines and timed callbacks on a MonoBehaviour attached to a GameObject named toolObj,
 * which is created the first time it is needed. Invoke registers a handler keyed by its delegate,
 * replacing any handler already registered for that delegate. Each frame ToolScript adds the frame
 * time to every handler, which fires once per elapsed interval until its repeat count runs out and
 * is then removed. CancelInvoke removes a handler by the same delegate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class MethodExeTool
{

    private static ToolScript _script;
    private static ToolScript script
    {
        get
        {
            // Unity's == also treats a destroyed component as null, so a new object is created if
            // the old one was destroyed.
            if (_script == null)
            {
                _script = new GameObject("toolObj").AddComponent<ToolScript>();
            }
            return _script;
        }
    }
    public static void StartCoroutine(IEnumerator enumerator)
    {
        script.StartCoroutine(enumerator);
    }

    public static void Invoke(InvokeHandler.Handler method, float time, int repeat = 1)
    {
        InvokeHandler handler = new InvokeHandler();
        handler.method = method;
        handler.repeatTime = time;
        handler.repeat = repeat;
        script.AddHandler(handler);
    }

    public static void CancelInvoke(InvokeHandler.Handler method)
    {
        script.RemoveHandler(method);
    }


    public class InvokeHandler
    {
        public delegate void Handler();

        public Handler method;
        public float repeatTime = 1;
        public float curTime = 0;
        public int repeat = 1;

        public bool IsComplete
        {
            get
            {
                return repeat < 1;
            }
        }

        public void AddTime(float time)
        {
            curTime += time;
            // At most one firing per frame: with a 1-second interval and a 2.5-second frame,
            // curTime reaches 2.5, fires once and carries 1.5 into the next frame.
            if (curTime >= repeatTime)
            {
                curTime -= repeatTime;
                execute();
            }
        }
        void execute()
        {
            if (repeat > 0 && method != null)
            {
                method();
            }
            // repeat drops on every firing, so repeat = 3 calls the method three times before
            // IsComplete turns true; repeat = 0 is complete at once and never fires.
            repeat--;
        }
    }
}


class ToolScript : MonoBehaviour
{
    /// <summary>
    /// Keyed by delegate, so two timers for the same method cannot exist together.
    /// </summary>
    Dictionary<MethodExeTool.InvokeHandler.Handler, MethodExeTool.InvokeHandler> handlerList = new Dictionary<MethodExeTool.InvokeHandler.Handler, MethodExeTool.InvokeHandler>();

    /// <summary>
    /// Completed handlers are removed after the loop, because removing them during it would break
    /// the enumeration; the loop runs over a copy, since a handler may add or cancel timers.
    /// </summary>
    void Update()
    {
        foreach (var item in new List<MethodExeTool.InvokeHandler>(handlerList.Values))
        {
            item.AddTime(Time.deltaTime);
        }
        DeleteComplete();
    }

    void DeleteComplete()
    {
        List<MethodExeTool.InvokeHandler> deleteList = new List<MethodExeTool.InvokeHandler>();
        foreach (var item in handlerList.Values)
        {
            if (item.IsComplete)
            {
                deleteList.Add(item);
            }
        }

        foreach (var item in deleteList)
        {
            handlerList.Remove(item.method);
        }
    }

    public void AddHandler(MethodExeTool.InvokeHandler handler)
    {
        // Removing any existing entry first means re-adding the same method restarts its timer and
        // repeat count.
        RemoveHandler(handler.method);
        handlerList.Add(handler.method, handler);
    }

    public void RemoveHandler(MethodExeTool.InvokeHandler.Handler method)
    {
        if (handlerList.ContainsKey(method))
        {
            handlerList.Remove(method);
        }
    }

}
