/*
 * Passes an action and an optional delay straight to Loom.RunOnMainThread.
 */
using System;
using UnityEngine;

public class SimpleTaskService {

    public void RunOnMainThread(Action action, float delayTime = 0f) {
        Loom.RunOnMainThread(action, delayTime);
    }
}
