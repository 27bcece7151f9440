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

        public void Init()
        {
            gameObject.SetActive(false);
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
