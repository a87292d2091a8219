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
        option.SaveCloud = Ui.Button("SaveCloud", panel, gameCenter.SaveToCloud).transform;
        option.RestoreCloud = Ui.Button("RestoreCloud", panel, gameCenter.LoadFromCloud).transform;
        option.Logout = Ui.Button("Logout", panel, gameCenter.SignOut).transform;
        option.Review = Ui.Button("Review", panel, option.OnReview).transform;

        // One toggle per language row with a UI name (data.json, RDLanguageCode).
        option.Language = Ui.Go("Language", panel).transform;
        var languages = option.Language.gameObject.AddComponent<ToggleGroup>();
        foreach (var ui in new[] { "Korean", "English" })
            ToggleRow(ui, option.Language).GetComponentInChildren<Toggle>().group = languages;

        option.Caption = Ui.Text("Caption", panel);
        option.Version = Ui.Text("Version", panel);
        option.Close = Ui.Button("Close", panel, () => option.gameObject.SetActive(false)).text;
        var tutorial = s.Canvas.GetComponentInChildren<TutorialView>(true);
        if (tutorial != null) option.tutorialView = tutorial.gameObject;

        Ui.Button("OptionButton", s.MainFrame, () => option.gameObject.SetActive(true))
            .SetText(() => WelteDor.RDStringWord.GetAt(WelteDor.StringWord.Option));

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
