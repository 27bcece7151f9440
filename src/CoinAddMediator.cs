using Mmo;
using strange.extensions.dispatcher.api;

public class CoinAddMediator : BasedMediator
{
    [Inject]
    public CoinAddView view { get; set; }

    [Inject]
    public GameOptions gameOptions { get; set; }
    /// <summary>
    /// The amount is set once at registration from gameOptions.adAddCoin and is not refreshed
    /// afterwards.
    /// </summary>
    public override void OnRegister()
    {
        AddView(PanelKeys.CoinAdd, view);
        view.Init();
        view.SetAddCoinNumberText(gameOptions.adAddCoin);
        view.closeButton.onClick.AddListener(() =>
        {
            view.Close();
        });

        view.AddCoinButton.onClick.AddListener(() =>
        {
            // The panel closes right after the request is dispatched, without waiting for the coins
            // to arrive; closing pops it, so the panel below takes input again.
            dispatcher.Dispatch(NotificationType.PlayerAddCoinReq);
            view.Close();
        });
    }
}
