using System.Collections.Generic;
using System.Linq;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace RedGift
{
    /// <summary>
    /// Popup to withdraw cash from the balance: an amount, checked against the balance by
    /// RedGiftManager before it is sent, the list of earlier withdrawals, and the WeChat account
    /// to be paid (its button connects one and then shows its nickname).
    /// </summary>
    public class WithdrawView : RedGiftBaseView
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        [SerializeField] private Text balanceText;

        [SerializeField] private InputField amountInput;

        [SerializeField] private Text historyText;

        [SerializeField] private Button submitButton;

        [SerializeField] private Button closeButton;

        [SerializeField] private Button wechatButton;

        public void Init()
        {
            submitButton.onClick.AddListener(OnSubmitButtonClick);
            wechatButton.onClick.AddListener(() => contextDispatcher.Dispatch(RedGiftEvents.SocialAuthorizeReq));
            closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        public void SetBalance(double balance)
        {
            balanceText.text = string.Format("{0:N}元", balance);
        }

        public void SetHistory(List<PsRedGiftExchangeOrder> orders)
        {
            historyText.text = string.Join("\n", orders.Select(order => string.Format("{0:N}元", order.amount)));
        }

        public void SetWechatUser(PsSocialUserConnection connection)
        {
            // The sign-in may bring the connection back while the popup is closed.
            wechatButton.GetComponentInChildren<Text>(true).text = connection.nickname;
        }

        protected override void OnOpen()
        {
            contextDispatcher.Dispatch(RedGiftEvents.BagInfoReq);
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeHistoryReq);
        }

        /// <summary>
        /// An empty or non-positive amount is named in a notice and nothing is sent.
        /// </summary>
        private void OnSubmitButtonClick()
        {
            double amount;
            if (!double.TryParse(amountInput.text, out amount) || amount <= 0)
            {
                contextDispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_amount_error);
                return;
            }
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemOnlyAmountReq, amount);
        }

        private void OnCloseButtonClick()
        {
            Close();
            contextDispatcher.Dispatch(RedGiftEvents.ViewClosing);
        }
    }
}
