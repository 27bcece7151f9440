/*
 * Drives the hall panel. It registers the panel under PanelKeys.AltalixHall, shows the prize wheel
 * button only when the drop properties enable it, and turns the view's gift and wheel clicks into
 * open requests. The sound toggle writes 1 or 0 as the volume, and each show asks for the stored
 * value back. Replies update the view: a red-gift bag reveals the balance button with its amount,
 * and player info refreshes the best score.
 */
using DG.Tweening;
using RedGift;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Altalix {
    public class HallMediator : BasedMediator {
        [Inject]
        public HallView view { get; set; }

        [Inject]
        public DropProperties dropProperties { get; set; }

        public override void OnRegister() {
            AddView(PanelKeys.AltalixHall, view);
            view.Init();

            // Read once at registration, so a later change to prizeWheelEnabled does not show or
            // hide the button.
            view.SetPrizeWheelEnabled(dropProperties.prizeWheelEnabled);
            
            view.eventDispatcher.AddListener(HallView.EventType.ClickRedGift, () => {
                dispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
            });

            view.eventDispatcher.AddListener(HallView.EventType.ClickPrizeWheel, () => {
                dispatcher.Dispatch(AltalixEventType.PrizeWheelOpenReq);
            });

            view.soundToggle.onValueChanged.AddListener((isOn => {
                contextDispatcher.Dispatch(AltalixEventType.SettingSetSoundReq, isOn ? 1.0f : 0.0f);
            }));
            
            view.eventDispatcher.AddListener("ViewShow", () => {
                dispatcher.Dispatch(AltalixEventType.SettingGetSoundReq);
            });

            contextDispatcher.AddListener(RedGiftEvents.BagInfo, OnRedGiftBagInfo);
            contextDispatcher.AddListener(AltalixEventType.SettingSoundInfo, (e) => {
                var soundValue = (float)e.data;
                view.SetSoundIsOn(soundValue > 0);
            });
            dispatcher.AddListener(AltalixEventType.PlayerInfo, OnPlayerDataChanged);
        }

        private void OnRedGiftBagInfo(IEvent payload) {
            // HallView.Init hides the gift button, so it appears only once a bag reply arrives,
            // whatever the balance, including zero.
            var bag = (PsRedGiftBag)payload.data;
            view.SetBalanceActive(true);
            view.SetBalanceText(bag.balance);
        }
        
        private void OnPlayerDataChanged(IEvent e) {
            var player = (Player)e.data;
            view.SetBestScore(player.bestScore);
        }
    }
}
