/*
 * UI component that shows a clamped value as the fill amount of an Image. Changing value,
 * minValue, maxValue or wholeNumbers re-clamps the stored value through Set and refreshes the
 * fill. normalizedValue maps the value into 0..1 within the range. The ICanvasElement members have
 * empty bodies, and Update refreshes only when m_DelayedUpdateVisuals is true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

[ExecuteAlways]
[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public class ProgressBar : UIBehaviour, ICanvasElement {
    [SerializeField]
    [FormerlySerializedAs("targetGraphic")]
    private Image m_TargetGraphic;
    public Image targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

    private bool m_DelayedUpdateVisuals = false;

    private float m_MinValue = 0;
    private float m_MaxValue = 1;

    public float minValue {
        get { return m_MinValue; }
        set {
            // SetStruct returns true only when the bound actually changed. The current value is
            // then re-clamped into the new range and the fill is redrawn, even if the value itself
            // stayed the same.
            if (SetPropertyUtility.SetStruct(ref m_MinValue, value)) {
                Set(m_Value, true);
                UpdateVisuals();
            }
        }
    }

    public float maxValue {
        get { return m_MaxValue; }
        set {
            if (SetPropertyUtility.SetStruct(ref m_MaxValue, value)) {
                Set(m_Value, true);
                UpdateVisuals();
            }
        }
    }

    private bool m_WholeNumbers = false;
    public bool wholeNumbers { get { return m_WholeNumbers; } set { if (SetPropertyUtility.SetStruct(ref m_WholeNumbers, value)) { Set(m_Value, true); UpdateVisuals(); } } }

    /// <summary>
    /// Holds the raw value that is serialized with the component. Only Set applies clamping and
    /// rounding to it.
    /// </summary>
    [SerializeField]
    protected float m_Value;
    public virtual float value {
        get {
            // With wholeNumbers the getter rounds, and Mathf.Round sends halves to the even
            // number, so 2.5 reads as 2.
            if (wholeNumbers)
                return Mathf.Round(m_Value);
            return m_Value;
        }
        set {
            Set(value);
        }
    }

    /// <summary>
    /// Returns 0 for an empty range, which avoids a division by zero. Otherwise min 0, max 200 and
    /// value 50 give 0.25, and the setter lerps back so that 0.25 sets value 50.
    /// </summary>
    public float normalizedValue {
        get {
            if (Mathf.Approximately(minValue, maxValue))
                return 0;
            return Mathf.InverseLerp(minValue, maxValue, value);
        }
        set {
            this.value = Mathf.Lerp(minValue, maxValue, value);
        }
    }

    /// <summary>
    /// Clamps first and then rounds, so with range 0..10 and wholeNumbers, an input of 12.7 gives
    /// 10 and 3.4 gives 3.
    /// </summary>
    private float ClampValue(float input) {
        float newValue = Mathf.Clamp(input, minValue, maxValue);
        if (wholeNumbers)
            newValue = Mathf.Round(newValue);
        return newValue;
    }

    protected virtual void Set(float input, bool sendCallback = true) {
        float newValue = ClampValue(input);
        // Returns without redrawing when the clamped input equals the stored value, for example
        // setting 5 again when the value is already clamped to a max of 5.
        if (m_Value == newValue)
            return;
        m_Value = newValue;
        UpdateVisuals();
    }

    protected virtual void Update()
    {
        if (m_DelayedUpdateVisuals)
        {
            m_DelayedUpdateVisuals = false;
            UpdateVisuals();
        }
    }

    /// <summary>
    /// Does nothing when no target image is assigned. How fillAmount appears depends on that
    /// Image's fill settings.
    /// </summary>
    private void UpdateVisuals()
    {
        if(targetGraphic != null)
        {
            targetGraphic.fillAmount = normalizedValue;
        }
    }

    private void UpdateCachedReferences()
    {
    }

    public void Rebuild(CanvasUpdate executing)
    {
    }

    public void LayoutComplete()
    {
    }

    public void GraphicUpdateComplete()
    {
    }
    
    /// <summary>
    /// Explicit interface implementation that returns the component's own transform.
    /// </summary>
    Transform UnityEngine.UI.ICanvasElement.transform
    {
        get
        {
            return transform;
        }
    }
}
