// Stand-in for Unity's runtime services: PlayerPrefs, Input, Time, Application, Debug, Screen,
// Resources, WWW, attributes, and the Android side of the app (AndroidJavaClass).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Kept in $UNITY_PREFS_DIR/PlayerPrefs.json (default: beside the assembly), read on first use
    // (again if the folder setting changes) and written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        static string file;
        static Store store;

        internal static string Dir
        {
            get
            {
                string d = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                return string.IsNullOrEmpty(d) ? AppContext.BaseDirectory : d;
            }
        }

        static Store S
        {
            get
            {
                string f = Path.Combine(Dir, "PlayerPrefs.json");
                if (f != file)
                {
                    file = f;
                    store = File.Exists(f) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(f)) : new Store();
                }
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => S.Int.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => S.Float.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.String.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(S.Int, key, value);
        public static void SetFloat(string key, float value) => Set(S.Float, key, value);
        public static void SetString(string key, string value) => Set(S.String, key, value);

        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            if (dict.TryGetValue(key, out T old) && Equals(old, value))
                return;
            DeleteKey(key);
            dict[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (S.Int.Remove(key) | S.Float.Remove(key) | S.String.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            _ = S;
            store = new Store();
            Save();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(S);
            Directory.CreateDirectory(Dir);
            File.WriteAllText(file, json);
        }
    }

    public enum KeyCode
    {
        None, Escape, A, D, G
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Fed by Host.PressKey/Host.Touch; holds for one Step.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool down;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => down ? 1 : 0;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            // Every touch here reports Began, while in Unity the phase moves on to Moved,
            // Stationary or Ended in later frames.
            return new Touch { position = mousePosition, phase = TouchPhase.Began };
        }

        internal static void Clear()
        {
            keys.Clear();
            down = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Greek, Hungarian,
        Indonesian, Italian, Japanese, Korean, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Turkish, Unknown
    }

    public static class Application
    {
        // The phone's language; tests may set it.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        // The installed package, read-only on a phone: what is written there never reaches Resources.
        public static string dataPath => Path.Combine(PlayerPrefs.Dir, "base.apk");

        public static string persistentDataPath
        {
            get
            {
                string p = Path.Combine(PlayerPrefs.Dir, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Neither method here does more than report a line: Unity opens the link in the browser
        /// and Quit closes the app.
        /// </summary>
        public static void OpenURL(string url) => Host.Report("OpenURL " + url);
        public static void Quit() => Host.Report("Application.Quit");
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Report(message == null ? "Null" : message.ToString());
    }

    // A 720x1280 phone; tests may set other sizes.
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public static class Resources
    {
        // Resources/<path>.* beside the game's assembly, file name without case; a texture must decode.
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
                return null;
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta") || !string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                var o = (T)Activator.CreateInstance(typeof(T), true);
                o.name = Path.GetFileNameWithoutExtension(f);
                if (o is Texture2D tex && !tex.LoadImage(File.ReadAllBytes(f)))
                    continue;
                if (o is TextAsset ta)
                    ta.text = File.ReadAllText(f);
                return o;
            }
            return null;
        }
    }

    // file:// reads the file; http(s)://host/path?q reads $AD_SERVERS/host/path. Without it the
    // request fails like an offline phone. Done at once; `yield return www` resumes next frame.
    public sealed class WWW
    {
        public readonly string url;
        public readonly string text = "";
        public readonly byte[] bytes = new byte[0];
        public readonly string error;
        public bool isDone => true;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                string file = null;
                if (url.StartsWith("file://"))
                    file = url.Substring(7);
                else if (Uri.TryCreate(url, UriKind.Absolute, out Uri u) && (u.Scheme == "http" || u.Scheme == "https"))
                {
                    string servers = Environment.GetEnvironmentVariable("AD_SERVERS");
                    if (!string.IsNullOrEmpty(servers))
                        file = Path.Combine(servers, u.Host, Uri.UnescapeDataString(u.AbsolutePath).TrimStart('/'));
                }
                if (file != null && File.Exists(file))
                {
                    bytes = File.ReadAllBytes(file);
                    text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
                }
                else
                    error = url.StartsWith("file://") ? "Couldn't open file " + file : "Cannot resolve destination host";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // The Android side of the app: prints each message; a video ad (8) is watched at once and pays
    // through SystemNotify.addGold; purchases are never reported. Host.Load reports a ready video.
    public class AndroidJavaClass
    {
        /// <summary>
        /// The class name is ignored in this stub, while Unity looks the Java class up here and
        /// throws when it does not exist.
        /// </summary>
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Host.Report("Android: " + methodName + " " + string.Join(" ", args));
            if (methodName == "saveParam" && args.Length == 1 && args[0] is int msg && msg == 8)
                Notify("addGold", "1");
        }

        internal static void Notify(string method, string param)
        {
            GameObject go = GameObject.Find("SystemNotify");
            if (go != null)
                go.SendMessage(method, param);
        }
    }
}
