// Stand-in for Unity's runtime services (Time, Input, Camera, Resources, RemoteSettings,
// Application, SystemInfo, Screen, Debug, RectTransformUtility, TextAsset), the audio, animation and
// effect components as plain holders of their state, the editor attributes, and an Android device
// stand-in that prints share intents. Settings come from environment variables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            realtimeSinceStartup += seconds;
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>The fingers on the screen; the host sets them.</summary>
        public static Touch[] touches = new Touch[0];
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.s_Components.OfType<Camera>().FirstOrDefault(c => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy); }
        }

        /// <summary>An orthographic view centred on the camera, 20 units high.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / 20f;
            Vector3 offset = position - transform.position;
            return new Vector3(Screen.width / 2f + offset.x * pixelsPerUnit, Screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen pixels taken as canvas units, measured from the rectangle's screen position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)rect.position;
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>ScriptableObjects that the host has made, found by name.</summary>
        public static readonly List<Object> Assets = new List<Object>();

        public static T Load<T>(string path) where T : Object
        {
            T asset = Assets.OfType<T>().FirstOrDefault(a => a.name == path);
            if (asset != null || typeof(T) != typeof(TextAsset)) return asset;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
            return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    /// <summary>Values from a local key=value file named by CLIMB_REMOTE_SETTINGS, answered once after the first frame.</summary>
    public static class RemoteSettings
    {
        public static event Action<bool, bool, int> Completed;

        static Dictionary<string, string> s_Values = new Dictionary<string, string>();
        static bool s_Answered;

        internal static void AfterFrame()
        {
            if (s_Answered) return;
            s_Answered = true;
            string file = Environment.GetEnvironmentVariable("CLIMB_REMOTE_SETTINGS");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
                s_Values = File.ReadAllLines(file).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
            Completed?.Invoke(true, s_Values.Count > 0, 200);
        }

        static string Get(string key) { return s_Values.TryGetValue(key, out string v) ? v : null; }
        public static int GetInt(string key, int defaultValue) { return Get(key) is string v ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Get(key) is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static bool GetBool(string key, bool defaultValue) { return Get(key) is string v ? bool.Parse(v) : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
    }

    public enum RuntimePlatform { Android }
    public enum SystemLanguage { English }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("CLIMB_SAVE_DIR") is string s && s != "" ? s : "save";
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string productName { get { return "Climber"; } }
        public static string identifier { get { return "com.example.climber"; } }
        public static string version { get { return "1.0"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string installerName { get { return "com.android.vending"; } }
        public static bool genuineCheckAvailable { get { return true; } }
        public static bool genuine { get { return true; } }
        public static bool isEditor { get { return false; } }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("CLIMB_DEVICE_ID") is string s && s != "" ? s : "device-1"; }
        }

        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string operatingSystem { get { return "Android OS 10"; } }
    }

    public static class Screen
    {
        public static float dpi { get { return 160; } }
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class AudioClip : Object { }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetFloat(string name, float value) { }
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        public void SetPosition(int index, Vector3 position) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class TrailRenderer : Component
    {
        public bool enabled;
    }

    public class Sprite : Object { }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    /// <summary>A device stand-in for Android's Java classes: keeps an intent's parts and prints them on startActivity.</summary>
    public class AndroidJavaObject
    {
        string m_Action, m_Type;
        AndroidJavaObject m_Intent;
        readonly List<string> m_Extras = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string method, params object[] args)
        {
            if (method == "setAction") m_Action = (string)args[0];
            if (method == "setType") m_Type = (string)args[0];
            if (method == "putExtra") m_Extras.Add(args[0] + "=" + args[1]);
            return (T)(object)this;
        }

        public void Call(string method, params object[] args)
        {
            if (method != "startActivity") return;
            AndroidJavaObject chooser = (AndroidJavaObject)args[0];
            AndroidJavaObject intent = chooser.m_Intent ?? chooser;
            Console.WriteLine("startActivity: " + chooser.m_Action + " " + intent.m_Action + " " + intent.m_Type);
            foreach (string extra in intent.m_Extras) Console.WriteLine("  extra " + extra.Replace("\n", "\\n"));
        }

        public T GetStatic<T>(string field)
        {
            if (field == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            string name = field.StartsWith("ACTION_") ? "android.intent.action." + field.Substring(7) : "android.intent.extra." + field.Substring(6);
            return (T)(object)name;
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            return (T)(object)new AndroidJavaObject("android.content.Intent") { m_Action = "android.intent.action.CHOOSER", m_Intent = (AndroidJavaObject)args[0] };
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
