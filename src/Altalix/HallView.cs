/*
 * Holds the hall panel's widgets and the small setters the mediator calls. Init hides the gift
 * button and makes start dispatch the game-enter request straight to the context dispatcher. Gift
 * and prize-wheel clicks instead raise view events for the mediator to handle. The balance becomes
 * the gift button's own label, and the best score is shown through a currency formatter.
 */
using DG.Tweening;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace Altalix {
    public class HallView : Panel {
        public enum EventType {
            ClickRedGift,
            ClickShop,
            ClickSound,
            ClickPrizeWheel,
        }

        [SerializeField] private Button startButton;
        [SerializeField] private Button redGiftButton;
        [SerializeField] private Button shopButton;
        [SerializeField] public Toggle soundToggle;
        [SerializeField] private Button prizeWheelButton;
        [SerializeField] private Text bestScoreText;

        /// <summary>
        /// Injected under the context dispatcher key, so the start button's request reaches
        /// listeners across the whole context rather than only this panel's mediator.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        public void Init() {
            // Stays hidden until the mediator receives a red-gift bag and calls
            // SetBalanceActive(true).
            redGiftButton.gameObject.SetActive(false);

            // Unlike the other buttons, startButton is null-checked, so a hall prefab without a
            // start button still initialises.
            if (startButton) {
                startButton.onClick.AddListener(() => {
                    contextDispatcher.Dispatch(AltalixEventType.GameEnterReq);
                });
            }

            redGiftButton.onClick.AddListener(() => {
                eventDispatcher.Dispatch(EventType.ClickRedGift);
            });
            
            prizeWheelButton.onClick.AddListener(() => {
                eventDispatcher.Dispatch(EventType.ClickPrizeWheel);
            });
        }

        public void SetSoundIsOn(bool value) {
            soundToggle.isOn = value;
        }
        
        public void SetBalanceActive(bool b) {
            redGiftButton.gameObject.SetActive(b);
        }

        public void SetPrizeWheelEnabled(bool b) {
            prizeWheelButton.gameObject.SetActive(b);
        }
        
        /// <summary>
        /// The balance is the gift button's label, formatted as the quiz hall's, e.g. 1,234.50元.
        /// </summary>
        public void SetBalanceText(double bagBalance) {
            // Writes to the first Text found under the gift button, so the label must be that
            // button's first child Text.
            redGiftButton.GetComponentInChildren<Text>().text = string.Format("{0:N}元", bagBalance);
        }

        public void SetBestScore(long value) {
            // Puts a fixed prefix before the formatted score; the long is passed unchanged to
            // CurrencyUtils for grouping.
            bestScoreText.text = $"最高分: {CurrencyUtils.FormatCurrency(value)}";
        }
    }
}
