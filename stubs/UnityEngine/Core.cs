// A plain stand-in for the Unity engine (not the engine): Object, Debug, Application, TextAsset, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string n) => _name = n;
        public override string ToString() => (name ?? "") + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return ReferenceEquals(this, other) || (other is Object o && this == o);
        }
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal virtual Object CloneObject() { var c = (Object)MemberwiseClone(); return c; }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// Unity only honours this for root objects and warns otherwise. Here the root of whatever
        /// object is given gets marked.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is GameObject g ? g : (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// This is a fixed value here, whereas Unity reports true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(object message, LogType type)
        {
            string s = message?.ToString() ?? "Null";
            if (!Host.Quiet) Console.WriteLine(type == LogType.Log ? s : type + ": " + s);
            Application.RaiseLog(s, "", type);
        }
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static string dataPath { get; internal set; } = AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static SystemLanguage systemLanguage => Host.Language;
        public static NetworkReachability internetReachability => Host.Reachability;
        /// <summary>
        /// These are fixed values here. Unity reports the platform actually running, and takes the
        /// version and identifier from the player settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static string identifier => "com.example.game";
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string s, string trace, LogType t) => logMessageReceived?.Invoke(s, trace, t);
        /// <summary>
        /// This logs the URL and records it in Host.OpenedUrls instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Host.OpenedUrls.Add(url); }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        internal static TextAsset FromFile(string file)
        {
            var b = File.ReadAllBytes(file);
            return new TextAsset(System.Text.Encoding.UTF8.GetString(b)) { bytes = b, name = Path.GetFileNameWithoutExtension(file) };
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] TextExt = { ".json", ".txt", ".xml", ".bytes", ".csv" };
        static string Root => Path.Combine(Application.dataPath, "Resources");

        static IEnumerable<string> Files(string dir) =>
            Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")) : Enumerable.Empty<string>();

        static string FindDir(string rel)
        {
            string dir = Root;
            if (string.IsNullOrEmpty(rel)) return Directory.Exists(dir) ? dir : null;
            foreach (var part in rel.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return dir;
        }

        static string FindFile(string path)
        {
            path = path.Replace('\\', '/');
            int i = path.LastIndexOf('/');
            string dir = FindDir(i < 0 ? "" : path.Substring(0, i));
            string file = path.Substring(i + 1);
            if (dir == null) return null;
            var all = Files(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)).ToList();
            return all.FirstOrDefault(f => TextExt.Contains(Path.GetExtension(f).ToLowerInvariant())) ?? all.FirstOrDefault();
        }

        static Object Make(string file, Type t)
        {
            bool isText = TextExt.Contains(Path.GetExtension(file).ToLowerInvariant());
            if (isText && (t == typeof(Object) || t == typeof(TextAsset))) return TextAsset.FromFile(file);
            string n = Path.GetFileNameWithoutExtension(file);
            if (t == typeof(Object))
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".prefab": t = typeof(GameObject); break;
                    case ".controller": case ".overridecontroller": t = typeof(RuntimeAnimatorController); break;
                    case ".wav": case ".mp3": case ".ogg": t = typeof(AudioClip); break;
                    case ".mat": t = typeof(Material); break;
                    case ".png": case ".jpg": case ".psd": case ".tga": t = typeof(Sprite); break;
                }
            if (t == typeof(TextAsset)) return TextAsset.FromFile(file);
            var made = Engine.Placeholder(t, n);
            // A prefab file names its root's components, one type a line; an empty file is a bare object.
            if (made is GameObject g && Path.GetExtension(file).ToLowerInvariant() == ".prefab")
                foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0))
                    g.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(line)).First(x => x != null));
            return made;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            var f = FindFile(path);
            return f == null ? null : Make(f, type);
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = FindDir(path.Replace('\\', '/'));
            if (dir == null) return new T[0];
            return Files(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => Make(f, typeof(T)) as T).Where(o => o != null).ToArray();
        }
        /// <summary>
        /// The body is empty here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        // The loaded objects of the type: here the textures not destroyed, the only objects listed.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            Texture.loaded.RemoveAll(t => t.destroyed);
            return Texture.loaded.OfType<T>().ToArray();
        }
    }
}
