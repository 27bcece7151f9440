/*
 * Sets a quit flag and then raises ApplicationQuitEvent with this component, so handlers already
 * see IsApplicationQuited as true.
 */
using System;
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
    public Action<BaseBehaviour> ApplicationQuitEvent;

    private bool _isApplicationQuited = false;

    public bool IsApplicationQuited
    {
        get { return _isApplicationQuited; }
    }

    private void OnApplicationQuit()
    {
        this._isApplicationQuited = true;

        ApplicationQuitEvent?.Invoke(this);
    }
}
