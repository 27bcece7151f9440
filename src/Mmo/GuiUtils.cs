using UnityEngine;
using UnityEngine.UI;

namespace Mmo
{
    /// <summary>
    /// UI helpers, callable as extension methods too.
    /// </summary>
    public static class GuiUtils
    {
        /// <summary>
        /// Where a rect's origin is: Unity's screen (bottom left) or an Android view (top left),
        /// both in pixels.
        /// </summary>
        public enum SpaceType
        {
            UnityScreen,
            AndroidScreen,
        }

        public static void DestroyChildren(this GameObject parent)
        {
            for (var i = parent.transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(parent.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Sets the first Text on the object or below it.
        /// </summary>
        public static void SetChildText(this Component parent, string text)
        {
            SetChildText(parent.gameObject, text);
        }

        public static void SetChildText(this GameObject parent, string text)
        {
            var textObj = parent.GetComponentInChildren<Text>(true);
            if (textObj != null)
            {
                textObj.text = text;
            }
        }

        /// <summary>
        /// Sets the sprite of an Image, or of the Image on a GameObject or beside a component.
        /// </summary>
        public static void SetImageSource(this Object target, Sprite sprite)
        {
            var image = target as Image;
            if (image == null && target is GameObject) image = ((GameObject) target).GetComponent<Image>();
            if (image == null && target is Component) image = ((Component) target).GetComponent<Image>();

            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        public static void SetChildrenActive(this GameObject parent, bool active)
        {
            for (var i = 0; i < parent.transform.childCount; i++)
            {
                parent.transform.GetChild(i).gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// The screen rect, in pixels, that a UI element covers.
        /// </summary>
        public static Rect GetRectInCanvas(this RectTransform rectTransform, Canvas canvas, Camera camera, SpaceType spaceType)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            var uiCamera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : camera;
            var min = RectTransformUtility.WorldToScreenPoint(uiCamera, corners[0]);
            var max = RectTransformUtility.WorldToScreenPoint(uiCamera, corners[2]);
            var y = spaceType == SpaceType.AndroidScreen ? Screen.height - max.y : min.y;
            return new Rect(min.x, y, max.x - min.x, max.y - min.y);
        }
    }
}
