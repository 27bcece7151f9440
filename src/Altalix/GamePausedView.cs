/*
 * Holds the pause panel's controls for the mediator to wire up, lets it set the sound toggle, and
 * turns the native-ad placeholder into a screen rectangle.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class GamePausedView : Panel {
        [SerializeField] public Button playButton;
        [SerializeField] public Button restartButton;
        [SerializeField] public Toggle soundToggle;
        [SerializeField] public Button homeButton;
        [SerializeField] public GameObject nativeAd;
        public void Init() {

        }

        public void SetSoundIsOn(bool value) {
            soundToggle.isOn = value;
        }

        /// <summary>
        /// Looks up the canvas tagged CanvasUI on every call, then maps the placeholder through the
        /// main camera into GuiUtils' AndroidScreen space, which the mediator passes to
        /// ShowNativeAd.
        /// </summary>
        public Rect GetNativeAdRect() {
            var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
            return GuiUtils.GetRectInCanvas(nativeAd.GetComponent<RectTransform>(), canvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        }
    }
}
