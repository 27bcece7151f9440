namespace RedGift
{
    /// <summary>
    /// Injection names of the red-gift feature.
    /// </summary>
    public enum RedGiftContextKeys
    {
        /// <summary>
        /// The dispatcher that carries decoded server messages, keyed by message type.
        /// </summary>
        MESSAGE_DISPATCHER
    }
}
