// Layouts of the tool screens: the debug panel, the i18n demo view and the hexagon board.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>The debug panel's button template: a button with a label, kept inactive.</summary>
    static void LayOutDebugView(GameObject view)
    {
        var template = view.transform.Find("ExampleBtnObj").gameObject;
        Add(template, typeof(Button), 1);
        template.SetActive(false);
    }

    /// <summary>The i18n demo view finds "Text2" by name; beside it a label relabelled by I18nedText.</summary>
    static void LayOutI18nFooView(GameObject view)
    {
        Child("Text2", view.transform, typeof(Text));
        var i18ned = Child("I18nedText", view.transform, typeof(Text), typeof(I18nedText)).GetComponent<I18nedText>();
        typeof(I18nedText).GetField("messageCode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(i18ned, R.strings.common_collect_ad);
    }

    /// <summary>
    /// The hexagon board: the goal tile is a cell, the spawn area a button holding the spawn group.
    /// </summary>
    static void LayOutHexagonGameView(GameObject view)
    {
        Add(view.transform.Find("GoalCell").gameObject, typeof(CellView), 1);
        var spawn = view.transform.Find("Spawn");
        spawn.gameObject.AddComponent<Button>();
        view.transform.Find("spawnCellGroup").SetParent(spawn, false);
    }

    /// <summary>A board node finds its highlight by name; it shows only while highlighted.</summary>
    static void LayOutChessboardNodeView(GameObject node)
    {
        Child("HighlightBg", node.transform, typeof(RawImage)).SetActive(false);
    }
}
