/*
 * Wires the level-up panel: OK simply closes it. Showing it places the native ad and plays the
 * particle effect, and closing hides the ad and stops the effect.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Altalix {
    public class LevelUpMediator : BasedMediator {
        [Inject] public LevelUpView view { private get; set; }

        public override void OnRegister() {
            view.Init();
            view.okButton.onClick.AddListener(() => {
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
