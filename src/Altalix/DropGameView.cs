/*
 * The main drop-game panel. It holds scene references for the board, the next-block preview, the
 * tap-to-play overlay, the prop panel, the score texts, the hammer buttons, the level bar and the
 * exchange icon. Init turns button clicks into Events on eventDispatcher, which the mediator
 * listens to, and attaches eventTriggerListener to blockGroup for pointer input. The score and the
 * best score count toward their new values through coroutines that interpolate over 0.3 seconds.
 */
using DG.Tweening;
using DG.Tweening.Core;
using RedGift;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix
{
    public class DropGameView : Panel
    {
        public enum Events
        {
            ClickPause,
            ClickShop,
            ClickPrizeWheel,
            ClickTapToPlay,
            ClickMinimumHammer,
            ClickCustomHammer,
            BlockAddToTable
        }

        public GameObject blockGroup;
        public GameObject nextBlock;
        public GameObject tapToPlayPanel;

        [SerializeField] public ReadyToUseView readyToUseView;
        [SerializeField] private Text scoreText;
        [SerializeField] private Text bestScoreText;
        [SerializeField] public HammerButton minimumHammer;
        [SerializeField] public HammerButton customHammer;
        [SerializeField] public Button pauseButton;
        [SerializeField] public Button prizeWheelButton;

        [SerializeField] private Text beginLevelText;
        [SerializeField] private Text endLevelText;
        [SerializeField] private ProgressBar expProgressBar;
        [SerializeField] public ExchangeIcon exchangeIcon;

        /// <summary>
        /// _score and _bestScore are the target values; _currentDisplayScore and _currentBestScore
        /// are the values currently shown while the counters animate.
        /// </summary>
        private long _score;
        private long _currentDisplayScore;
        private long _bestScore;
        private long _currentBestScore;

        /// <summary>
        /// Null until Init runs, since it is assigned there.
        /// </summary>
        public EventTriggerListener eventTriggerListener { get; set; }

        public void Init()
        {
            exchangeIcon.Init();

            // Both calls start coroutines, so the panel's GameObject must be active when Init
            // runs.
            SetScore(0);
            SetBestScore(0);
            // The minimum hammer starts inactive until table changes enable it.
            minimumHammer.active = false;
            eventTriggerListener = EventTriggerListener.Get(blockGroup);
            pauseButton.GetComponent<Button>().onClick.AddListener(() => { eventDispatcher.Dispatch(Events.ClickPause); });
            prizeWheelButton.onClick.AddListener(() => { eventDispatcher.Dispatch(Events.ClickPrizeWheel); });
            minimumHammer.onClick.AddListener(() => { eventDispatcher.Dispatch(Events.ClickMinimumHammer); });
            customHammer.onClick.AddListener(() => { eventDispatcher.Dispatch(Events.ClickCustomHammer); });
            tapToPlayPanel.GetComponentInChildren<Button>().onClick.AddListener(() =>
                { eventDispatcher.Dispatch(Events.ClickTapToPlay); });
        }

        public void SetNextBlockNum(int num)
        {
            // Assigning num on the preview BlockView swaps its number texture at once.
            nextBlock.GetComponent<BlockView>().num = num;
        }

        public void SetColumnBorderEnabled(int col, bool state)
        {
            // The column is found by the path Table/BgColumns and its child index, so col must be
            // a valid child index.
            var bgColumnView = transform.Find("Table/BgColumns").GetChild(col).GetComponent<TableColumnView>();
            bgColumnView.borderEnabled = state;
        }

        public void HighlightBgColumn(int col)
        {
            var bgColumn = transform.Find("Table/BgColumns").GetChild(col);
            var raw = bgColumn.gameObject.GetComponent<RawImage>();
            raw.color = Color.gray;
            // Killing the earlier fade lets rapid calls restart the flash. The column fades up to
            // opaque and back to transparent, 0.1 s each.
            raw.DOKill();
            Sequence s = DOTween.Sequence()
                .Append(raw.DOFade(1, 0.1f))
                .Append(raw.DOFade(0, 0.1f))
                ;
            s.Play();
        }

        /// <summary>
        /// With the defaults, the panel is shown for PropType.Null with parameter 0.
        /// </summary>
        public void ShowReadyToUseProp(PropType propType = PropType.Null, int param = 0)
        {
            readyToUseView.gameObject.SetActive(true);
            readyToUseView.SetPropType(propType, param);
        }

        public void HideReadyToUse()
        {
            readyToUseView.gameObject.SetActive(false);
        }

        public void ShowTapToPlay()
        {
            tapToPlayPanel.SetActive(true);
        }

        public void HideTapToPlay()
        {
            tapToPlayPanel.SetActive(false);
        }

        public void SetScore(long score)
        {
            _score = score;
            // Each call starts a new counting coroutine toward the latest _score.
            StartCoroutine(IncreaseScore());
        }

        public void SetBestScore(long value)
        {
            _bestScore = value;
            // Counting starts from the best score currently shown, not from the previous target.
            StartCoroutine(IncreaseScoreSteps(_currentBestScore, _bestScore, o =>
            {
                _currentBestScore = o;
                bestScoreText.text = CurrencyUtils.FormatCurrency(o) ?? "";
            }));
        }

        private System.Collections.IEnumerator IncreaseScoreSteps(long start, long end, DOSetter<long> setter)
        {
            float duration = .3f;
            // Progress is elapsed time divided by duration. For example, counting from 0 to 1000,
            // at timer 0.15 the value is (long)500, and the cast truncates fractions.
            for (float timer = 0; timer < duration; timer += Time.deltaTime)
            {
                float progress = timer / duration;
                var value = (long)Mathf.Lerp(start, end, progress);
                setter(value);
                yield return null;
            }

            // The loop ends before progress reaches 1, so this final call guarantees that the
            // exact end value is shown.
            setter(end);
        }

        private System.Collections.IEnumerator IncreaseScore()
        {
            float duration = .3f; // 总的持续时间
            // Starting from the shown value lets a new score continue smoothly from wherever an
            // earlier animation had reached.
            var start = _currentDisplayScore;
            for (float timer = 0; timer < duration; timer += Time.deltaTime)
            {
                float progress = timer / duration; // 进度值，0 到 1 之间
                _currentDisplayScore = (long)Mathf.Lerp(start, _score, progress);

                UpdateScoreText();

                yield return null;
            }

            // 确保最后的值是 endValue
            _currentDisplayScore = _score;
            UpdateScoreText();
        }

        private void UpdateScoreText()
        {
            // A null result from FormatCurrency shows as empty text.
            scoreText.text = CurrencyUtils.FormatCurrency(_currentDisplayScore) ?? "";
        }

        private HammerButton GetPropButton(PropType propType)
        {
            // Any type other than CustomHammer, PropType.Null included, maps to the minimum
            // hammer.
            if (propType == PropType.CustomHammer)
            {
                return customHammer;
            }

            return minimumHammer;
        }

        public void SetMinimumHammerEnabled(bool value)
        {
            minimumHammer.active = value;
        }

        public void SetHammerSelected(PropType propType, bool value)
        {
            GetPropButton(propType).selected = value;
        }

        public void SetHammersSelected(bool b)
        {
            minimumHammer.selected = b;
            customHammer.selected = b;
        }

        public void SetBeginLevel(object value)
        {
            // The value is formatted through string interpolation, so a null shows as empty text.
            beginLevelText.text = $"{value}";
        }

        public void SetEndLevel(object value)
        {
            endLevelText.text = $"{value}";
        }

        public void SetExpProgress(float value)
        {
            expProgressBar.value = value;
        }

        public void SetPrizeWheelEnabled(bool b)
        {
            // Disabling hides the whole button object instead of greying it out.
            prizeWheelButton.gameObject.SetActive(b);
        }
    }
}
