/*
 * Draws one prize wheel slice from a PropInfo. SetPropData stores the type and amount and marks
 * the slice dirty, and the next Update redraws it once, so the view can be filled right after
 * instantiation. Cash rewards get the 元 suffix on their amount while other types show the bare
 * number. The icon comes from AltalixSetting at its native size.
 */
using DG.Tweening;
using Mmo;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class TurnTableItemView : MonoBehaviour {
        [SerializeField] private Text _numText;
        [SerializeField] private GameObject _iconDisplay;
        
        private bool m_DelayedUpdateVisuals;
        private int _propType;
        private long _propNumber;

        public void SetPropData(PropInfo data) {
            _propType = (int)data.type;
            _propNumber = data.number;
            m_DelayedUpdateVisuals = true;
        }

        void Update() {
            if (m_DelayedUpdateVisuals) {
                m_DelayedUpdateVisuals = false;
                UpdateVisuals();
            }
        }

        void UpdateVisuals() {
            if (_propType == (int)PropType.CashCoin) {
                _numText.text = $"{_propNumber}元";
            }
            else {
                _numText.text = $"{_propNumber}";
            }
            var tex = MonoSingleton<AltalixSetting>.instance.GetPropIconTexture(_propType);
            var iconImage = _iconDisplay.GetComponent<RawImage>();
            iconImage.texture = tex;
            // Resizes the RawImage to the icon texture, so icons of different sizes keep their own
            // pixel dimensions.
            iconImage.SetNativeSize();
        }
    }
}
