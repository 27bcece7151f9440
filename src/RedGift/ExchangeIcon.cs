using UnityEngine;
using UnityEngine.UI;

namespace RedGift
{
    /// <summary>
    /// In-game cash balance icon; hidden until the first bag arrives, a click opens the withdraw
    /// popup.
    /// </summary>
    public class ExchangeIcon : MonoBehaviour
    {
        [SerializeField] private Button button;

        [SerializeField] private Text balanceText;

        [SerializeField] private Animation iconAnimation;

        /// <summary>
        /// Asks for a fresh bag once signed in, so a screen set up after the sign-in's bag came
        /// still shows the balance; before sign-in, the sign-in's own bag does.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(AccessTokenHolder.accessToken))
            {
                StrangeIocUtils.GetContextDispatcher().Dispatch(RedGiftEvents.BagInfoReq);
            }
            button.onClick.AddListener(() => StrangeIocUtils.GetContextDispatcher().Dispatch(RedGiftEvents.ExchangeGemOpenReq));
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetBalance(double balance)
        {
            balanceText.text = string.Format("{0:N}元", balance);
        }

        public void SetAnimationPlay(bool play)
        {
            if (!iconAnimation)
            {
                return;
            }
            if (play && !iconAnimation.isPlaying)
            {
                iconAnimation.Play();
            }
            else if (!play && iconAnimation.isPlaying)
            {
                iconAnimation.Stop();
            }
        }
    }
}
