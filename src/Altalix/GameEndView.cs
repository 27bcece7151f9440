/*
 * The game end popup: it shows the final score and exposes the restart and revive buttons and a
 * native ad placeholder. It also computes where that placeholder sits on screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Altalix
{
    public class GameEndView : Panel
    {
        [SerializeField] public Button restartButton;
        [SerializeField] public Button reviveButton;
        [SerializeField] private Text scoreText;
        [SerializeField] public GameObject nativeAd;

        public void Init()
        {
        }

        public void SetScore(object value)
        {
            scoreText.text = $"{value}";
        }

        public Rect GetNativeAdRect()
        {
            // Needs a GameObject tagged CanvasUI with a Canvas and a main camera. The
            // placeholder's rect is converted by Mmo.GuiUtils into Android screen space.
            var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
            return Mmo.GuiUtils.GetRectInCanvas(nativeAd.GetComponent<RectTransform>(), canvas, Camera.main,
                Mmo.GuiUtils.SpaceType.AndroidScreen);
        }
    }
}
