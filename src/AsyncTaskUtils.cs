/*
 * Runs coroutines and delayed actions on the persistent AsyncTaskScript host, so they keep running
 * across scene loads.
 */
using System.Collections;
using UnityEngine;

public class AsyncTaskUtils
{
    public static Coroutine StartCoroutine(IEnumerator enumerator)
    {
        return AsyncTaskScript.Instance.StartCoroutine(enumerator);
    }
    public static void Invoke(System.Action task, float time)
    {
        AsyncTaskScript.Instance.StartCoroutine(InvokeDelay(task, time));
    }
    private static IEnumerator InvokeDelay(System.Action task, float time)
    {
        // WaitForSeconds counts scaled time, so Time.timeScale stretches or stalls the delay.
        yield return new WaitForSeconds(time);
        task();
    }
}
