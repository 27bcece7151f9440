/*
 * Shows short text messages through the single ToastView. When no instance exists it loads the
 * "Prefabs/Toast" prefab from Resources and instantiates it.
 */
using UnityEngine;

public class ToastUtils
{
    private static string _toastPrefabLocation = "Prefabs/Toast";
    private static ToastView _toastView;

    public static void ShowToast(string text)
    {
        // Instance is read again on each call, so a destroyed toast view leads to a new load.
        _toastView = ToastView.Instance;
        
        if (_toastView == null)
        {
           
            var prefab = Resources.Load<GameObject>(_toastPrefabLocation);
            var toastObject = Object.Instantiate(prefab);
            var toastView = toastObject.GetComponent<ToastView>();
            if (toastView == null)
            {
                toastObject.AddComponent<ToastView>();
            }

            _toastView = toastView;
        }

        if (_toastView != null)
        {
            _toastView.ShowText(text);
        }
    }
}
