// Stand-in for UnityEngine (Unity engine): Object, GameObject, Component, Behaviour, MonoBehaviour
// and the attributes, with Unity's "destroyed == null", messages by name and scene membership.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string m_Name;
        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
        /// <summary>
        /// The identity hash code is not guaranteed to be unique, unlike Unity's instance IDs,
        /// which differ for each live object.
        /// </summary>
        public int GetInstanceID() => GetHashCode();

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object alive across scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var c = (T)Engine.Clone(original, null, true);
            var t = c is GameObject g ? g.transform : (c as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return c;
        }
        public static Object Instantiate(Object original) => Engine.Clone(original, null, true);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool self = true, asset;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws when a tag not defined in
        /// the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(t);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tr = t; comps.Insert(0, c); } else comps.Add(c);
            if (c is MonoBehaviour m) Engine.behaviours.Add(m);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (tr.parent == null || tr.parent.go.activeInHierarchy);
        internal bool InScene => !destroyed && !tr.Root.go.asset;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == self) return;
            bool before = activeInHierarchy;
            self = value;
            Engine.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(Transform) || tr is RectTransform) return tr;
                var r = new RectTransform();
                tr.MoveTo(r);
                tr.destroyed = true;
                comps[0] = r; tr = r; r.go = this;
                return r;
            }
            // RequireComponent and DisallowMultipleComponent are ignored here, unlike Unity, which
            // adds the required components first and refuses a second copy of a component that
            // disallows multiples.
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (InScene && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Comps(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Comps(typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = tr; t != null; t = t.parent)
                if (t.go.activeInHierarchy && t.go.GetComponent(type) is Component c) return c;
            return null;
        }

        internal IEnumerable<Component> Comps(Type type, bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (var ch in tr.children.ToArray())
                foreach (var c in ch.go.Comps(type, inactive)) yield return c;
        }

        public static GameObject Find(string name)
        {
            foreach (var g in Engine.SceneObjects())
                if (g.activeInHierarchy && (name.Contains('/') ? Engine.PathOf(g) == name.TrimStart('/') || !name.StartsWith("/") && Engine.PathOf(g).EndsWith("/" + name) : g.name == name)) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!(this is MonoBehaviour m)) return;
                if (!value && m.onEnabled) { m.onEnabled = false; Engine.Send(m, "OnDisable"); }
                else if (value && m.awoken && go != null && go.InScene && go.activeInHierarchy) Engine.Wake(m);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();
        [NonSerialized] internal List<Engine.Invocation> invokes = new List<Engine.Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + go?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, origin = routine };
            co.stack.Push(routine);
            routines.Add(co);
            Engine.StepRoutine(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; routines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) => StopCoroutine(routines.FirstOrDefault(c => c.origin == routine));
        public void StopAllCoroutines() { foreach (var c in routines) c.done = true; routines.Clear(); }

        public void Invoke(string methodName, float time) => invokes.Add(new Engine.Invocation { method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Engine.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs and Awake and OnEnable are not sent, unlike Unity, which calls
        /// them on a newly created ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}

namespace UnityEngine.UIElements
{
    internal static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    /// <summary>
    /// Always gives a scene named "Main", unlike Unity, which returns the loaded active scene and
    /// its name.
    /// </summary>
    public static class SceneManager { public static Scene GetActiveScene() => new Scene { name = "Main" }; }
}
