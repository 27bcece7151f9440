// The scene a Unity scene author would have made, built in code with blank placeholder art:
// camera, context view with CanvasUI/UIRoot, HexagonSetup with one view definition and prefab a
// panel, AltalixSetting, AudioPlayer, GameDefManagerTest, the Toast prefab; AppContextView last.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Altalix;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class SceneBuilder
{
    static readonly Assembly GameAssembly = typeof(AppContextView).Assembly;

    /// <summary>The panels of HexagonSetup.viewDefinitions: key and view type; I18nFoo, no PanelKeys, is a scene view only.</summary>
    static readonly (string key, Type type)[] PanelTypes =
    {
        ("AltalixHall", typeof(HallView)), ("AltalixGame", typeof(DropGameView)),
        ("AltalixGameEnd", typeof(GameEndView)), ("AltalixLevelUp", typeof(LevelUpView)),
        ("AltalixGamePaused", typeof(GamePausedView)), ("AltalixGameRestart", typeof(GameRestartView)),
        ("AltalixGameWin", typeof(GameWinView)), ("AltalixPrizeWheel", typeof(PrizeWheelView)),
        ("Hall", typeof(HallPanelView)), ("Mission", typeof(MissionPanelView)), ("Band", typeof(BandBookView)),
        ("CoinAdd", typeof(CoinAddView)), ("Debug", typeof(DebugView)), ("DemoAds", typeof(DemoAdsView)),
        ("HexagonGame", typeof(HexagonGameView)), ("I18nFoo", typeof(I18nFooView)),
    };

    /// <summary>Element counts of array and list fields, by field name; others get one.</summary>
    static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
    {
        {"audioItems", Enum.GetValues(typeof(Altalix.R.audios)).Length}, {"numberTextures", 22}, {"propIconTextures", 6},
        {"propBtnBgSprites", 6}, {"numberSkins", 22}, {"colorSkins", 22},
        {"cellGroupPrefabs", Enum.GetValues(typeof(BlockGroupShowType)).Length},
    };

    /// <summary>GameObject fields that hold a prefab asset, and the component the code takes from its instances.</summary>
    static readonly Dictionary<string, Type> PrefabFields = new Dictionary<string, Type>
    {
        {"blockPrefab", typeof(BlockView)}, {"tableItemPrefab", typeof(TurnTableItemView)},
        {"MemberItemPrefab", typeof(BandBookMemberItemView)}, {"MemberGroupPrefab", typeof(BandBookMemberGroupView)},
        {"cellPrefab", typeof(CellView)}, {"cellGroupPrefab", typeof(CellGroupView)}, {"cellGroupPrefabs", typeof(CellGroupView)},
        {"chessboardNodePrefab", typeof(ChessboardNodeView)}, {"dropBlockPrefab", typeof(BlockView)},
    };

    /// <summary>Builds the scene and returns UIRoot; panels named in openPanels are placed under it.</summary>
    public static GameObject Build(IEnumerable<string> openPanels)
    {
        Frames.Reset();
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";

        var context = new GameObject("AppContextView");
        context.SetActive(false);
        var canvas = Child("CanvasUI", context.transform, typeof(Canvas), typeof(CanvasScaler));
        canvas.tag = "CanvasUI";
        var uiRoot = Child("UIRoot", canvas.transform);

        var setup = Filled<HexagonSetup>("HexagonSetup");
        setup.viewDefinitions = new List<HexagonViewDef>();
        foreach (var (key, type) in PanelTypes)
        {
            var prefab = Prefab(key, type);
            if (Enum.TryParse(key, out PanelKeys name))
                setup.viewDefinitions.Add(new HexagonViewDef {name = name, typeName = type.FullName, prefab = prefab});
            if (openPanels.Contains(key)) Object.Instantiate(prefab, uiRoot.transform).name = key;
        }
        Add(Child("RedGift", uiRoot.transform), typeof(RedGift.RedGiftView), 0);

        Filled<AltalixSetting>("AltalixSetting");
        Filled<AudioPlayer>("AudioPlayer");
        // Its Canvas and TestMissionButton stay unset, as the scene leaves them.
        new GameObject("GameDefManagerTest", typeof(GameDefManagerTest));
        Frames.RegisterResource("Prefabs/Toast", Prefab("Toast", typeof(ToastView)));

        context.AddComponent<AppContextView>();
        context.SetActive(true);
        return uiRoot;
    }

    /// <summary>A scene object holding one component whose serialized fields are filled.</summary>
    static T Filled<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = (T) Add(go, typeof(T), 0);
        go.SetActive(true);
        return component;
    }

    /// <summary>An asset: a hierarchy with the view and its filled fields, out of the scene.</summary>
    static GameObject Prefab(string name, Type type)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        Add(go, type, 0);
        Frames.MakePrefab(go);
        go.SetActive(true);
        return go;
    }

    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var type in components) go.AddComponent(type);
        // Placeholder art takes no pointer: only the game's own handlers do.
        foreach (var graphic in go.GetComponents<Graphic>()) graphic.raycastTarget = false;
        return go;
    }

    static Component Add(GameObject go, Type type, int depth)
    {
        var component = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
        if (component is Graphic graphic) graphic.raycastTarget = false;
        if (component is Button || component is Toggle)
        {
            if (go.GetComponent<Image>() == null) go.AddComponent<Image>();
            if (go.transform.Find("Text") == null) Child("Text", go.transform, typeof(Text));
        }
        if (type.Assembly == GameAssembly && depth < 4) Fill(component, depth + 1);
        LayOut(component);
        return component;
    }

    /// <summary>Gives each empty serialized field of a project type a placeholder child or asset.</summary>
    static void Fill(Component component, int depth)
    {
        for (var t = component.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                if (field.IsNotSerialized || field.IsInitOnly) continue;
                var current = field.GetValue(component);
                if (current is Object o ? o != null : current is ICollection c ? c.Count > 0 : current != null) continue;
                var value = Make(field.FieldType, field.Name, component.transform, depth);
                if (value != null) field.SetValue(component, value);
            }
        }
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(GameObject) && PrefabFields.TryGetValue(name.TrimEnd("0123456789".ToCharArray()), out var prefabType))
            return Prefab(prefabType.Name, prefabType);
        if (type == typeof(GameObject)) return Child(name, parent, typeof(RawImage));
        if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return Add(Child(name, parent), type, depth);
        if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) return Resources.Load(name, type);
        var element = type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        if (element == null || !(typeof(Object).IsAssignableFrom(element) || element.Assembly == GameAssembly)) return null;
        var count = Counts.TryGetValue(name, out var n) ? n : 1;
        var items = Array.CreateInstance(element, count);
        for (var i = 0; i < count; i++)
        {
            var item = typeof(Object).IsAssignableFrom(element) ? Make(element, name + i, parent, depth)
                : element.IsValueType || element.GetConstructor(Type.EmptyTypes) == null ? null : Activator.CreateInstance(element);
            if (item != null && !typeof(Object).IsAssignableFrom(element)) FillPlain(item, name + i, parent, depth);
            items.SetValue(item, i);
        }
        return type.IsArray ? items : Activator.CreateInstance(type, items);
    }

    /// <summary>Plain serializable items (such as AltalixSetting's audio items) get their asset fields.</summary>
    static void FillPlain(object item, string name, Transform parent, int depth)
    {
        foreach (var field in item.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.GetValue(item) != null) continue;
            var value = Make(field.FieldType, name + "." + field.Name, parent, depth);
            if (value != null) field.SetValue(item, value);
        }
    }

    /// <summary>
    /// Named children and sizes that a view's code looks up, beyond its own fields: a method
    /// LayOut + the view's type name, in any part of this class (SceneBuilder.AREA.cs), lays that view out.
    /// </summary>
    static void LayOut(Component component)
    {
        typeof(SceneBuilder).GetMethod("LayOut" + component.GetType().Name, BindingFlags.NonPublic | BindingFlags.Static)
            ?.Invoke(null, new object[] {component.gameObject});
    }

    /// <summary>
    /// The drop game's table: blockGroup spans the five columns and seven rows at the screen
    /// centre, with Table/BgColumns behind it; the tap-to-play panel holds its button; each hammer
    /// button has its prop type.
    /// </summary>
    static void LayOutDropGameView(GameObject view)
    {
        var blockGroup = view.transform.Find("blockGroup");
        ((RectTransform) blockGroup).sizeDelta = new Vector2(600, 1000);
        var columns = Child("BgColumns", Child("Table", view.transform).transform);
        columns.transform.parent.SetAsFirstSibling();
        for (var col = 0; col < 5; col++) Add(Child("Column" + col, columns.transform, typeof(RawImage)), typeof(TableColumnView), 1);
        Add(Child("Button", view.transform.Find("tapToPlayPanel")), typeof(Button), 1);
        Add(view.transform.Find("nextBlock").gameObject, typeof(BlockView), 1);
        view.transform.Find("readyToUseView").gameObject.SetActive(false);
        foreach (var hammer in view.GetComponentsInChildren<HammerButton>(true))
            hammer.propType = hammer.name == "customHammer" ? PropType.CustomHammer : PropType.MinimumHammer;
    }

    /// <summary>The toast: an overlay with a canvas of its own.</summary>
    static void LayOutToastView(GameObject view)
    {
        view.AddComponent<Canvas>();
    }

    /// <summary>The demo ad overlay: a canvas of its own, the rewarded ad's texts inside it.</summary>
    static void LayOutDemoAdsView(GameObject view)
    {
        view.AddComponent<Canvas>();
        view.transform.Find("VideoText").SetParent(view.transform.Find("Rewarded"), false);
        view.transform.Find("CountDownText").SetParent(view.transform.Find("Rewarded"), false);
    }
}
