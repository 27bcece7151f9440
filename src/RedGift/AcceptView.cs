/*
 * Popup that lets the player open a red packet or give it up, and reports the choice as an event
 * on the context dispatcher. Init wires both buttons. Each time the popup opens, the give-up
 * button stays hidden for two seconds. Either click hides the popup before it dispatches AcceptReq
 * or GiveUpReq, which RedGiftManager handles.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;

namespace RedGift
{
    public class AcceptView : RedGiftBaseView
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        [SerializeField]
        private Button openButton;

        [SerializeField]
        private Button giveUpButton;

        /// <summary>
        /// Call this once before use. Each call adds another listener, so calling it twice would
        /// make one click dispatch twice.
        /// </summary>
        public void Init()
        {
            openButton.onClick.AddListener(OnOpenButtonClick);
            giveUpButton.onClick.AddListener(OnGiveUpButtonClick);
        }

        protected override void OnOpen()
        {
            giveUpButton.gameObject.SetActive(false);
            // Invoke finds the method by its name string, so renaming ShowGiveUpButton stops the
            // delayed show.
            Invoke("ShowGiveUpButton", 2f);
        }

        private void ShowGiveUpButton()
        {
            giveUpButton.gameObject.SetActive(true);
        }

        private void OnGiveUpButtonClick()
        {
            gameObject.SetActive(false);
            contextDispatcher.Dispatch(RedGiftEvents.GiveUpReq);
        }

        private void OnOpenButtonClick()
        {
            gameObject.SetActive(false);
            contextDispatcher.Dispatch(RedGiftEvents.AcceptReq);
        }
    }
}
