/*
 * Draws a prop button for the hammer items from five properties: prop type, count, block number,
 * selection and icon animation. Each setter only raises a dirty flag, and Update redraws at most
 * once per frame, so several changes in one frame cost a single redraw. The redraw pulls textures
 * and sprites from the AltalixSetting singleton and treats each serialized child graphic as
 * optional. ExecuteAlways makes the same Update path run in edit mode.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Altalix {
    [ExecuteInEditMode]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class HammerButton : UIBehaviour, ICanvasElement {
        [SerializeField] Button _button = null;
        [SerializeField] Image _bgImage = null;
        [SerializeField] GameObject _blockGraphic = null;
        [SerializeField] GameObject _videoGraphic = null;
        [SerializeField] GameObject _borderGraphic = null;
        [SerializeField] GameObject _iconGraphic = null;
        [SerializeField] Text _numText = null;
        [SerializeField] Animation _iconAni = null;

        /// <summary>
        /// Set by every visual property setter and cleared by Update just before UpdateVisuals,
        /// which nothing else calls.
        /// </summary>
        bool _delayedUpdateVisuals;
        Transform ICanvasElement.transform => transform;
        public int propNum {
            get { return _propNum; }
            set {
                _propNum = value;
                _delayedUpdateVisuals = true;
            }
        }
        public int blockNum {
            get { return _blockNum; }
            set {
                _blockNum = value;
                _delayedUpdateVisuals = true;
            }
        }
        public bool aniPlaying {
            get { return _aniPlaying; }
            set {
                _aniPlaying = value;
                _delayedUpdateVisuals = true;
            }
        }

        public bool selected {
            get { return _selected; }
            set {
                _selected = value;
                _delayedUpdateVisuals = true;
            }
        }
        public PropType propType {
            get { return _propType; }
            set {
                _propType = value;
                _delayedUpdateVisuals = true;
            }
        }
        /// <summary>
        /// These backing fields are serialized, so type, selection and block number can be set on
        /// the prefab. Count and animation state exist only at runtime.
        /// </summary>
        [SerializeField] PropType _propType;
        [SerializeField] bool _selected = false;
        [SerializeField] int _blockNum = 0;
        int _propNum;
        bool _aniPlaying;

        /// <summary>
        /// Toggles the whole GameObject; while it is inactive Update does not run, so pending
        /// changes are drawn once it is shown again.
        /// </summary>
        public bool active {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// Passes through the inner Button's event, so callers subscribe without reaching into
        /// _button.
        /// </summary>
        public Button.ButtonClickedEvent onClick {
            get { return _button.onClick; }
        }

        /// <summary>
        /// Overwrites any serialized block number with 1 and starts with zero props and the
        /// animation on; the setters also mark the visuals dirty, so the first Update draws this
        /// state.
        /// </summary>
        protected override void Awake() {
            propNum = 0;
            blockNum = 1;
            aniPlaying = true;
        }

        void Update() {
            if (_delayedUpdateVisuals) {
                _delayedUpdateVisuals = false;
                UpdateVisuals();
            }
        }

        void UpdateVisuals() {
            // The block number image applies only to MinimumHammer, and it also stays hidden when
            // AltalixSetting returns no texture for that number.
            var tryShowBlock = propType == PropType.MinimumHammer && _blockGraphic;
            if (tryShowBlock) {
                var tex = MonoSingleton<AltalixSetting>.instance.GetNumberTexture(blockNum);
                if (tex != null) {
                    _blockGraphic.GetComponent<RawImage>().texture = tex;
                }
                else {
                    tryShowBlock = false;
                }
            }

            if (_blockGraphic) {
                _blockGraphic.SetActive(tryShowBlock);
            }

            if (_iconGraphic) {
                var tex = MonoSingleton<AltalixSetting>.instance.GetPropIconTexture((int)propType);
                _iconGraphic.GetComponent<RawImage>().texture = tex;
            }

            if (_bgImage) {
                var sprite = MonoSingleton<AltalixSetting>.instance.GetPropBtnBgTexture((int)propType);
                _bgImage.sprite = sprite;
            }

            var tryShowNum = false;
            // A positive count shows the number and hides the video graphic; a count of 0 or below
            // does the reverse. For example, propNum 3 shows "3", while propNum 0 shows the video
            // graphic. The text is written either way.
            if (propNum > 0) {
                tryShowNum = true;
            }
            if (_numText) {
                _numText.gameObject.SetActive(tryShowNum);
                _numText.text = string.Format("{0}", propNum);
            }

            if (_videoGraphic) {
                _videoGraphic.gameObject.SetActive(!tryShowNum);
            }
            
            if (_iconAni) {
                // Rewinds and plays only when it should play but is stopped, and stops only when
                // it should not play but is running, so redraws never restart an animation already
                // running.
                if (aniPlaying && !_iconAni.isPlaying) {
                    _iconAni.Rewind();
                    _iconAni.Play();
                }
                else if (!aniPlaying && _iconAni.isPlaying) {
                    _iconAni.Stop();
                }
            }

            if (_borderGraphic) {
                _borderGraphic.SetActive(_selected);
            }

        }

        void UpdateCachedReferences() {
            
        }

        public void Rebuild(CanvasUpdate executing) {

        }

        public void LayoutComplete() {

        }

        public void GraphicUpdateComplete() {

        }
    }
}
