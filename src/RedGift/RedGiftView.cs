using strange.extensions.mediation.impl;

namespace RedGift
{
    /// <summary>
    /// Holds the red-gift popups: accepting a packet and withdrawing the balance.
    /// </summary>
    public class RedGiftView : View
    {
        public AcceptView acceptView;

        public WithdrawView withdrawView;

        /// <summary>
        /// Wires the popups once and hides them until asked for.
        /// </summary>
        public void Init()
        {
            acceptView.Init();
            withdrawView.Init();
            acceptView.Close();
            withdrawView.Close();
        }
    }
}
