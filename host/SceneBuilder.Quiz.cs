// The music quiz's screens: the named children, counts and art that their code looks up beyond
// their own fields (quiz hall, mission and result panels, band book, add-coin popup).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class SceneBuilder
{
    /// <summary>
    /// One member object with an Image per band member type; the full-coin mark and the band badge
    /// carry art, so that they show. The music toggle is placed on: every start plays at full volume.
    /// </summary>
    static void LayOutHallPanelView(GameObject view)
    {
        var hall = view.GetComponent<HallPanelView>();
        hall.MusicToggle.isOn = true;
        Object.DestroyImmediate(hall.BandMemberObjects[0].memberObject);
        hall.BandMemberObjects = Enum.GetValues(typeof(BandMemberType)).Cast<BandMemberType>().Select(type => new BandMemberObjectDef
            {numberType = type, memberObject = Child("Member" + type, view.transform, typeof(Image))}).ToArray();
        Art(hall.FullCoinImage, hall.BandCanBeUnlocked);
    }

    /// <summary>
    /// A skin per mission type, with a title and a tip child each (the skin id is the child index),
    /// and four option buttons.
    /// </summary>
    static void LayOutMissionPanelView(GameObject view)
    {
        var panel = view.GetComponent<MissionPanelView>();
        panel.skins = Enum.GetValues(typeof(MissionType)).Cast<int>().Select(id => new MissionSkin
            {skinId = id, bg = Resources.Load<Sprite>("skins" + id + ".bg"), questionBg = Resources.Load<Sprite>("skins" + id + ".questionBg")}).ToArray();
        foreach (var skin in panel.skins)
        {
            Art(Child("Title" + skin.skinId, panel.titleObject.transform, typeof(RawImage)));
            Art(Child("Tip" + skin.skinId, panel.tipObject.transform, typeof(RawImage)));
        }
        panel.optionButtons = Enumerable.Range(0, 4).Select(i => (Button) Add(Child("Option" + i, view.transform), typeof(Button), 1)).ToArray();
        Object.DestroyImmediate(view.transform.Find("optionButtons0").gameObject);
    }

    /// <summary>
    /// The result buttons sit under Buttons; the result image is an Image; the add-coin and
    /// right-answer counts are texts under their objects.
    /// </summary>
    static void LayOutMissionResultView(GameObject view)
    {
        var result = view.GetComponent<MissionResultView>();
        foreach (var button in new[] {result.NextButton, result.AgainButton, result.BackButton, result.NewMissionButton, result.AddDpButton, result.AddCoinButton})
            button.transform.SetParent(result.Buttons.transform, false);
        result.ResultImage = Child("ResultImage", view.transform, typeof(Image)).GetComponent<Image>();
        Child("Text", result.AddCoinText.transform, typeof(Text));
        Child("Text", result.YesQuestionText.transform, typeof(Text));
    }

    static void LayOutCoinAddView(GameObject view)
    {
        Child("Text", view.GetComponent<CoinAddView>().AddCoinText.transform, typeof(Text));
    }

    /// <summary>The rows stack downwards from the top; the scrollers lie behind them.</summary>
    static void LayOutBandBookView(GameObject view)
    {
        var book = view.GetComponent<BandBookView>();
        book.SheetGroup.AddComponent<StackLayout>().Set(new Vector2(0, 800), new Vector2(0, -200));
        book.SheetGroup.transform.SetAsLastSibling();
    }

    /// <summary>
    /// A row: a title icon per member type, the members side by side, in front of the scroller.
    /// </summary>
    static void LayOutBandBookMemberGroupView(GameObject view)
    {
        var group = view.GetComponent<BandBookMemberGroupView>();
        group.BandTypeTitleDefs = Enum.GetValues(typeof(BandMemberType)).Cast<BandMemberType>().Select(type => new BandTypeTitleDef
            {numberType = type, Icon = Resources.Load<Sprite>("BandTypeTitle/" + type)}).ToList();
        group.Title.AddComponent<Image>().raycastTarget = false;
        group.MemberGroup.AddComponent<StackLayout>().Set(new Vector2(-200, 0), new Vector2(200, 0));
        group.MemberGroup.transform.SetAsLastSibling();
        // Init takes the row's own listener; a placeholder one would catch the members' clicks.
        Object.DestroyImmediate(group.meListener.gameObject);
    }

    /// <summary>The state marks carry art, so that the member's state shows.</summary>
    static void LayOutBandBookMemberItemView(GameObject view)
    {
        var item = view.GetComponent<BandBookMemberItemView>();
        Art(item.CanBeUnlocked, item.DoNotUnlock, item.InUse);
        Object.DestroyImmediate(item.meListener.gameObject);
    }

    /// <summary>Placeholder art named after the object.</summary>
    static void Art(params GameObject[] objects)
    {
        foreach (var go in objects) go.GetComponent<RawImage>().texture = Resources.Load<Texture>(go.name);
    }

    /// <summary>A layout group as the scene has one: places the children one step apart.</summary>
    class StackLayout : MonoBehaviour
    {
        public Vector2 start, step;

        public void Set(Vector2 first, Vector2 next)
        {
            start = first;
            step = next;
        }

        void LateUpdate()
        {
            for (var i = 0; i < transform.childCount; i++) ((RectTransform) transform.GetChild(i)).anchoredPosition = start + step * i;
        }
    }
}
