using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's scenes, built in code from the real classes with the inspector fields and links
/// their code reads, as the editor's scene files would hold them.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Resets the engine on the given persistent data folder, registers the scenes and opens the
    /// first one ("boot").
    /// </summary>
    public static void Open(string persistentDataPath)
    {
        Host.Reset(persistentDataPath);
        GARDETRAApplicationStarter.IsStarted = false;
        GARDETRAApplication.IsInitialize = false;
        Host.RegisterScene("boot", Boot);
        Host.RegisterScene("loading", Loading);
        Host.RegisterScene("level0", Level0);
        SceneManager.LoadScene("boot");
    }

    /// <summary>
    /// Runs frames until "level0" is the active scene. The boot scene loads the tables on a worker
    /// thread, which takes real time, so the frames here wait for it as the engine's would.
    /// </summary>
    public static bool RunUntilLevel0(int realSeconds = 60)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (SceneManager.GetActiveScene().name != "level0" && watch.Elapsed.TotalSeconds < realSeconds)
        {
            Host.Frame();
            System.Threading.Thread.Sleep(1);
        }
        return SceneManager.GetActiveScene().name == "level0";
    }

    static TextAsset DataFile()
    {
        return Resources.Load<TextAsset>("Data/data");
    }

    static void Boot()
    {
        var starter = Ui.Go("ApplicationStarter").AddComponent<GARDETRAApplicationStarter>();
        starter.rsdData = DataFile();
        starter.targetScene = "loading";
    }

    static void Loading()
    {
        var canvas = Ui.Go("Canvas");
        var screen = canvas.AddComponent<LoadingScreen>();
        screen.introText = Ui.Text("IntroText", canvas.transform);
    }
}
