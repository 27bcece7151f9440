// One run of the game: the scene, the frames, and the typed commands of README.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public class HostSession
{
    public const float FramesPerSecond = 60;
    public bool quit;
    public readonly GameObject uiRoot;

    public HostSession(IEnumerable<string> panels)
    {
        uiRoot = SceneBuilder.Build(panels);
        Run(1);
    }

    /// <summary>Runs frames for that many seconds of unscaled time.</summary>
    public void Run(float seconds)
    {
        for (var i = 0; i < Math.Max(1, (int) Math.Round(seconds * FramesPerSecond)); i++) Frames.Step();
    }

    /// <summary>Carries out one typed command, then lets a tenth of a second pass; returns what it prints.</summary>
    public string Execute(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        var rest = parts.Length > 1 ? parts[1] : "";
        string output = "";
        switch (parts[0])
        {
            case "show":
                return Frames.Describe().Replace("(Clone)", "");
            case "click":
                output = With<Button>(rest, button =>
                {
                    if (!button.IsInteractable()) return $"not interactable: {rest}";
                    button.onClick.Invoke();
                    return "";
                });
                break;
            case "toggle":
                var toggleArgs = rest.Split(' ');
                output = With<Toggle>(toggleArgs[0], toggle =>
                {
                    if (!toggle.IsInteractable()) return $"not interactable: {toggleArgs[0]}";
                    toggle.isOn = toggleArgs.Length > 1 && toggleArgs[1] == "on";
                    return "";
                });
                break;
            case "type":
                var typeArgs = rest.Split(' ', 2);
                output = With<InputField>(typeArgs[0], field =>
                {
                    field.text = typeArgs.Length > 1 ? typeArgs[1] : "";
                    return "";
                });
                break;
            case "gui":
                Frames.ClickGui(rest);
                break;
            case "down":
            case "drag":
            case "up":
                var xy = rest.Split(' ');
                var point = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                Frames.Pointer(parts[0] == "down" ? PointerPhase.Down : parts[0] == "drag" ? PointerPhase.Drag : PointerPhase.Up, point);
                break;
            case "wait":
                Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "quit":
                Frames.Quit();
                quit = true;
                return "";
            default:
                return $"unknown command: {parts[0]} (show, click, toggle, type, gui, down, drag, up, wait, quit)";
        }
        Run(0.1f);
        return output;
    }

    /// <summary>Finds PATH below UIRoot, active, with component T, and runs the action on it.</summary>
    string With<T>(string path, Func<T, string> action) where T : Component
    {
        // Panels made from prefabs are named "KEY(Clone)"; the path may leave that out.
        var target = Resolve(path);
        if (target == null) return $"not found: {path}";
        if (!target.gameObject.activeInHierarchy) return $"not active: {path}";
        var component = target.GetComponent<T>();
        if (component == null) return $"no {typeof(T).Name}: {path}";
        return action(component);
    }

    Transform Resolve(string path)
    {
        var slash = path.IndexOf('/');
        return uiRoot.transform.Find(path)
            ?? uiRoot.transform.Find(slash < 0 ? path + "(Clone)" : path.Insert(slash, "(Clone)"))
            ?? ByLabel(path);
    }

    /// <summary>Clones of one template share a name, so the last step may be a label instead: Debug/ButtonGroup1/Game Die.</summary>
    Transform ByLabel(string path)
    {
        var slash = path.LastIndexOf('/');
        var parent = slash < 0 ? uiRoot.transform : Resolve(path.Remove(slash));
        for (var i = 0; parent != null && i < parent.childCount; i++)
        {
            var label = parent.GetChild(i).GetComponentInChildren<Text>();
            if (label != null && label.text == path.Substring(slash + 1)) return parent.GetChild(i);
        }
        return null;
    }
}
