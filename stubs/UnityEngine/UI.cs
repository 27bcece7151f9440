// Stand-in for UnityEngine (Unity engine): the UI package (UnityEngine.UI), UnityEngine.Events,
// Canvas, CanvasGroup. Buttons and toggles answer pointer clicks sent by Frames.Pointer.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        protected void Run(params object[] args)
        {
            foreach (var d in calls.ToArray())
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => Run();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => Run(arg0);
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor = 1;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }

    public static class SetPropertyUtility
    {
        public static bool SetStruct<T>(ref T current, T value) where T : struct
        {
            if (EqualityComparer<T>.Default.Equals(current, value)) return false;
            current = value;
            return true;
        }
        public static bool SetClass<T>(ref T current, T value) where T : class
        {
            if (current == null && value == null || current != null && current.Equals(value)) return false;
            current = value;
            return true;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both are empty in this stub, so nothing is rebuilt, whereas Unity lays out the rect's
        /// children at once or at the next canvas update.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
        public float scaleFactor
        {
            get
            {
                if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return 1;
                // Only the match-width-or-height blend is computed, whatever screenMatchMode says,
                // unlike Unity, where Expand and Shrink take the smaller or larger of the two
                // ratios; a 1600x1200 screen against 800x600 gives log2 2 = 1 for both, so 2^1 =
                // 2.
                float w = (float)Math.Log2(Screen.width / referenceResolution.x), h = (float)Math.Log2(Screen.height / referenceResolution.y);
                return Mathf.Pow(2, Mathf.Lerp(w, h, matchWidthOrHeight));
            }
        }
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetNativeSize() { }
        public void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite, overrideSprite;
        public Type type;
        public float fillAmount = 1;
        public bool preserveAspect;
        public override void SetNativeSize()
        {
            // Takes the sprite's pixel size as is and ignores overrideSprite, unlike Unity, which
            // uses the override sprite when one is set and divides by pixels per unit.
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
        public override void SetNativeSize()
        {
            // Ignores uvRect, unlike Unity, which scales the texture's width and height by the
            // uvRect's width and height.
            if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool m_Interactable = true;
        public Graphic targetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks in this stub, as it does for Toggle, whereas Unity's
            // Button and Toggle answer only the left button.
            if (isActiveAndEnabled && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();
        internal void Changed(Toggle on)
        {
            foreach (var t in toggles.ToArray()) if (t != on && t.isOn) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool m_IsOn;
        public ToggleGroup m_Group;
        public Graphic graphic;

        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.toggles.Remove(this); m_Group = value; value?.toggles.Add(this); }
        }

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.toggles.Contains(this)) return;
                m_IsOn = value;
                if (value) m_Group?.Changed(this);
                if (graphic != null) graphic.enabled = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Only the field changes in this stub; Unity's version can still turn the group's other
        /// toggles off and updates the graphic, skipping just the callback.
        /// </summary>
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;

        protected override void Awake() { m_Group?.toggles.Add(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public Text textComponent;
        public string m_Text = "";
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float m_Value, m_Size = 0.2f;
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public float value { get => m_Value; set { value = Mathf.Clamp01(value); if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;
        public Scrollbar horizontalScrollbar, verticalScrollbar;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 lastPos;

        public virtual void OnBeginDrag(PointerEventData eventData) => lastPos = eventData.position;
        public virtual void OnDrag(PointerEventData eventData)
        {
            var d = eventData.position - lastPos;
            lastPos = eventData.position;
            if (content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
            // Passes the content's anchored position, unlike Unity, which passes the normalized
            // position from 0 to 1 and also moves the scrollbars.
            onValueChanged.Invoke(content.anchoredPosition);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
