/*
 * Holds the level-up panel's button, native-ad slot, particle effect and level label. It toggles
 * the effect, maps the ad slot to a screen rectangle and formats the level.
 */
using UnityEngine;
using UnityEngine.UI;
using Mmo;

namespace Altalix {
    public class LevelUpView : Panel {
        [SerializeField] public Button okButton;
        [SerializeField] public GameObject nativeAd;
        [SerializeField] public ParticleSystem effect;

        [SerializeField] public Text levelText;

        public void Init() {
            // Starts with the effect stopped so it plays only while the panel is shown.
            SetEffectPlay(false);
        }

        public void SetEffectPlay(bool value) {
            // A missing effect reference makes play and stop requests no-ops.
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

        public void SetPlayerLevel(int playerLevel) {
            // Formats the label as LV. followed by the number, for example 7 becomes LV.7.
            levelText.text = $"LV.{playerLevel}";
        }
    }
}
