using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace RedGift
{
    /// <summary>
    /// Opens the accept popup for a waiting packet when the game allows it, and the withdraw popup
    /// for a signed-in account; keeps the withdraw popup's balance and WeChat account current.
    /// </summary>
    public class RedGiftMediator : EventMediator
    {
        [Inject] public RedGiftView view { get; set; }

        [Inject] public RedGiftManager redGiftManager { get; set; }

        private ScRedGiftQuestState _questState;

        public override void OnRegister()
        {
            view.Init();
            dispatcher.AddListener(RedGiftEvents.QuestState, OnQuestState);
            dispatcher.AddListener(RedGiftEvents.AcceptOpenReq, OnAcceptOpenReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeGemOpenReq, OnExchangeGemOpenReq);
            dispatcher.AddListener(RedGiftEvents.BagInfo, OnBagInfo);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistory, OnExchangeHistory);
            dispatcher.AddListener(RedGiftEvents.SocialUserConnectionInfo,
                e => view.withdrawView.SetWechatUser((PsSocialUserConnection)e.data));
        }

        /// <summary>
        /// The red gift's clock: sign-in, keep-alive and game options are sent from the manager's
        /// tick.
        /// </summary>
        private void Update()
        {
            redGiftManager.OnTick();
        }

        private void OnQuestState(IEvent e)
        {
            _questState = (ScRedGiftQuestState)e.data;
        }

        private void OnAcceptOpenReq()
        {
            if (_questState != null && _questState.stateCode == 0 && redGiftManager.PreShowAccept(_questState))
            {
                view.acceptView.Open();
            }
        }

        private void OnExchangeGemOpenReq()
        {
            if (redGiftManager.IsSignInNotice())
            {
                view.withdrawView.SetBalance(redGiftManager.balance);
                view.withdrawView.Open();
            }
        }

        private void OnBagInfo(IEvent e)
        {
            view.withdrawView.SetBalance(((PsRedGiftBag)e.data).balance);
        }

        private void OnExchangeHistory(IEvent e)
        {
            view.withdrawView.SetHistory(((ScRedGiftExchangeHistory)e.data).orders);
        }
    }
}
