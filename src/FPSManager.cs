/*
 * Sets the target frame rate in Start. When isShowFPS is 1, it measures the average FPS over each
 * window longer than fpsMeasuringDelta and draws the value with IMGUI.
 */
using UnityEngine;

public class FPSManager : MonoBehaviour
{


    void Start()
    {
        timePassed = 0;
        Application.targetFrameRate = FPSFrameRate;
        isQuit = false;
    }

    [HideInInspector]
    public float fpsMeasuringDelta = 2.0f;
    public int FPSFrameRate = 120;

    public int isShowFPS;

    private float timePassed;
    private int m_FrameCount = 0;
    private float m_FPS = 0.0f;
    private bool isQuit = false;
    void Update()
    {
        ++m_FrameCount; ;
        timePassed += Time.deltaTime;

        // For example, 241 frames over 2.01 s give about 119.9. While the display is off the
        // counters never reset, so the first reading after enabling averages the whole span.
        if (timePassed > fpsMeasuringDelta && isShowFPS == 1)
        {
            m_FPS = m_FrameCount / timePassed;

            timePassed = 0;
            m_FrameCount = 0;
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            isQuit = true;
        }
    }
    void OnGUI()
    {
        if (isShowFPS == 1)
        {
            var tempStyle = new GUIStyle();
            tempStyle.normal.background = null;
            tempStyle.normal.textColor = new Color(1.0f, 0.5f, 0f);
            tempStyle.fontSize = 40;
            var tempRect = new Rect(Screen.width / 2 - 120, 200, 200, 200);
            GUI.Label(tempRect, "FPS: " + m_FPS, tempStyle);
        }
    }
}
