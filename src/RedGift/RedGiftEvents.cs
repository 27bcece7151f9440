namespace RedGift
{
    /// <summary>
    /// Event types of the red-gift feature on the context dispatcher. "Req" events ask for an
    /// action; the others carry what the server answered.
    /// </summary>
    public enum RedGiftEvents
    {
        CommandSetup,
        Notice,
        ViewClosing,

        BagInfoReq,
        CheckQuestStateReq,
        CheckQuestAndShowReq,
        AcceptOpenReq,
        AcceptReq,
        GiveUpReq,
        ExchangeGemOpenReq,
        ExchangeGemReq,
        ExchangeGemOnlyAmountReq,
        ExchangeHistoryReq,
        SocialAuthorizeReq,
        SocialConnectReq,
        NativeAdShowReq,
        NativeAdHideReq,

        SignInSuccess,
        SocialConnectResult,
        SocialUserConnections,
        SocialUserConnectionInfo,
        BagInfo,
        QuestState,
        ExchangeHistory,
        GpvGameOptions
    }
}
