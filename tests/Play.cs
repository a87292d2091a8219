using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the start program's scenes for the tests: a fresh game in its own folder, frames, clicks,
/// and the exceptions the engine logged on the way.
/// </summary>
static class Play
{
    public static readonly List<string> Errors = new List<string>();

    static Play()
    {
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(text + "\n" + stack);
        };
    }

    public static string NewFolder()
    {
        return System.IO.Directory.CreateTempSubdirectory("idle-game-").FullName;
    }

    /// <summary>Opens the first scene on the folder and runs until level0 has settled.</summary>
    public static string Start(string folder = null)
    {
        folder = folder ?? NewFolder();
        Host.Quiet = true;
        Errors.Clear();
        Scenes.Open(folder);
        Scenes.RunUntilLevel0();
        Host.Run(2);
        return folder;
    }

    public static bool RunUntil(System.Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 30)
        {
            if (done()) return true;
            Host.Frame();
        }
        return done();
    }

    /// <summary>Takes the device offline and runs until the game has noticed.</summary>
    public static void GoOffline()
    {
        Host.Reachability = NetworkReachability.NotReachable;
        Xunit.Assert.True(RunUntil(() => !GARDETRAApplication.internetReachability, 10));
    }

    /// <summary>A click on a button as the engine delivers it, then a frame.</summary>
    public static void Click(Button button)
    {
        button.onClick.Invoke();
        Host.Frame();
    }

    /// <summary>The game's item made from the row with that index.</summary>
    public static SfItem Item(int index)
    {
        return SfItemFactory.Find(WelteDor.SfRsdData<WelteDor.RDItem>.GetAt(index));
    }

    /// <summary>Switches a tab toggle on, as a click on it does, and lets the panel open.</summary>
    public static void OpenTab(string tab)
    {
        Host.FindAll<UIToggle>().First(t => t.name == tab).isOn = true;
        Host.Run(0.5f);
    }

    /// <summary>The row of an item on the open tab.</summary>
    public static IvItem Row(int item)
    {
        return Host.FindAll<IvItem>().First(r => r.gameObject.activeInHierarchy && r.Item.Data.BaseItem.Index == item);
    }

    public static Button Unlock(int item) { return Row(item).lockBar.UnlockButton; }
    public static Button Action(int item) { return Row(item).ActionButton; }

    /// <summary>The message popup's button: 0 is Cancel, 1 is Ok.</summary>
    public static UIButton PopupButton(int child)
    {
        return Host.Find<MsgPopup>().Buttons.GetChild(child).GetComponent<UIButton>();
    }

    public static string Screen()
    {
        return Host.ScreenText();
    }
}
