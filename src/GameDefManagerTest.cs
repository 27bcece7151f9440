/*
 * Debug component that, on Start, takes the game definitions manager, the context dispatcher and
 * the test helper from the launched StrangeIoC context and wires a test button. OnGUI draws a
 * column of immediate-mode buttons that exercise the SDK login report, a delayed callback,
 * settings requests sent through the dispatcher, localised message lookup, property copying into
 * MissionDef and player level lookups. Settings requests carry an object array of item type and
 * value as the event payload.
 */
using System;
using System.Text;
using Mmo;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;

public class GameDefManagerTest : MonoBehaviour
{
    public GameObject Canvas;
    public Button TestMissionButton;

    public GSLogReportTests GSLogReportTests { get; set; }
    private GameDefManager gameDefManager;
    private IEventDispatcher eventDispatcher;

    public void Start()
    {
        var mainCamera = GameObject.FindWithTag("MainCamera");

        // The lookups need the StrangeIoC context already launched, so this script must start
        // after the context view has woken.
        gameDefManager = StrangeIocUtils.GetInstance<GameDefManager>();
        // Fetched by the context dispatcher key, so events dispatched here reach the listeners the
        // commands register.
        eventDispatcher = StrangeIocUtils.GetInstance<IEventDispatcher>(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER);
        GSLogReportTests = StrangeIocUtils.GetInstance<GSLogReportTests>();

        // A button is built only when a canvas is assigned, while an inspector-assigned button is
        // wired as well, so both can exist and call the same handler.
        if (Canvas != null)
        {
            // The new button gets a "Text" child for its label.
            var buttonGo = new GameObject("TestMissionButton", typeof(Button), typeof(RectTransform), typeof(Image));
            new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(buttonGo.transform, false);
            buttonGo.GetComponent<RectTransform>().localScale = Vector3.one;
            buttonGo.transform.localScale = Vector3.one;
            // Parented keeping its local scale, so the canvas scale does not undo it.
            buttonGo.transform.SetParent(Canvas.transform, false);
            var button = buttonGo.GetComponent<Button>();
            (button.transform.Find("Text").GetComponent<Text>()).text = "TestMission";
            button.onClick.AddListener(TestGetMissionStartBall);
        }

        if (TestMissionButton != null)
        {
            TestMissionButton.onClick.AddListener(TestGetMissionStartBall);
        }
    }


    private void OnGUI()
    {
        // Both coordinates are advanced before each Rect is built, and stepX is 0, so the buttons
        // form one column: the first at (100, 160), the second at (100, 220), each next one 60
        // lower.
        const int offsetX = 100;
        const int offsetY = 100;
        const int stepX = 0;
        const int stepY = 60;
        const int width = 150;
        const int height = 50;

        var x = offsetX;
        var y = offsetY;

        GUI.Button(new Rect(x += stepX, y += stepY, width, height), "env");
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "sdk"))
        {
            StrangeIocUtils.GetInstance<SdkManager>().ReportLogin();
        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "delay"))
        {
            Debug.Log("[test delay] delay start");
            // The 2 is the delay handed to AsyncTaskUtils; comparing the two log lines shows when
            // the callback actually ran.
            AsyncTaskUtils.Invoke(() =>
            {
                Debug.Log("[test delay] delay execute");
            }, 2);
        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "关卡-获取球尺寸"))
        {
            TestGetMissionStartBall();
        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "玩家等级"))
        {
            TestPlayerLevel();
        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "商店"))
        {
            TestShop();
        }
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "Test Ads Event"))
        {
            GSLogReportTests.TestAds();
        }
        GUI.Button(new Rect(x += stepX, y += stepY, width, height), "Show Ads");
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "设置-获取选项列表"))
        {
            eventDispatcher.Dispatch(NotificationType.Setting_GetItemValuesReq);
        }


        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "设置-local-zhcn"))
        {
            // The payload is an object array of the item type followed by its new value, here a
            // Locale string constant.
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[] {SettingItemType.SettingLocale, Locale.SIMPLIFIED_CHINESE});
        }
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "设置-local-en"))
        {
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[] {SettingItemType.SettingLocale, Locale.ENGLISH});
        }
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "设置-sound"))
        {
            // Each volume is a random float from 0 to 1, the type SettingManager unboxes.
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[] {SettingItemType.SoundMusic, UnityEngine.Random.Range(0f, 1f)});
            eventDispatcher.Dispatch(NotificationType.Setting_SetItemValueReq, new object[] {SettingItemType.SoundEffect, UnityEngine.Random.Range(0f, 1f)});
        }
        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "I18n"))
        {
            var messageSourceAccessor = StrangeIocUtils.GetInstance<MessageSourceAccessor>();
            
            var locales = new[] {Locale.SIMPLIFIED_CHINESE, Locale.TRADITIONAL_CHINESE, Locale.ENGLISH};

            var codes = new[]
            {
                R.strings.common_collect,
                R.strings.common_collect_ad
            };
            

            foreach (var code in codes)
            {
                foreach (var locale in locales)
                {
                    // The shared locale is switched before each lookup, so each code is logged in
                    // all three locales, and English, last in the list, stays set after the loop.
                    LocaleContextHolder.SetLocale(locale);
                    var msg = messageSourceAccessor.GetMessage(code);
                    Debug.Log(string.Format("[i18n] {0} -- {1} -- {2}", locale, code, msg));
                }
            }

        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "BeanUtils"))
        {
            // Copies a raw mission definition with id 66 and goal ball 88 onto a new MissionDef
            // and logs the result to show which properties carried over.
            var apiLevelDef = new RawDefMission {id = 66, goalBallId = 88};

            var levelDef = new MissionDef();

            BeanUtils.CopyProperties(apiLevelDef, levelDef);

            Debug.Log("[TEST] BeanUtils" + levelDef);
        }

        if (GUI.Button(new Rect(x += stepX, y += stepY, width, height), "BeanUtils2"))
        {
            // Same copy, but the source is a LitJson object holding only an id of 1.
            var jsonData = LitJson.JsonMapper.ToObject("{\"id\":1}");

            var levelDef = new MissionDef();

            BeanUtils.CopyProperties(jsonData, levelDef);

            Debug.Log("[TEST] BeanUtils2" + levelDef);
        }
    }


    private void TestEnv()
    {
        var keys = new[] {"app-name", "locale"};

        // Overwrites the global active profiles with demo and debug before the reads, so
        // environment state changes for the rest of the session.
        Mmo.Env.activeProfiles = new[] {"demo", "debug"};

        foreach (var key in keys)
        {
            Debug.LogFormat("[TEST] Env {0} = {1}", key, Mmo.Env.Get(key));
        }

        var properties = Mmo.Env.GetProperties<ReYunProperties>();
        Debug.LogFormat("[TEST] properties {0}", properties);
    }

    private void onAdRewared()
    {
        Debug.Log("[TEST] onAdRewared");
    }

    private void TestGetMissionStartBall()
    {
    }

    private void TestShop()
    {
    }

    private void TestPlayerLevel()
    {
        // Levels include a negative and some large values; each result is appended on its own
        // indented line and the whole text is logged once.
        var levelArray = new[] {-100, 1, 10, 100, 1000};
        var msg = new StringBuilder();
        foreach (var level in levelArray)
        {
            var levelDef = gameDefManager.GetPlayerLevelDef(level);
            msg.Append(string.Format("\n\tlevel = {0}, levelDef = {1}", level, levelDef));
        }

        Debug.Log(msg);
    }
}
