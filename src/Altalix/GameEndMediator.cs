/*
 * Registers the game end popup: the restart and revive buttons dispatch their requests on the
 * context dispatcher, and a native ad is shown at the view's ad area when the panel opens and
 * hidden when it closes.
 */
namespace Altalix
{
    public class GameEndMediator : BasedMediator
    {
        [Inject]
        public GameEndView view { private get; set; }

        public override void OnRegister()
        {
            view.Init();

            view.restartButton.onClick.AddListener(() => { dispatcher.Dispatch(AltalixEventType.GameRestartReq); });
            view.reviveButton.onClick.AddListener(() => { dispatcher.Dispatch(AltalixEventType.GameReviveReq); });

            view.eventDispatcher.AddListener("ViewShow", () => { ShowNativeAd(view.GetNativeAdRect()); });
            view.eventDispatcher.AddListener("ViewClose", () => { HideNativeAd(); });
        }
    }
}
