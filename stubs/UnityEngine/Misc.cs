// Stand-in for UnityEngine (Unity engine): Debug, Application, Screen, SystemInfo, PlayerPrefs,
// Resources and assets, audio, Animation, ParticleSystem, Camera, Input, IMGUI (GUI) and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(string level, object msg) => Console.WriteLine("[" + level + "] " + msg);
        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context argument is ignored, and the output goes only to the console.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void Assert(bool condition, object message = null) { if (!condition) Write("Assert", message); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// These values are fixed and do not depend on the machine that runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static string version => "1.0";
        public static string identifier => "game.standin";
        public static string productName => "Game";
        public static string unityVersion => "stand-in";
        public static int targetFrameRate = -1;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => System.AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                // Unless UNITY_PERSISTENT_DATA_PATH is set, this falls back to the local
                // application data folder, and the folder is created on every read.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static event Action quitting;

        /// <summary>Sends OnApplicationQuit to the scene, then raises quitting (the host ends on it).</summary>
        public static void Quit()
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (!b.destroyed && b.go != null && b.go.InScene) Engine.Send(b, "OnApplicationQuit");
            quitting?.Invoke();
        }
        /// <summary>
        /// Only logs the URL, and nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that does not reflect the real display.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 440;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A lowercase hex SHA-1 of the machine name, so machines that share a name also share this
        /// identifier.
        /// </summary>
        public static string deviceUniqueIdentifier => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
        public static string deviceModel => "StandIn PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return data;
            }
        }
        internal static void Reset() => data = null;
        static void Put(string key, string value) { Data[key] = value; Save(); }
        static string Get(string key, char type) => Data.TryGetValue(key, out var v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;

        public static void Save() => File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Data,
            new System.Text.Json.JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        public static void SetString(string key, string value) => Put(key, "s:" + value);
        public static void SetInt(string key, int value) => Put(key, "i:" + value);
        public static void SetFloat(string key, float value) => Put(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width = 64, height = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect => new Rect(0, 0, texture?.width ?? 64, texture?.height ?? 64);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public static class Resources
    {
        internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (registry.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                // The first file in name order whose name is the path's last part plus any
                // extension is read, both as text and as bytes.
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
                if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
            }
            var name = Path.GetFileName(path);
            // Sprites, textures and clips always come back as placeholders (64 by 64, or a clip of
            // length 0), even when no asset exists at that path, where Unity returns null.
            if (type == typeof(Sprite)) return new Sprite { name = name, texture = new Texture2D(64, 64) { name = name } };
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(64, 64) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            return null;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool mute, loop, playOnAwake;
        bool playing;
        float started;
        /// <summary>
        /// No sound is made, and a play counts as running until clip.length seconds of Time.time
        /// have passed, or indefinitely when looping or when the length is zero.
        /// </summary>
        public bool isPlaying => playing && (loop || clip == null || clip.length <= 0 || Time.time - started < clip.length);
        public float time => playing ? Time.time - started : 0;

        public void Play()
        {
            playing = clip != null;
            started = Time.time;
            Debug.Log($"[Audio] play {clip?.name ?? "(no clip)"} on {gameObject.name}{(loop ? " loop" : "")}{(mute ? " muted" : "")} volume {volume}");
        }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = clip != null;
        public void PlayOneShot(AudioClip c, float volumeScale = 1) => Debug.Log($"[Audio] play one shot {c?.name ?? "(no clip)"} on {gameObject.name}{(mute ? " muted" : "")} volume {volume * volumeScale}");
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) => Debug.Log($"[Audio] play at point {c?.name ?? "(no clip)"} volume {volume}");
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// No clip runs, and isPlaying stays true until Stop is called, whereas in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() => isPlaying = false;
        public void Rewind() { }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5, fieldOfView = 60;
        public bool orthographic;
        public Color backgroundColor;
        public static Camera main => Engine.FindObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Only shifts the point by half the screen size and ignores the camera's position, size
        /// and projection, which Unity projects through.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        static bool held, pendingDown, pendingUp, down, up;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        /// <summary>
        /// Touch and keyboard never report any input here, so only mouse button 0, fed by
        /// SetPointer, does.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool anyKey => held;

        internal static void SetPointer(PointerPhase phase, Vector2 screen)
        {
            mousePosition = screen;
            if (phase == PointerPhase.Down) { pendingDown = true; held = true; }
            if (phase == PointerPhase.Up) { pendingUp = true; held = false; }
        }
        internal static void BeginFrame() { down = pendingDown; up = pendingUp; pendingDown = pendingUp = false; }
        internal static void Reset() { held = pendingDown = pendingUp = down = up = false; mousePosition = Vector3.zero; }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    /// <summary>IMGUI pass: records the labels drawn, and answers true to a button clicked through Frames.ClickGui.</summary>
    public static class GUI
    {
        internal static List<string> lastLabels = new List<string>(), labels = new List<string>();
        internal static string pendingClick;
        static bool inPass;

        internal static void BeginPass() { labels = new List<string>(); inPass = true; }
        internal static void EndPass() { lastLabels = labels; inPass = false; pendingClick = null; }
        internal static void Reset() { lastLabels = new List<string>(); labels = new List<string>(); pendingClick = null; }

        /// <summary>
        /// Matching is by label, so when two buttons share the same text, only the first one drawn
        /// in the pass receives the click.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            labels.Add(text);
            if (!inPass || pendingClick != text) return false;
            pendingClick = null;
            return true;
        }
        public static void Label(Rect position, string text) => labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Every constructor and every call here throws, and no Java code is reached.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) => throw new Exception("AndroidJavaObject: Java is only available on Android (" + className + ")");
        public T Call<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: not on Android");
        public void Call(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: not on Android");
        public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: not on Android");
        public void CallStatic(string methodName, params object[] args) => throw new Exception("AndroidJavaObject: not on Android");
        public T GetStatic<T>(string fieldName) => throw new Exception("AndroidJavaObject: not on Android");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }
}
