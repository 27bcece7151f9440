/*
 * A scene harness: clicking Button1 converts Object1's RectTransform into an AndroidScreen
 * rectangle. It uses the same canvas lookup and GuiUtils call as the panels' native-ad placement.
 */
using UnityEngine;
using UnityEngine.UI;
using Mmo;

namespace Tests
{
    public class RectTransformTests : MonoBehaviour
    {
        public GameObject Object1;
        public Button Button1;
        
        private void Awake()
        {
            Button1.onClick.AddListener(() => {
                var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
                var rect = GuiUtils.GetRectInCanvas(Object1.GetComponent<RectTransform>(), canvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
            });
        }
    }
}
