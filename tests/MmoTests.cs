using System;
using LitJson;
using Mmo;
using Xunit;

/// <summary>
/// The Mmo framework: settings files with profiles, property binding, bean copying, messages.
/// </summary>
public class MmoTests
{
    /// <summary>
    /// The game's own profiles (EnvCfg.GetProfiles off Android in a debug build).
    /// </summary>
    private static IEnvironment GameEnv()
    {
        Env.activeProfiles = new[] {"demo", "debug"};
        return Env.sharedInstance;
    }

    [Fact]
    public void SettingsComeFromTheFilesWithTheProfileWinningAndConvert()
    {
        var env = GameEnv();
        var baseFile = ((UnityEngine.TextAsset) UnityEngine.Resources.Load("Config/application")).text;

        Assert.Contains("social.talking-data.channel-id=official", baseFile);
        Assert.Equal("demo", env["social.talking-data.channel-id"]);
        Assert.Equal("ball2k-talking-data", Env.Get("social.talking-data.app-key"));
        Assert.Equal(AdsProvider.Demo, env.GetProperty<AdsProvider>("ads-provider-type"));
        Assert.Equal(1, env.GetProperty<int>("red-gift.enabled"));
        Assert.Null(env["no.such.key"]);
        Assert.Equal(0, env.GetProperty<int>("no.such.key"));
        Assert.Equal(0, env.GetProperty<int>("social.talking-data.app-key"));
    }

    [Fact]
    public void GetPropertiesBindsValueMembers()
    {
        GameEnv();
        var app = Env.GetProperties<AppProperties>();
        var reYun = Env.GetProperties<ReYunProperties>();

        Assert.Equal(AppChannelType.demo, app.channelType);
        Assert.Equal(AdsProvider.Demo, app.adsProvider);
        Assert.Equal("ball2k-re-yun", reYun.AppKey);
        Assert.Equal("demo", reYun.ChannelId);
    }

    [Fact]
    public void BeanUtilsAndLitJsonUtilsCopyByNameWithConversion()
    {
        var mission = new MissionDef();
        BeanUtils.CopyProperties(new RawDefMission {id = 66, goalBallId = 88, lowBallId = "3"}, mission);
        Assert.Equal(new[] {66, 88, 3}, new[] {mission.id, mission.GoalBallId, mission.LowBallId});

        var level = new PlayerLevelDef();
        BeanUtils.CopyProperties(JsonMapper.ToObject("{\"ID\":\"7\",\"levelUpExp\":12345678901,\"other\":1}"), level);
        Assert.Equal(7, level.id);
        Assert.Equal(12345678901L, level.LevelUpExp);

        var song = new SongDef();
        LitJsonUtils.CopyProperties(JsonMapper.ToObject("{\"id\":2,\"name\":\"Jasmine\",\"resPath\":\"jasmine_flower\"}"), song);
        Assert.Equal("2 Jasmine jasmine_flower", song.id + " " + song.name + " " + song.resPath);
        Assert.Equal(5, LitJsonUtils.ToInt32(JsonMapper.ToObject("{\"n\":\"5\"}")["n"]));

        var player = new Altalix.Player {level = 3, coin = 40, currentGameData = null};
        var data = new Altalix.PlayerData {currentGameData = new Altalix.GameData {score = 9}};
        BeanUtils.CopyProperties(player, data, true);
        Assert.Equal(3, data.level);
        Assert.Equal(40, data.coin);
        Assert.Equal(9, data.currentGameData.score);

        LitJsonUtils.RegisterCustomImporter();
        var saved = JsonMapper.ToObject<Altalix.PlayerData>(JsonMapper.ToJson(data));
        Assert.Equal(data.createdAt, saved.createdAt);
        Assert.Equal(7L, JsonMapper.ToObject<Altalix.GameData>("{\"score\":\"7\"}").score);
    }

    [Fact]
    public void MessagesAreLookedUpByLocaleAndAMissingCodeGivesNull()
    {
        var source = new StaticMessageSource();
        source.AddMessage("common_collect_n", Locale.SIMPLIFIED_CHINESE, "领取{0}");
        source.AddMessage("common_collect_n", Locale.ENGLISH, "Collect {0}");

        Assert.Equal("Collect 5", new MessageSourceAccessor(source, Locale.ENGLISH).GetMessage("common_collect_n", 5));
        Assert.Equal("领取5", new MessageSourceAccessor(source, Locale.SIMPLIFIED_CHINESE).GetMessage("common_collect_n", 5));
        Assert.Equal("Collect {0}", new MessageSourceAccessor(source, Locale.ENGLISH).GetMessage("common_collect_n"));
        Assert.Null(new MessageSourceAccessor(source, Locale.TRADITIONAL_CHINESE).GetMessage("common_collect_n"));
        Assert.Null(new MessageSourceAccessor(source, Locale.ENGLISH).GetMessage("no_such_code", 1));
    }
}

/// <summary>
/// The WeChat sign-in chain through the client the factory builds.
/// </summary>
public class MmoWechatTests : IWechatListener
{
    private readonly IWechatClient _client = WechatClientFactory.BuildWechatClient();
    private WechatResponse _code, _token, _user;

    public void OnAuthorizeResult(WechatResponse response) { _code = response; _client.ExchangeAccessToken(response.code); }
    public void OnAccessToken(WechatResponse response) { _token = response; _client.GetUserInfo(response.accessToken, response.openid); }
    public void OnUserInfo(WechatResponse response) { _user = response; }

    [Fact]
    public void AuthorizeLeadsToTheUserAndACodeIsGoodOnce()
    {
        _client.Initialize("wx-app", "secret");
        _client.SetListener(this);
        _client.Authorize();

        Assert.True(_user.isSuccess);
        Assert.Equal(_token.openid, _user.openid);
        Assert.Equal(Environment.UserName, _user.nickname);
        _client.ExchangeAccessToken(_code.code);
        Assert.False(_token.isSuccess);
    }
}
