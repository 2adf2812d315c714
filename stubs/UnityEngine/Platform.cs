// Stand-in for the Unity engine's platform services (not available here): PlayerPrefs kept in a JSON
// file, Application, Debug, JsonUtility, WWW over a local folder standing in for the web, asset
// bundles read from zip files, and a recording stand-in for the phone's Java side.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Platforms the game can run on.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    /// <summary>
    /// Saved settings, kept in "PlayerPrefs.json" in the persistent data folder and written on
    /// every change. A key read as another type than it was written gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFolder;

        /// <summary>
        /// The values of the current persistent data folder, loaded again when the folder changes.
        /// </summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null || loadedFolder != EngineHost.PersistentDataPath)
                {
                    loadedFolder = EngineHost.PersistentDataPath;
                    string path = Path.Combine(loadedFolder, "PlayerPrefs.json");
                    prefs = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                }
                return prefs;
            }
        }

        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        /// <summary>
        /// Writes all values to the file.
        /// </summary>
        static void Save()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            File.WriteAllText(path, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    /// <summary>
    /// Facts about the running game, taken from the host.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// The host's persistent data folder, created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.PersistentDataPath);
                return EngineHost.PersistentDataPath;
            }
        }

        public static RuntimePlatform platform => EngineHost.Platform;

        public static bool isMobilePlatform =>
            platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;

        public static string identifier => "com.studio.dressup";
        public static string version => "1.0";
        public static string productName => "Dress Up";

        /// <summary>
        /// Opens a link; here it is printed.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print("url", url);
    }

    /// <summary>
    /// The engine's console, printed through the host.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print("log", Convert.ToString(message));
        public static void LogWarning(object message) => EngineHost.Print("warning", Convert.ToString(message));
        public static void LogError(object message) => EngineHost.Print("error", Convert.ToString(message));
    }

    /// <summary>
    /// Reads JSON into the public fields of an object, as the engine's serializer does.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        /// <summary>
        /// Maps public instance fields only; properties are ignored.
        /// </summary>
        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
        }
    }

    /// <summary>
    /// A web request, answered at once from the host's web folder: the URL scheme://host/path reads
    /// the file WebFolder/host/path.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        AssetBundle bundle;

        public string url { get; }
        public string error { get; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public bool isDone => true;
        public override bool keepWaiting => !isDone;

        public WWW(string url)
        {
            this.url = url;
            bytes = new byte[0];
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            string[] hostAndPath = url.Substring(scheme + 3).Split('/', 2);
            string host = string.IsNullOrEmpty(EngineHost.WebFolder) ? null : Path.Combine(EngineHost.WebFolder, hostAndPath[0]);
            string file = host == null || hostAndPath.Length < 2 ? null : Path.Combine(host, hostAndPath[1]);
            if (host == null || !Directory.Exists(host))
            {
                error = "Cannot resolve destination host";
            }
            else if (file == null || !File.Exists(file))
            {
                error = "404 Not Found";
            }
            else
            {
                bytes = File.ReadAllBytes(file);
            }
            EngineHost.Print("web", url + " -> " + (error ?? "ok"));
        }

        /// <summary>
        /// The downloaded asset bundle, or null if the request failed.
        /// </summary>
        public AssetBundle assetBundle => error != null ? null : bundle ??= new AssetBundle(bytes);

        /// <summary>
        /// Fetches an asset bundle; there is no cache here, so the version is not used.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
    }

    /// <summary>
    /// A bundle of sprites: a zip of PNG files named "&lt;asset name&gt;.png".
    /// </summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();

        internal AssetBundle(byte[] data)
        {
            using ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
            foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.EndsWith(".png")))
            {
                using Stream stream = entry.Open();
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                images[Path.GetFileNameWithoutExtension(entry.Name)] = copy.ToArray();
            }
        }

        public bool Contains(string name) => images.ContainsKey(name);

        /// <summary>
        /// Loads the named asset as a Sprite over the whole decoded image; null if it is missing.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(Sprite) || !images.TryGetValue(name, out byte[] png))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2) { name = name };
            texture.LoadImage(png);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite as T;
        }
    }

    /// <summary>
    /// A stand-in for an object on the phone's Java side: every method call is printed, and
    /// returned objects are new recording objects. As in Unity, there is no Java side off Android.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly string className;

        /// <summary>
        /// What the phone answers, by method or field name, as the host set it (e.g.
        /// "getCurrentModeType" 4 on a TV); anything else gets the default answer.
        /// </summary>
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new Exception("JNI: no Java side off Android for " + className);
            }
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => Invoke<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Invoke<T>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => Invoke<object>(methodName, args);

        /// <summary>
        /// Reads a static field: a string field gives its own name, an object field a new
        /// recording object, anything else the default.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)fieldName;
            }
            return Result<T>(fieldName);
        }

        T Invoke<T>(string methodName, object[] args)
        {
            EngineHost.Print("java", className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return Result<T>(methodName);
        }

        T Result<T>(string member) =>
            Answers.TryGetValue(member, out object answer) ? (T)answer
            : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member) : default;

        public override string ToString() => className;
    }

    /// <summary>
    /// A Java class, used for its static members.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
