/*
 * Wires the win panel: OK dispatches a next-mission request and then closes the panel. While the
 * panel is shown, a native ad covers its slot and the particle effect plays, and closing hides the
 * ad and stops the effect.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Altalix {
    public class GameWinMediator : BasedMediator {
        [Inject] public GameWinView view { private get; set; }

        public override void OnRegister() {
            view.Init();
            view.okButton.onClick.AddListener(() => {
                dispatcher.Dispatch(AltalixEventType.GameNextMissionReq);
                view.Close();
            });
                        
            view.eventDispatcher.AddListener("ViewShow", () => {
                ShowNativeAd(view.GetNativeAdRect());
                view.SetEffectPlay(true);
            });
            view.eventDispatcher.AddListener("ViewClose", () => {
                HideNativeAd();
                view.SetEffectPlay(false);
            });
        }
    }
}
