using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace RedGift
{
    /// <summary>
    /// Popup to withdraw cash from the balance to an Alipay account. The form is checked field by
    /// field; the first empty or wrong one is named in a notice and nothing is sent.
    /// </summary>
    public class WithdrawView : RedGiftBaseView
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        [SerializeField] private Text balanceText;

        [SerializeField] private InputField amountInput;

        [SerializeField] private InputField accountInput;

        [SerializeField] private InputField realNameInput;

        [SerializeField] private InputField phoneInput;

        [SerializeField] private Button submitButton;

        [SerializeField] private Button closeButton;

        public void Init()
        {
            submitButton.onClick.AddListener(OnSubmitButtonClick);
            closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        public void SetBalance(double balance)
        {
            balanceText.text = string.Format("{0:N}元", balance);
        }

        protected override void OnOpen()
        {
            contextDispatcher.Dispatch(RedGiftEvents.BagInfoReq);
        }

        private void OnSubmitButtonClick()
        {
            double amount;
            string error = null;
            if (!double.TryParse(amountInput.text, out amount) || amount <= 0)
            {
                error = R.strings.exchange_amount_error;
            }
            else if (string.IsNullOrWhiteSpace(accountInput.text))
            {
                error = R.strings.exchange_account_error;
            }
            else if (string.IsNullOrWhiteSpace(realNameInput.text))
            {
                error = R.strings.exchange_real_name_error;
            }
            else if (string.IsNullOrWhiteSpace(phoneInput.text))
            {
                error = R.strings.exchange_phone_error;
            }
            if (error != null)
            {
                contextDispatcher.Dispatch(RedGiftEvents.Notice, error);
                return;
            }

            CsRedGiftExchange exchange = new CsRedGiftExchange();
            exchange.amount = amount;
            exchange.account = accountInput.text.Trim();
            exchange.realName = realNameInput.text.Trim();
            exchange.phone = phoneInput.text.Trim();
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemReq, exchange);
        }

        private void OnCloseButtonClick()
        {
            Close();
            contextDispatcher.Dispatch(RedGiftEvents.ViewClosing);
        }
    }
}
