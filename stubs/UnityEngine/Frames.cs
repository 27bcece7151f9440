// Stand-in for UnityEngine (Unity engine): the player loop (frames, messages, coroutines, Invoke,
// destroy, instantiate) and the driver API UnityEngine.StandIn.Frames used by the host program.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator origin;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;
        public bool isDone { get; private set; }
        /// <summary>
        /// In this stub progress is only 0 before Finish and 1 after it; Unity reports intermediate
        /// values while an operation runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }
        internal void Finish() { isDone = true; var c = _completed; _completed = null; c?.Invoke(this); }
    }

    /// <summary>
    /// Time moves only when Engine.Step runs, by a fixed 1/60 s of unscaled time per frame.
    /// realtimeSinceStartup is therefore that simulated total rather than wall-clock time as in
    /// Unity. timeSinceLevelLoad equals time and is reset only by Frames.Reset, where Unity resets
    /// it on each scene load.
    /// </summary>
    public static class Time
    {
        internal static float _time, _unscaled;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => _time;
        public static float unscaledTime => _unscaled;
        public static float realtimeSinceStartup => _unscaled;
        public static float timeSinceLevelLoad => _time;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }
}

namespace UnityEngine.StandIn
{
    public enum PointerPhase { Down, Drag, Up }

    /// <summary>The scene registry and the player loop behind Frames.</summary>
    internal static class Engine
    {
        internal class Invocation { public string method; public float at, repeat; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Forgets the scene; its objects then compare equal to null, as destroyed ones do.</summary>
        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); doomed.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.ToArray().Where(g => g.InScene);

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.comps.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static string PathOf(GameObject g) => g.tr.parentT == null ? g.name : PathOf(g.tr.parentT.go) + "/" + g.name;

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static void Send(MonoBehaviour b, string name) => Call(b, name);

        static bool Live(MonoBehaviour b) => !b.destroyed && b.go != null && !b.go.destroyed && b.go.InScene && b.go.activeInHierarchy;

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || !Live(b)) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnabled && Live(b)) { b.onEnabled = true; Send(b, "OnEnable"); }
        }

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (var c in g.tr.children.ToArray()) foreach (var d in Tree(c.go)) yield return d;
        }

        internal static void ActiveChanged(GameObject g, bool wasActive) => Transition(g, wasActive && g.InScene);

        /// <summary>Sends Awake/OnEnable or OnDisable after g's subtree became live or stopped being live.</summary>
        internal static void Transition(GameObject g, bool wasLive)
        {
            bool now = g.InScene && g.activeInHierarchy;
            if (now == wasLive) return;
            foreach (var o in Tree(g).ToList())
            {
                if (now) { if (o.activeInHierarchy) foreach (var c in o.comps.ToArray()) Wake(c); }
                else foreach (var c in o.comps.ToArray()) if (c is MonoBehaviour b) Disable(b);
            }
        }

        static void Disable(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            // A Transform passed here destroys its whole GameObject in this stub; Unity refuses to
            // destroy a Transform component and logs an error instead.
            if (obj is GameObject g)
            {
                foreach (var o in Tree(g).Reverse().ToList())
                {
                    foreach (var c in o.comps.ToArray()) Kill(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                g.tr.parentT?.children.Remove(g.tr);
                g.tr.parentT = null;
            }
            else if (obj is Transform) DestroyNow(((Component)obj).go);
            else if (obj is Component c) { Kill(c); c.go?.comps.Remove(c); }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                Disable(b);
                if (b.awoken) Send(b, "OnDestroy");
                b.invokes.Clear();
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object orig, Transform parent, bool worldStays)
        {
            if (orig == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = orig as GameObject ?? (orig as Component)?.go;
            // An Object that is neither a GameObject nor a Component is copied here with
            // MemberwiseClone, so lists, arrays and other reference fields stay shared with the
            // original. Unity's Instantiate copies the serialized data instead.
            if (src == null) { var o = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(orig, null); o.destroyed = false; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = CopyTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, a.GetType(), map);
            root.name = src.name + "(Clone)";
            root.asset = false;
            if (parent != null)
            {
                root.tr.parentT = parent;
                parent.children.Add(root.tr);
                if (worldStays) root.tr.position = src.tr.position;
            }
            else root.tr.m_LocalPosition = src.tr.position;
            Transition(root, false);
            return (Object)map[orig];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, (Transform)Activator.CreateInstance(src.tr.GetType(), true)) { tag = src.tag, layer = src.layer, self = src.self };
            map[src] = g;
            foreach (var c in src.comps)
            {
                if (c.destroyed) continue;
                var n = c is Transform ? g.tr : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in src.tr.children)
            {
                var cg = CopyTree(ch.go, map, pairs);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static bool Own(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Own(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    if (!Own(t) && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                // A null field of a serializable class stays null in the copy here; Unity's
                // serializer does not keep null for such fields and gives the copy a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var t = v.GetType();
            if (t.IsValueType || typeof(Delegate).IsAssignableFrom(t) || !Serializable(t)) return v;
            var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, t, map);
            return n;
        }

        // ---- coroutines ----

        internal static void StepRoutine(Coroutine co)
        {
            if (co.waiting != null)
            {
                if (co.waiting()) return;
                co.waiting = null;
            }
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
                if (!moved) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: { float until = Time.time + w.seconds; co.waiting = () => Time.time < until || Time.frameCount == frame; break; }
                    case Coroutine other: co.waiting = () => !other.done; break;
                    case AsyncOperation op: co.waiting = () => !op.isDone; break;
                    // WaitForEndOfFrame and any other unrecognised yield value land here. They
                    // resume on the next Step, whereas Unity resumes WaitForEndOfFrame at the end
                    // of the same frame.
                    default: co.waiting = () => Time.frameCount == frame; break;
                }
                return;
            }
            co.done = true;
            co.owner.routines.Remove(co);
        }

        // ---- the frame ----

        internal static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = 1f / 60;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time._unscaled += Time.unscaledDeltaTime;
            Time._time += Time.deltaTime;
            Input.BeginFrame();
            Networking.UnityWebRequest.Poll();
            var all = behaviours.ToArray();
            foreach (var b in all)
                if (Live(b) && b.onEnabled && !b.started) { b.started = true; if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e); }
            // This loop never sends FixedUpdate, which Unity calls on its fixed timestep even
            // though Time.fixedDeltaTime exists here.
            foreach (var b in all) if (Live(b) && b.onEnabled && b.started) Send(b, "Update");
            foreach (var b in all)
                if (Live(b)) foreach (var co in b.routines.ToArray()) if (!co.done) StepRoutine(co);
            foreach (var b in all)
                foreach (var inv in b.invokes.ToArray())
                {
                    if (b.destroyed || b.go == null || !b.go.InScene || Time.time < inv.at) continue;
                    if (inv.repeat < 0) b.invokes.Remove(inv); else inv.at += Math.Max(inv.repeat, 0.0001f);
                    Call(b, inv.method);
                }
            try { Frames.RaiseStep(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var b in all) if (Live(b) && b.onEnabled && b.started) Send(b, "LateUpdate");
            GUI.BeginPass();
            foreach (var b in all) if (Live(b) && b.onEnabled) Send(b, "OnGUI");
            GUI.EndPass();
            foreach (var d in doomed.ToArray())
                if (Time.time >= d.at) { doomed.Remove(d); DestroyNow(d.obj); }
        }
    }

    public static class Frames
    {
        public static event Action OnStep;
        internal static void RaiseStep() => OnStep?.Invoke();

        public static void Step() => Engine.Step();

        /// <summary>The player quitting: OnApplicationQuit to the scene, then Application.quitting.</summary>
        public static void Quit() => Application.Quit();

        public static void Reset()
        {
            Engine.Reset();
            Time._time = Time._unscaled = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            Resources.registry.Clear();
            GUI.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.targetFrameRate = -1;
            EventSystem.Reset();
            Networking.UnityWebRequest.Reset();
            pressHit = pressed = pressClick = null; dragging = false;
            // The DOTween and StrangeIoC stand-ins live in this assembly: drop their tweens and first context too.
            DG.Tweening.DOTween.KillAll();
            strange.extensions.context.impl.Context.firstContext = null;
        }

        /// <summary>Moves the hierarchy out of the scene: no messages reach it and Find* skip it.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            bool was = go.InScene && go.activeInHierarchy;
            go.tr.SetParent(null, true);
            go.asset = true;
            Engine.Transition(go, was);
            return go;
        }

        public static void RegisterResource(string path, Object asset) => Resources.registry[path] = asset;

        public static IReadOnlyList<string> GuiLabels => GUI.lastLabels;

        public static void ClickGui(string label) => GUI.pendingClick = label;

        static GameObject pressHit, pressed, pressClick;
        static bool dragging;
        static Vector2 last, pressPos;

        public static void Pointer(PointerPhase phase, Vector2 screen)
        {
            try { SendPointer(phase, screen); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Only pointer down, up, click, begin drag, drag and end drag are sent in this stub. The
        /// enter, exit, initialize-potential-drag, drop, scroll, select and deselect events that
        /// Unity's input module sends never arrive.
        /// </summary>
        static void SendPointer(PointerPhase phase, Vector2 screen)
        {
            Input.SetPointer(phase, screen);
            var hit = HitTest(screen);
            var data = new PointerEventData(EventSystem.current)
            {
                position = screen, delta = phase == PointerPhase.Down ? Vector2.zero : screen - last,
                pointerCurrentRaycast = new RaycastResult { gameObject = hit }
            };
            last = screen;
            if (phase == PointerPhase.Down)
            {
                dragging = false;
                pressHit = hit;
                pressPos = screen;
                pressed = Handler<IPointerDownHandler>(hit, out var h);
                pressClick = Handler<IPointerClickHandler>(hit, out _);
                data.pointerPress = pressed ?? pressClick;
                h?.OnPointerDown(data);
                return;
            }
            data.pointerPress = pressed ?? pressClick;
            data.pressPosition = pressPos;
            if (phase == PointerPhase.Drag)
            {
                if (Handler<IDragHandler>(pressHit, out var dh) == null) return;
                data.pointerDrag = Handler<IDragHandler>(pressHit, out _);
                data.dragging = true;
                // Dragging begins on the first Drag phase, however small the move; Unity waits
                // until the pointer passes the event system's drag threshold.
                if (!dragging) { dragging = true; Handler<IBeginDragHandler>(pressHit, out var bh); bh?.OnBeginDrag(data); }
                dh.OnDrag(data);
                return;
            }
            Handler<IPointerUpHandler>(pressed ?? pressClick ?? pressHit, out var uh);
            uh?.OnPointerUp(data);
            if (pressClick != null && Handler<IPointerClickHandler>(hit, out var ch) == pressClick) ch.OnPointerClick(data);
            if (dragging) { Handler<IEndDragHandler>(pressHit, out var eh); eh?.OnEndDrag(data); }
            pressHit = pressed = pressClick = null;
            dragging = false;
        }

        static GameObject Handler<T>(GameObject g, out T handler) where T : class
        {
            handler = null;
            for (var t = g?.tr; t != null; t = t.parentT)
                foreach (var c in t.go.comps)
                    if (c is T h && !(c is Behaviour b && !b.enabled)) { handler = h; return t.go; }
            return null;
        }

        internal static GameObject HitTest(Vector2 screen)
        {
            var ui = screen - new Vector2(Screen.width / 2f, Screen.height / 2f);
            GameObject best = null;
            void Walk(GameObject g)
            {
                if (!g.self) return;
                var cg = g.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled && !cg.blocksRaycasts) return;
                if (g.tr is RectTransform r && Targetable(g) && r.WorldRect.Contains(ui)) best = g;
                foreach (var c in g.tr.children.ToArray()) Walk(c.go);
            }
            foreach (var g in Engine.SceneObjects().Where(o => o.tr.parentT == null).ToList()) Walk(g);
            return best;
        }

        /// <summary>
        /// Any enabled component implementing a handler interface makes an object a hit target
        /// here, even with no Graphic. Unity's GraphicRaycaster hits only Graphics with
        /// raycastTarget set, and also respects masks.
        /// </summary>
        static bool Targetable(GameObject g) => g.comps.Any(c => c is Graphic gr ? gr.raycastTarget && gr.enabled : c is IEventSystemHandler && !(c is Behaviour b && !b.enabled));

        public static string Describe()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var root in GameObject.FindGameObjectsWithTag("CanvasUI")) DescribeChildren(root, 0, sb);
            // Canvases of their own at the scene root (an overlay made from a prefab) are drawn too.
            foreach (var root in Engine.SceneObjects().Where(g => g.tr.parentT == null && g.activeSelf && g.tag != "CanvasUI" && g.GetComponent<Canvas>() != null))
                sb.Append(DescribeTree(root, 0));
            if (GUI.lastLabels.Count > 0) sb.Append("GUI: ").AppendLine(string.Join(" | ", GUI.lastLabels.Select(l => "[" + l + "]")));
            return sb.ToString();
        }

        /// <summary>Active children, indented by depth; runs of identical subtrees print once with a count.</summary>
        static void DescribeChildren(GameObject g, int depth, System.Text.StringBuilder sb)
        {
            var parts = g.tr.children.Where(c => c.go.self).Select(c => DescribeTree(c.go, depth)).Where(p => p.Length > 0).ToList();
            for (int i = 0; i < parts.Count; i++)
            {
                int n = 1;
                while (i + n < parts.Count && parts[i + n] == parts[i]) n++;
                if (n == 1) sb.Append(parts[i]);
                else { var nl = parts[i].IndexOf('\n'); sb.Append(parts[i], 0, nl).Append(" x").Append(n).Append(parts[i], nl, parts[i].Length - nl); }
                i += n - 1;
            }
        }

        static string DescribeTree(GameObject g, int depth)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(' ', depth * 2).Append(g.name);
            foreach (var c in g.comps)
            {
                switch (c)
                {
                    case Text x when !string.IsNullOrEmpty(x.text): sb.Append(" \"").Append(x.text.Replace("\n", "\\n")).Append('"'); break;
                    case Button b: sb.Append(b.IsInteractable() ? " [button]" : " [button, off]"); break;
                    case Toggle tg: sb.Append(tg.isOn ? " [toggle on]" : " [toggle off]"); break;
                    case InputField f: sb.Append(" [input \"").Append(f.text).Append("\"]"); break;
                    case RawImage r when r.texture != null: sb.Append(" <").Append(r.texture.name).Append('>'); break;
                    case Image im:
                        if (im.sprite != null) sb.Append(" <").Append(im.sprite.name).Append('>');
                        if (im.fillAmount < 1) sb.Append(" [fill ").Append(im.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
                        break;
                }
            }
            var shown = sb.Length > depth * 2 + g.name.Length;
            sb.Append('\n');
            var length = sb.Length;
            DescribeChildren(g, depth + 1, sb);
            // Bare placeholders (no text, control or art, nothing shown below) are left out below the panels.
            return shown || sb.Length > length || depth < 2 ? sb.ToString() : "";
        }
    }
}
