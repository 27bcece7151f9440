namespace RedGift
{
    /// <summary>
    /// Sends client messages to the game's server; its replies come back as messages on the
    /// message dispatcher.
    /// </summary>
    public interface IGameHttpService
    {
        void SendMessage(object message);
    }
}
