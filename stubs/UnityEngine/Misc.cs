// A plain stand-in for the Unity engine (not the engine): PlayerPrefs, Input, Screen, Camera, textures,
// audio, animation, particles, IMGUI, Android bridge, attributes and small enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Data => data ??= Read();
        static Dictionary<string, string> Read()
        {
            try { return System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>(); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); return new Dictionary<string, string>(); }
        }
        internal static void Reload() => data = null;

        static string Get(string key, char type) => Data.TryGetValue(key, out var v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static void SetInt(string key, int value) => Data[key] = "i:" + value;
        public static void SetFloat(string key, float value) => Data[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Data[key] = "s:" + value;
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        /// <summary>
        /// Only an explicit Save writes the file in this stub; Unity also writes the preferences to
        /// disk on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));
        }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool lastMouse, down, up;
        internal static void BeginFrame() { down = Host.MouseButton && !lastMouse; up = !Host.MouseButton && lastMouse; lastMouse = Host.MouseButton; }
        internal static void Clear() { lastMouse = down = up = false; }
        public static int touchCount => Host.Touches?.Length ?? 0;
        public static Touch GetTouch(int index) => Host.Touches[index];
        public static Vector3 mousePosition => Host.MousePosition;
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here, while
        /// Unity reports them.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Host.MouseButton;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static Vector3 acceleration => Host.Acceleration;
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// The new size applies at once in this stub; in Unity the resolution switch happens only
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
        internal static void Reset() => SetResolution(720, 1280, true);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }
        public static Camera main => Host.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
        float W => targetTexture?.width ?? Screen.width;
        float H => targetTexture?.height ?? Screen.height;
        float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / W * 2 - 1, ny = p.y / H * 2 - 1, a = W / H;
            var local = orthographic ? new Vector3(nx * orthographicSize * a, ny * orthographicSize, p.z) : new Vector3(nx * Tan * a * p.z, ny * Tan * p.z, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float a = W / H;
            float nx = orthographic ? l.x / (orthographicSize * a) : l.z == 0 ? 0 : l.x / (l.z * Tan * a);
            float ny = orthographic ? l.y / orthographicSize : l.z == 0 ? 0 : l.y / (l.z * Tan);
            return new Vector3((nx + 1) / 2 * W, (ny + 1) / 2 * H, l.z);
        }

        // Nothing is drawn: the target stays blank.
        public void Render() { }
    }

    public class Texture : Object
    {
        // A texture stays loaded until it is destroyed, as in the engine; Resources.FindObjectsOfTypeAll lists it.
        internal static readonly List<Texture> loaded = new List<Texture>();
        protected Texture() { loaded.Add(this); }
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat format;
        Color32[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color32[width * height];
        }

        // The screen is blank (opaque black): reading it fills the block with black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            bool rgb = format == TextureFormat.RGB24;
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var p = pixels[y * width + x];
                    raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b);
                    if (!rgb) raw.WriteByte(p.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = (byte)(rgb ? 2 : 6);
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BE(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; BE(c, 0, ~crc); s.Write(c);
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object
    {
        internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
    }
    public class RuntimeAnimatorController : Object { }

    public class AudioSource : Behaviour
    {
        internal readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        /// <summary>
        /// volumeScale is ignored, and a disabled source records nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (enabled) played.Add(clip); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public bool IsName(string name) => this.name != null && (this.name == name || "Base Layer." + this.name == name);
    }

    // Records triggers, bools and the state played. A trigger enters the state of the same name on the
    // next frame; a state lasts StateLength seconds of game time, then the animator is back to its entry state.
    public class Animator : Behaviour
    {
        const float StateLength = 1f;
        internal readonly List<string> triggers = new List<string>();
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "Entry", pending;
        int pendingFrame;
        float stateStart;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) { triggers.Add(name); pending = name; pendingFrame = Time.frameCount; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; pending = null; stateStart = Time.time - normalizedTime * StateLength; }
        /// <summary>
        /// The state name is left unchanged, so only the timer restarts; Unity would switch to the
        /// state whose hash is given.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { pending = null; stateStart = Time.time - normalizedTime * StateLength; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (pending != null && Time.frameCount > pendingFrame) { state = pending; pending = null; stateStart = Time.time; }
            if (state != "Entry" && Time.time - stateStart >= StateLength) state = "Entry";
            return new AnimatorStateInfo { name = state, length = StateLength };
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    public class GUIStyleState { public Color textColor { get; set; } }
    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
        public int fontSize { get; set; }
    }
    public class GUISkin : Object { public GUIStyle box { get; set; } = new GUIStyle(); }
    public sealed class GUILayoutOption { }

    // Immediate-mode GUI draws nothing here; controls answer "not pressed / unchanged".
    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) => selected;
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(string style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Box(string text, params GUILayoutOption[] options) { }
    }

    // The Android bridge: there is no Java VM here, so every call answers its type's default.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public FieldType GetStatic<FieldType>(string fieldName) => default;
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() =>
            Engine.objects.Where(g => !g.destroyed && !g.dontDestroy && g.transform.parentField == null).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestSceneAsync(sceneName);
    }
}
