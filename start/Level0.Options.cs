using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// level0's options and store: MainFrame (re-texts its views), the option panel under it with its
/// toggles, language toggles and cloud/review buttons, the button that opens it, and the in-app
/// purchaser.
/// </summary>
public static partial class Scenes
{
    static partial void Options(Level0Scene s)
    {
        s.MainFrame.gameObject.AddComponent<MainFrame>();
        var gameCenter = Host.Find<GARDETRAGameCenter>();

        var option = Ui.Add<OptionView>("Option", s.MainFrame);
        var panel = option.transform;
        option.Sound = ToggleRow("Sound", panel);
        option.SoundEffect = ToggleRow("SoundEffect", panel);
        option.Notice = ToggleRow("Notice", panel);
        option.Gyro = ToggleRow("Gyro", panel);
        option.SaveCloud = Ui.Button("SaveCloud", panel).transform;
        option.SaveCloud.GetComponent<Button>().onClick.AddListener(gameCenter.SaveToCloud);
        option.RestoreCloud = Ui.Button("RestoreCloud", panel).transform;
        option.RestoreCloud.GetComponent<Button>().onClick.AddListener(gameCenter.LoadFromCloud);
        option.Logout = Ui.Button("Logout", panel).transform;
        option.Logout.GetComponent<Button>().onClick.AddListener(gameCenter.SignOut);
        option.Review = Ui.Button("Review", panel).transform;
        option.Review.GetComponent<Button>().onClick.AddListener(option.OnReview);

        // One toggle per language row with a UI name (data.json, RDLanguageCode).
        option.Language = Ui.Go("Language", panel).transform;
        foreach (var ui in new[] { "Korean", "English" })
            ToggleRow(ui, option.Language);

        option.Caption = Ui.Text("Caption", panel);
        option.Version = Ui.Text("Version", panel);
        var close = Ui.Button("Close", panel);
        option.Close = close.text;
        close.onClick.AddListener(() => option.gameObject.SetActive(false));
        var tutorial = s.Canvas.GetComponentInChildren<TutorialView>(true);
        if (tutorial != null) option.tutorialView = tutorial.gameObject;

        var open = Ui.Button("OptionButton", s.MainFrame);
        open.SetText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Option));
        open.onClick.AddListener(() => option.gameObject.SetActive(true));

        Ui.Go("InAppPurchaser").AddComponent<GARDETRAInAppPurchaser>();
    }

    /// <summary>A row with its toggle and its label.</summary>
    static Transform ToggleRow(string name, Transform parent)
    {
        var row = Ui.Go(name, parent).transform;
        Ui.Add<Toggle>("Toggle", row);
        Ui.Text("Label", row);
        return row;
    }
}
