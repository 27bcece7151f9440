using strange.extensions.mediation.impl;

namespace RedGift
{
    /// <summary>
    /// A red-gift popup: Open shows it and runs OnOpen, Close hides it.
    /// </summary>
    public class RedGiftBaseView : View
    {
        public void Open()
        {
            gameObject.SetActive(true);
            OnOpen();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        protected virtual void OnOpen()
        {
        }
    }
}
