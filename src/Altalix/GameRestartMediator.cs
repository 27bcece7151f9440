/*
 * Wires the restart confirmation panel. Close only closes it, while restart hides it and
 * dispatches a restart request on the local dispatcher. Showing the panel places a native ad over
 * its slot, and closing removes it.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Altalix {
    public class GameRestartMediator : BasedMediator {
        [Inject] public GameRestartView view { private get; set; }

        public override void OnRegister() {
            view.Init();
            view.closeButton.onClick.AddListener(() => {
                view.Close();
            });
            view.restartButton.onClick.AddListener(() => {
                view.Hide();
                dispatcher.Dispatch(AltalixEventType.GameRestartReq);
            });
                        
            view.eventDispatcher.AddListener("ViewShow", () => {
                ShowNativeAd(view.GetNativeAdRect());
            });
            view.eventDispatcher.AddListener("ViewClose", () => {
                HideNativeAd();
            });
        }
    }
}
