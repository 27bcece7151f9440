/*
 * Exposes the restart panel's button and native-ad placeholder, and maps that placeholder into an
 * AndroidScreen rectangle through the CanvasUI-tagged canvas and the main camera.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class GameRestartView : Panel {
        [SerializeField] public Button restartButton;
        [SerializeField] public GameObject nativeAd;

        public void Init() {

        }
        
        public Rect GetNativeAdRect() {
            var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
            return GuiUtils.GetRectInCanvas(nativeAd.GetComponent<RectTransform>(), canvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        }
    }
}
