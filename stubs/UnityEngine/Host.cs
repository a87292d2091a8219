// A plain stand-in for the Unity engine (not the engine): the host's controls over the stand-in
// (frame loop, scenes, input, device state). Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage Language { get; set; } = SystemLanguage.English;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static Touch[] Touches { get; set; } = new Touch[0];
        public static Vector3 MousePosition { get; set; }
        public static bool MouseButton { get; set; }
        public static Vector3 Acceleration { get; set; }
        public static bool Quiet { get; set; }

        public static void Reset(string persistentDataPath)
        {
            Engine.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Language = SystemLanguage.English;
            Touches = new Touch[0]; MousePosition = Vector3.zero; MouseButton = false; Acceleration = Vector3.zero;
            Input.Clear();
            OpenedUrls.Clear();
            Screen.Reset();
            RenderTexture.active = null;
            Random.rng = new System.Random(1);
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void Frame(float deltaTime = 1f / 30) => Engine.Frame(deltaTime);

        public static void Run(float seconds, float deltaTime = 1f / 30)
        {
            for (float t = 0; t < seconds - deltaTime / 2; t += deltaTime) Frame(deltaTime);
        }

        public static void Pause(bool paused) => Engine.SendAll("OnApplicationPause", true, paused);

        public static void Quit()
        {
            Engine.SendAll("OnApplicationQuit", false);
            PlayerPrefs.Save();
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (var g in Engine.Hierarchy())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var t in g.components.OfType<Text>())
                    if (t.enabled && !t.destroyed && !string.IsNullOrEmpty(t.text))
                        sb.Append(Engine.PathOf(g.transform)).Append(": ").Append(t.text.Replace("\r", "").Replace('\n', ' ')).Append('\n');
            }
            return sb.ToString();
        }

        public static T Find<T>() where T : Component => FindAll<T>().FirstOrDefault();

        public static T[] FindAll<T>() where T : Component =>
            Engine.Hierarchy().SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
    }
}
