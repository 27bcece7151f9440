/*
 * Connects the pause panel to context-wide events. Each button click dispatches one request:
 * resume, open the restart panel, or go to the hall. The sound toggle sends a volume of 1 or 0.
 * When the panel shows, it asks for the stored sound setting and places a native ad over the
 * view's ad slot, and closing hides the ad again. The SettingSoundInfo reply then brings the
 * toggle in line with the stored value.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Altalix {
    public class GamePausedMediator : BasedMediator {
        [Inject] public GamePausedView view { private get; set; }

        public override void OnRegister() {
            view.Init();
            view.playButton.onClick.AddListener(() => {
                contextDispatcher.Dispatch(AltalixEventType.GameEnterReq);
            });
            view.restartButton.onClick.AddListener(() => {
                contextDispatcher.Dispatch(AltalixEventType.GameRestartOpenReq);
            });
            view.soundToggle.onValueChanged.AddListener((isOn => {
                // The toggle state travels as a float volume, 1.0 for on and 0.0 for off, matching
                // what the SettingSoundInfo handler reads back.
                contextDispatcher.Dispatch(AltalixEventType.SettingSetSoundReq, isOn ? 1.0f : 0.0f);
            }));
            view.homeButton.onClick.AddListener(() => {
                contextDispatcher.Dispatch(AltalixEventType.HallEnterReq);
            });
                    
            view.eventDispatcher.AddListener("ViewShow", () => {
                contextDispatcher.Dispatch(AltalixEventType.SettingGetSoundReq);
                ShowNativeAd(view.GetNativeAdRect());
            });
            view.eventDispatcher.AddListener("ViewClose", () => {
                HideNativeAd();
            });
                    
            contextDispatcher.AddListener(AltalixEventType.SettingSoundInfo, (e) => {
                var soundValue = (float)e.data;
                // Any value above zero counts as on, so a stored 0.5 still ticks the toggle and
                // only exactly 0 or less unticks it.
                view.SetSoundIsOn(soundValue > 0);
            });
        }
    }
}
