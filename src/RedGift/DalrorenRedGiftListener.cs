/*
 * Lets the red gift quest be shown only when a rewarded ad is ready and no round is being played.
 */
namespace RedGift
{
    public class DalrorenRedGiftListener : RedGiftListenerLike
    {
        #region inject

        [Inject]
        public AdsServiceLike adsServiceLike { get; set; }

        #endregion

        public bool PreShowAccept(ScRedGiftQuestState state)
        {
            if (!adsServiceLike.IsRewardedReady())
            {
                return false;
            }

            if (Player.playing)
            {
                return false;
            }

            return true;
        }

        public void OnAcceptQuest(System.Action onSuccess)
        {
            // onSuccess is passed on as the rewarded ad's callback, not called here.
            adsServiceLike.ShowRewarded(EventSource.OpenRedGift, () => { onSuccess.Invoke(); });
        }
    }
}
