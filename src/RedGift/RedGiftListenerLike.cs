namespace RedGift
{
    /// <summary>
    /// The game's say in red packets: whether the accept popup may show, and what must happen
    /// (an ad, for instance) before a packet is opened.
    /// </summary>
    public interface RedGiftListenerLike
    {
        bool PreShowAccept(ScRedGiftQuestState state);

        /// <summary>
        /// Calls onSuccess when the packet may be opened.
        /// </summary>
        void OnAcceptQuest(System.Action onSuccess);
    }
}
