using UnityEngine;
using UnityEngine.UI;

public class ScreenAdaptation : MonoBehaviour
{
    public CanvasScaler CanvasScaler;
    // Start is called before the first frame update
    void Start()
    {
        ScreenManager.Instance.SetupCanvasScaler(CanvasScaler);
        // Keeps the 750x1334 design width in view: size 5 on a 1080x2340 screen becomes about
        // 6.09.
        Camera.main.orthographicSize = Camera.main.orthographicSize * 750.0f / 1334.0f * Screen.height / Screen.width;
    }
}
