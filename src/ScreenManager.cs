/*
 * Lazily created singleton that computes screen scaling against a 750x1334 design size. Initialize
 * must run before scaleFactor and the ratio fields hold screen-based values. SetupCanvasScaler
 * sets a CanvasScaler to match width or height and overwrites scaleFactor with the matched axis
 * ratio. The private helpers scale object transforms by these values and test whether the pointer
 * or the first touch is over UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScreenManager {
    /// <summary>
    /// Created on the first read of Instance and never replaced afterwards.
    /// </summary>
    private static ScreenManager _instance;

    public static ScreenManager Instance {
        get {
            if (_instance == null)
                _instance = new ScreenManager();

            return _instance;
        }
    }

    private readonly Vector2 designSize = new Vector2(750f, 1334f);

    private float designWidth {
        get { return designSize.x; }
    }

    private float designHeight {
        get { return designSize.y; }
    }

    private float designRatio;
    private float screenRatio;

    private float screenXScale; //屏幕宽高比相对于设计宽高比的比例

    public float scaleFactor = 1f;

    //是否是苹果XR
    private bool isAppleXR;
    //是否是ipad
    private bool isApplePad;

    private ScreenManager() {
    }

    /// <summary>
    /// For a 1080x1920 screen, designRatio is 0.5622, screenRatio is 0.5625, screenXScale is about
    /// 0.9995 and scaleFactor is min(1.44, 1.4393), which is 1.4393.
    /// </summary>
    public void Initialize() {
        designRatio = designWidth / designHeight;
        // The 1f factor forces float division; plain int division would truncate to 0 on a
        // portrait screen.
        screenRatio = 1f * Screen.width / Screen.height;
        screenXScale = designRatio / screenRatio;
        // Taking the smaller axis ratio makes the whole design area fit on screen.
        scaleFactor = Mathf.Min(Screen.width / designWidth, Screen.height / designHeight);

        // A ratio at or below 0.5 sets isAppleXR, as 1125x2436 does at 0.46, and a ratio above 0.7
        // sets isApplePad, as 1536x2048 does at 0.75. Both flags come from the ratio only.
        isAppleXR = screenRatio <= 0.5f;
        isApplePad = screenRatio > 0.7f;
        Debug.LogFormat("[Screen] width:{0}, height:{1}, scaleFactor:{2}", Screen.width, Screen.height, scaleFactor);
    }

    public void SetupCanvasScaler(CanvasScaler canvasScaler) {
        if (canvasScaler == null) {
            return;
        }

        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        canvasScaler.referenceResolution = new Vector2(designWidth, designHeight);
        float deviceRatio = 1f * Screen.width / Screen.height;
        float settingRatio = 1f * canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y;
        // Screens relatively wider than the design match height (1) and narrower ones match width
        // (0). A 1080x1920 screen has 0.5625 > 0.5622, so it matches height.
        canvasScaler.matchWidthOrHeight = deviceRatio > settingRatio ? 1f : 0f;

        // scaleFactor then equals the matched axis ratio, which is 1920/1334 = 1.439 for that
        // screen.
        scaleFactor = canvasScaler.matchWidthOrHeight > 0 ? Screen.height / designHeight : Screen.width / designWidth;
    }

    /// <summary>
    /// Returns 0.8 when isApplePad is set and 1 otherwise, so it depends on Initialize having run.
    /// </summary>
    private float ExtraIpadScale() {
        float scale = 1f;
        //ipad
        if (isApplePad) {
            scale = 0.8f;
        }

        return scale;
    }

    /// <summary>
    /// The XR check runs first. The two flags are never both true, because a ratio at or below 0.5
    /// and a ratio above 0.7 exclude each other.
    /// </summary>
    private float getXROffset() {
        if (isAppleXR) {
            return 0.9f;

        } else if (isApplePad) {
            return 1.08f;
        }
        return 1f;

    }

    /// <summary>
    /// Multiplies the x and y scale by scaleFactor and leaves z alone, so each call compounds on
    /// the current scale. Both branches do the same arithmetic, and since every GameObject has a
    /// Transform, one of them always runs.
    /// </summary>
    private void ScaleGameObject(GameObject obj) {
        Debug.Log("[Screen] ScaleGameObject");
        if (obj.GetComponent<RectTransform>()) {
            float scaleX = obj.GetComponent<RectTransform>().localScale.x * scaleFactor;
            float scaleY = obj.GetComponent<RectTransform>().localScale.y * scaleFactor;
            float scaleZ = obj.GetComponent<RectTransform>().localScale.z;
            obj.GetComponent<RectTransform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        } else if (obj.GetComponent<Transform>()) {
            float scaleX = obj.GetComponent<Transform>().localScale.x * scaleFactor;
            float scaleY = obj.GetComponent<Transform>().localScale.y * scaleFactor;
            float scaleZ = obj.GetComponent<Transform>().localScale.z;
            obj.GetComponent<Transform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
    }

    /// <summary>
    /// Keeps y when the screen is relatively wider than the design. Otherwise y is multiplied by
    /// heightRatio/widthRatio; for 1080x2340 that is 1.754/1.44, which is 1.218.
    /// </summary>
    private void ScaleHeight(GameObject obj) {
        float screenScale = 0;
        if (Screen.width / designWidth > Screen.height / designHeight) {
            screenScale = 1.0f;
        } else {
            screenScale = 1f * (Screen.height / designHeight) / (Screen.width / designWidth);
        }

        if (obj.GetComponent<RectTransform>()) {
            float scaleX = obj.GetComponent<RectTransform>().localScale.x;
            float scaleY = obj.GetComponent<RectTransform>().localScale.y * screenScale;
            float scaleZ = obj.GetComponent<RectTransform>().localScale.z;
            obj.GetComponent<RectTransform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        } else if (obj.GetComponent<Transform>()) {
            float scaleX = obj.GetComponent<Transform>().localScale.x;
            float scaleY = obj.GetComponent<Transform>().localScale.y * screenScale;
            float scaleZ = obj.GetComponent<Transform>().localScale.z;
            obj.GetComponent<Transform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
    }

    /// <summary>
    /// On screens relatively wider than the design, x is multiplied by screenXScale, which then
    /// lies below 1 and depends on Initialize. For 1440x1920, screenXScale is 0.5622/0.75, about
    /// 0.75. Otherwise x is unchanged.
    /// </summary>
    private void ScaleWidth(GameObject obj) {
        Debug.Log("[Screen] ScaleWidth");
        float screenScale = 0;
        if (Screen.width / designWidth > Screen.height / designHeight) {
            screenScale = screenXScale;
        } else {
            screenScale = 1.0f;
        }

        if (obj.GetComponent<RectTransform>()) {
            float scaleX = obj.GetComponent<RectTransform>().localScale.x * screenScale;
            float scaleY = obj.GetComponent<RectTransform>().localScale.y;
            float scaleZ = obj.GetComponent<RectTransform>().localScale.z;
            obj.GetComponent<RectTransform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        } else if (obj.GetComponent<Transform>()) {
            float scaleX = obj.GetComponent<Transform>().localScale.x * screenScale;
            float scaleY = obj.GetComponent<Transform>().localScale.y;
            float scaleZ = obj.GetComponent<Transform>().localScale.z;
            obj.GetComponent<Transform>().localScale = new Vector3(scaleX, scaleY, scaleZ);
        }
    }

    /// <summary>
    /// On iOS and Android only the first touch in its Began phase counts, so other phases or no
    /// touches give false. Other platforms test the mouse pointer. An active EventSystem.current is
    /// required.
    /// </summary>
    private bool UICheck() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            bool isOverUI = false;
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                        isOverUI = true;
                    }
                }
            }
            return isOverUI;
        }
        return EventSystem.current.IsPointerOverGameObject();
    }
}
