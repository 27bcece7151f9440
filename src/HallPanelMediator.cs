/*
 * Drives the hall panel. Its buttons dispatch requests to enter missions, open the band book, the
 * debug panel or the gem exchange, and change the music setting, and one button pops the coin-add
 * panel. Dispatched events write player coins, band members and the bag balance back into the
 * view. The handlers are registered before the load requests go out, so the replies to those
 * requests reach them.
 */
using Altalix;
using Mmo;
using Mmo.Itf;
using RedGift;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HallPanelMediator : BasedMediator
{
    [Inject]
    public HallPanelView view { get; set; }

    [Inject]
    public PopupMediator popupMediator { get; set; }

    [Inject]
    public GameOptions gameOptions { get; set; }
    

    public override void OnRegister()
    {
        AddView(PanelKeys.Hall, view);
        view.Init();

        view.TrainingButton.onClick.AddListener(onTrainingButtonClick);
        // The debug button works in a debug build or when the app metadata key equals "1";
        // otherwise it is hidden.
        var isDebug = AndroidUtils.GetMetaDataValue("ball2k.debug") == "1";
        if (UnityEngine.Debug.isDebugBuild || isDebug)
        {
            view.DebugButton.onClick.AddListener(OnDebugButtonClick);    
        }
        else
        {
            view.DebugButton.gameObject.SetActive(false);
        }
        
        view.DeathButton.onClick.AddListener(OnDeathButtonClick);

        view.ExchangeButton.onClick.AddListener(OnExchangeButtonClick);

        view.BandButton.onClick.AddListener(() =>
        {
            dispatcher.Dispatch(NotificationType.BandEnterReq);
        });

        view.MusicToggle.onValueChanged.AddListener(isOn =>
        {
            // The toggle state becomes a volume of 1 or 0, sent together with the music setting
            // type as a two-element array.
            dispatcher.Dispatch(NotificationType.Setting_SetItemValueReq,  new object[] { SettingItemType.SoundMusic, isOn?1f:0f});
        });

        view.AddCoinButton.onClick.AddListener(() =>
        {
            popupMediator.OpenPanel(PanelKeys.CoinAdd);
        });
        
        // Load and change events share one handler because both carry a full player.
        dispatcher.AddListener(NotificationType.PlayerDataLoaded, OnPlayerDataChanged);
        dispatcher.AddListener(NotificationType.PlayerDataChanged, OnPlayerDataChanged);
        dispatcher.AddListener(NotificationType.SettingSoundMusicChanged, OnSettingSoundMusicChanged);
        dispatcher.AddListener(NotificationType.BandBookInfo, OnBandBookInfo);
        dispatcher.AddListener(RedGiftEvents.BagInfo, OnRedGiftBagInfo);

        // A hall placed in the scene registers after the start's requests, so it asks for its data.
        dispatcher.Dispatch(NotificationType.PlayerDataLoadReq);
        dispatcher.Dispatch(NotificationType.BandGetBookReq);
    }



    private void OnSettingSoundMusicChanged(IEvent payload)
    {
        // The payload must be a boxed float, and the volume is applied directly to the global
        // audio player.
        var soundMusic = (float)payload.data;
        AudioPlayer.Instance.musicVolume = soundMusic;
    }

    private void OnBandBookInfo(IEvent payload)
    {
        var book = (BandBook)payload.data;
        // The badge shows when any member can be unlocked; BandBookMediator also listens for this
        // same book event.
        view.BandCanBeUnlocked.SetActive(book.HasCanBeUnlocked);
        var members = book.inUseBandMembers;
        view.SetInUseBandMembers(members);
    }

    private void OnExchangeButtonClick()
    {
        dispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
    }

    private void OnRedGiftBagInfo(IEvent payload)
    {
        var bag = (PsRedGiftBag)payload.data;
        // The balance group stays hidden, as the view's Init leaves it, until the first bag
        // arrives.
        view.SetBalanceActive(true);
        view.SetBalanceText(bag.balance);
    }

    private void OnDeathButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionEnterReq, MissionType.Death);
    }

    private void OnDebugButtonClick()
    {
        dispatcher.Dispatch(NotificationType.DebugOpenReq);
    }

    private void OnPlayerDataChanged(IEvent e)
    {
        var player = (Player)e.data;
        view.SetCoinText(player.coin);
        view.SetDpText(player.dp);
        view.SetIsMaxCoin(player.IsMaxCoin);
        view.SetCoinReadyAt(player.coinRecoveryReadyAt);
       
    }

    void onTrainingButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionEnterReq, MissionType.Training);
    }
    
}
