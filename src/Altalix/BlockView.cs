/*
 * A single numbered block on the UI board. Setting num swaps the number texture taken from
 * AltalixSetting, and the public target, state and speed fields carry the block's grid placement
 * and movement. The remaining methods run DOTween effects for landing, merging, fading and
 * destruction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix
{
    public class BlockView : MonoBehaviour
    {
        /// <summary>
        /// Every assignment refreshes the texture immediately, even if the value is unchanged.
        /// </summary>
        public int num
        {
            get { return _num; }
            set
            {
                _num = value;
                UpdateVisuals();
            }
        }

        public bool atTargetPos
        {
            // Blocks count as arrived once their anchored y is at or below the target. For
            // example, a target y of -300 and a current y of -310 gives true.
            get { return localPosition.y <= targetPosition.y; }
        }

        public Vector2 localPosition
        {
            get { return rectTransform.anchoredPosition; }
            set { rectTransform.anchoredPosition = value; }
        }

        public RectTransform rectTransform
        {
            // The cast requires the GameObject to have a RectTransform; otherwise it throws.
            get { return (RectTransform)transform; }
        }

        public BlockData data = new BlockData();

        [SerializeField] private int _num;
        [SerializeField] private GameObject _numberDisplay;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private ParticleSystem _moveEndEffect;
        private bool m_DelayedUpdateVisuals;
        public bool isCoin = false;
        public float dropSpeed = 0.5f;
        public int targetRow;
        public int targetCol;
        public Vector2 targetPosition;

        public BlockState state;
        public bool IsWalking => state == BlockState.Walking;

        public void OnFinishShoot()
        {
            // Sets the state to AtTarget, which makes IsWalking false, and plays the landing
            // particles.
            state = BlockState.AtTarget;
            _moveEndEffect.Play();
        }

        EventTriggerListener _triggerListener;

        public EventTriggerListener triggerListener
        {
            get
            {
                // The listener is fetched from EventTriggerListener.Get only on first access and
                // is cached after that.
                if (_triggerListener == null)
                {
                    _triggerListener = EventTriggerListener.Get(gameObject);
                }

                return _triggerListener;
            }
        }

        public override string ToString()
        {
            return $"(Block {targetCol}, {targetRow})";
        }

        public void DoAnimSetNumberWithoutActuallySetNumber(int num)
        {
            // Only a flash is played: alpha drops to 0.8, then fades back to 1 over 0.2 s after a
            // 0.1 s delay. num and the texture stay as they were.
            _canvasGroup.alpha = 0.8f;
            _canvasGroup.DOFade(1, 0.2f).SetDelay(0.1f);
        }
        
        public void SetNumberAfterMerge(int value)
        {
            num = value;
        }

        void Awake()
        {
        }

        void Update()
        {
            if (m_DelayedUpdateVisuals)
            {
                // The flag is cleared before the refresh, so the texture is reloaded at most once
                // per set flag.
                m_DelayedUpdateVisuals = false;
                UpdateVisuals();
            }
        }

        void UpdateVisuals()
        {
            var texture = MonoSingleton<AltalixSetting>.instance.GetNumberTexture(num);
            _numberDisplay.GetComponent<RawImage>().texture = texture;
        }

        public void DoAnimDestroy()
        {
            // Running tweens on the transform are killed first, so the 0.4 s shrink is not fought
            // by another tween; the GameObject is destroyed when the shrink ends.
            transform.DOKill();
            transform.DOScale(Vector3.zero, 0.4f).OnComplete(() => { Destroy(gameObject); });
        }

        public void OnStartMerge(int othersCount)
        {
            // DOComplete jumps any running fade to its end, then alpha is forced to 0 and the
            // tweens are killed so nothing brings the block back into view.
            _canvasGroup.DOComplete();
            _canvasGroup.alpha = 0;
            _canvasGroup.DOKill();
        }
    }
}
