/*
 * Holds the win panel's button, native-ad slot and particle effect. It starts and stops the effect
 * on request and maps the ad slot to a screen rectangle.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class GameWinView : Panel {
        [SerializeField] public Button okButton;
        [SerializeField] public GameObject nativeAd;
        [SerializeField] public ParticleSystem effect;

        public void Init() {
            // Starts with the effect stopped, so it runs only between the mediator's show and
            // close handlers.
            SetEffectPlay(false);
        }

        public void SetEffectPlay(bool value) {
            // A panel with no effect assigned silently ignores play and stop requests.
            if (effect == null) {
                return;
            }
            if (value) {
                effect.Play();
            }
            else {
                effect.Stop();
            }
        }

        public Rect GetNativeAdRect() {
            var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
            return GuiUtils.GetRectInCanvas(nativeAd.GetComponent<RectTransform>(), canvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        }
    }
}
