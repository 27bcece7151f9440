/*
 * Sets up the StrangeIoC context for the app; AppContextView creates it on Awake with manual
 * launch and launches it at once. mapBindings first sets the environment's active profiles, then
 * binds the environment, properties, ads service, game definitions, localisation, views, commands,
 * mediators and managers. postBindings then resolves several bindings at startup and initializes
 * the screen manager. The order matters because later steps read earlier bindings: the i18n setup
 * pulls GameDefManager back out of the injector, and the view registry is the ViewFactory
 * instance.
 */
using Altalix;
using Mmo;
using strange.extensions.command.impl;
using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;


public class AppContext : MVCSContext
{
    public AppContext(MonoBehaviour view) : base(view)
    {
    }
        
    public AppContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
    {
    }

    void BeforeMapBindings()
    {
        // Runs before any binding, so the profiles from EnvCfg are set before the shared
        // environment is fetched and bound below.
        Mmo.Env.activeProfiles = EnvCfg.GetProfiles();
        
        LitJsonUtils.RegisterCustomImporter();

        Application.targetFrameRate = 60;
    }
        
    protected override void mapBindings()
    {
        BeforeMapBindings();

        
        var env = Mmo.Env.sharedInstance;
        // Bound as a value, so this same environment instance is injected everywhere and is also
        // the one handed to AdsCfg.
        injectionBinder.Bind<Mmo.IEnvironment>().ToValue(env);

        injectionBinder.Bind<AppProperties>().ToValue(Mmo.Env.GetProperties<AppProperties>());

        injectionBinder.Bind<SdkManager>().ToSingleton();

        // The ads service is built here rather than by the injector, so an unknown provider throws
        // while bindings are still being made.
        var adsCfg = new AdsCfg();
        adsCfg.env = env;
        adsCfg.Initialize();
        injectionBinder.Bind<AdsServiceLike>().ToValue(adsCfg.adsService);

        // GameDefManager is initialized before binding because GameOptions and I18nCfg below read
        // from it straight away.
        var gameDefManager = new GameDefManager();
        gameDefManager.Initialize();
        injectionBinder.Bind<GameDefManager>().ToValue(gameDefManager);

        injectionBinder.Bind<GameOptions>().ToValue(gameDefManager.gameOptions);

        // The message source is filled once from GameDefManager's string items, with Simplified
        // Chinese passed as the default locale.
        var i18nCfg = I18nCfg.Create(Mmo.Locale.SIMPLIFIED_CHINESE, injectionBinder.GetInstance<GameDefManager>());
        injectionBinder.Bind<MessageSourceAccessor>().ToValue(i18nCfg.MessageSourceAccessor).ToSingleton();

        // ViewFactory is made a singleton and that same instance is then bound as ViewRegistry, so
        // ViewCfg configures the factory through the registry type.
        injectionBinder.Bind<ViewFactory>().ToSingleton();
        var viewFactory = injectionBinder.GetInstance<ViewFactory>();
        injectionBinder.Bind<ViewRegistry>().ToValue(viewFactory);
        

        ViewCfg.DoConfig(injectionBinder.GetInstance<ViewRegistry>());
        
        // StartCommand runs only once, on context start; the other commands run when their setup
        // notification is dispatched.
        commandBinder.Bind(ContextEvent.START).To<StartCommand>().Once();
        commandBinder.Bind(NotificationType.SettingCommandSetup).To<SettingCommand>();
        commandBinder.Bind(NotificationType.MissionCommandSetup).To<MissionCommand>();
        commandBinder.Bind(NotificationType.HallCommandSetup).To<HallCommand>();
        commandBinder.Bind(NotificationType.PlayerCommandSetup).To<PlayerCommand>();
        commandBinder.Bind(NotificationType.BandCommandSetup).To<BandCommand>();
        commandBinder.Bind(NotificationType.HexagonCommandSetup).To<HexagonGameCommand>();
        
        injectionBinder.Bind<SoundController>().ToSingleton();

        injectionBinder.Bind<PopupMediator>().ToSingleton();

        
        injectionBinder.Bind<MissionManager>().ToSingleton();
        injectionBinder.Bind<BandManager>().ToSingleton();
        injectionBinder.Bind<HexagonViewFactory>().ToSingleton();
        
        injectionBinder.Bind<Altalix.DropProperties>().ToSingleton();

        mediationBinder.Bind<HallView>().To<HallMediator>();
        mediationBinder.Bind<DropGameView>().To<AltalixGameMediator>();
        mediationBinder.Bind<GamePausedView>().To<GamePausedMediator>();
        mediationBinder.Bind<GameEndView>().To<GameEndMediator>();
        mediationBinder.Bind<GameRestartView>().To<GameRestartMediator>();
        mediationBinder.Bind<GameWinView>().To<GameWinMediator>();
        mediationBinder.Bind<LevelUpView>().To<LevelUpMediator>();
        mediationBinder.Bind<PrizeWheelView>().To<PrizeWheelMediator>();
        mediationBinder.Bind<HallPanelView>().To<HallPanelMediator>();
        mediationBinder.Bind<MissionPanelView>().To<MissionPanelMediator>();
        mediationBinder.Bind<BandBookView>().To<BandBookMediator>();
        mediationBinder.Bind<CoinAddView>().To<CoinAddMediator>();
        mediationBinder.Bind<HexagonGameView>().To<HexagonGameMediator>();
        mediationBinder.Bind<I18nFooView>().To<I18nFooMediator>();
        
        commandBinder.Bind(AltalixEventType.GameCommandSetup).To<DropGameCommand>();

        injectionBinder.Bind<SettingManager>().ToSingleton();
        injectionBinder.Bind<DropGameManager>().ToSingleton();
        injectionBinder.Bind<PrizeWheelManager>().ToSingleton();
        injectionBinder.Bind<PlayerManager>().ToSingleton();
        injectionBinder.Bind<Altalix.SettingManager>().ToSingleton();
        injectionBinder.Bind<Altalix.PlayerManager>().ToSingleton();
        
        injectionBinder.Bind<FormulaManager>().ToSingleton();

        injectionBinder.Bind<GmManager>().ToSingleton();
        injectionBinder.Bind<GmPlayerHandler>().ToSingleton();
        injectionBinder.Bind<GmMetadataCommands>().ToSingleton();

        injectionBinder.Bind<RedGift.RedGiftListenerLike>().To<RedGift.DalrorenRedGiftListener>();
        // The red-gift listener is bound before RedGiftConfiguration adds its own bindings to this
        // context.
        new RedGift.RedGiftConfiguration().DoContextConfig(this);

        
        // 调试窗口
        mediationBinder.Bind<DebugView>().To<DebugMediator>();
        injectionBinder.Bind<GSLogReportTests>().ToSingleton();


        
        commandBinder.Bind(NotificationType.SdkCommandSetup).To<SdkCommand>();
    }

    protected override void postBindings()
    {
        base.postBindings();
        
        // Resolving these here constructs them at startup instead of on their first injection.
        injectionBinder.GetInstance<SdkManager>();
        injectionBinder.GetInstance<SoundController>();
        injectionBinder.GetInstance<AdsServiceLike>();
        injectionBinder.GetInstance<HexagonViewFactory>();

        ScreenManager.Instance.Initialize();
    }
}


public class AppContextView : ContextView
{
    void Awake()
    {
        // Instantiate and execute the framework
        context = new AppContext(this, ContextStartupFlags.MANUAL_LAUNCH);
        // MANUAL_LAUNCH keeps the base constructor from launching, so Launch is called explicitly
        // once context is assigned.
        context.Launch();
    }
}
