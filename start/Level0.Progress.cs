using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// level0's progress part: the intro cover and the tutorial view with its TuTutorial prefab (popups,
/// mission caption, arrow, exit), the daily attendance popup with its notify button, the toast view,
/// and the buttons that open the game service's achievements and leaderboards.
/// </summary>
public static partial class Scenes
{
    /// <summary>The MainFrame path of the button the intro tutorial points at (data.json, RDQTutorialElement 3).</summary>
    const string TutorialButton = "Tabs/Tab1";

    static partial void Progress(Level0Scene s)
    {
        // The intro cover, found by name; the intro tutorial's field action switches it off.
        var intro = Ui.Go("TutorialIntro");
        intro.AddComponent<Animator>();
        Ui.Text("Title", intro.transform).text = "Welcome to the garden";

        if (s.MainFrame.Find(TutorialButton) == null)
            Ui.Button(TutorialButton.Substring(TutorialButton.LastIndexOf('/') + 1), s.MainFrame);

        var view = Ui.Add<TutorialView>("TutorialView", s.Canvas);
        var tu = Ui.Add<TuTutorial>("Tutorial", view.transform);
        tu.gameObject.AddComponent<Image>();
        view.tutorialPrefab = tu.gameObject;
        tu.MainFrame = s.MainFrame.gameObject;
        Ui.Button("Exit", tu.transform, tu.OnExit);
        tu.IntroPopup = TutorialPopup<TuIntroPopup>("IntroPopup", tu.transform, s.TextLine);
        tu.IntroPopup.AddComponent<CanvasGroup>();
        tu.MsgPopup = TutorialPopup<TuMsgPopup>("MsgPopup", tu.transform, s.TextLine);
        tu.caption = Ui.Go("Caption", tu.transform);
        Ui.Image("Image", tu.caption.transform);
        var context = Ui.Go("Context", tu.caption.transform).transform;
        Ui.Add<UIText>("Text1", context);
        Ui.Add<UIText>("Text2", context);
        tu.arrow = Ui.Image("Arrow", tu.transform).gameObject;
        tu.arrow.AddComponent<Animator>();
        tu.arrow.SetActive(false);

        // Daily attendance: one slot per reward (cloned from the first), the claim button, and
        // the MainFrame button that shows when a reward is due and opens the popup.
        var attendance = Ui.Add<CheckAttendance>("CheckAttendance", s.Canvas);
        var panel = Ui.Go("Panel", attendance.transform).transform;
        panel.gameObject.AddComponent<Animator>();
        attendance.caption = Ui.Label("Caption", panel);
        attendance.contents = Ui.Go("Contents", panel).transform;
        var slot = Ui.Go("Day", attendance.contents).transform;
        Ui.Image("Image", slot);
        Ui.Text("Text", slot);
        Ui.Image("Completed", slot).gameObject.AddComponent<Animator>().enabled = false;
        attendance.btnOk = Ui.Button("Ok", panel, attendance.OnClickReward);
        var notify = Ui.Button("Attendance", s.MainFrame, () => attendance.gameObject.SetActive(true));
        notify.text.text = "Attendance";
        notify.gameObject.AddComponent<Animator>();
        attendance.notifyButton = notify.gameObject;

        // Toasts: each is a copy of the inactive Content template (icon, text, remaining time).
        var toasts = Ui.Add<NotifyView>("NotifyView", s.Canvas);
        toasts.Content = Ui.Go("Content", toasts.transform).transform;
        Ui.Image("Icon", toasts.Content);
        Ui.Text("Text", toasts.Content);
        Ui.Text("Time", toasts.Content);

        // The game service knows the game's achievements, by the ids of the rows' GPGSID.
        for (int pos = WelteDor.SfRsdData<WelteDor.RDQAchievement>.GetHeadPosition(); pos > 0;)
            GameServiceStandIn.Achievements.Add(WelteDor.SfRsdData<WelteDor.RDQAchievement>.GetNext(ref pos).GPGSID);
        var gameCenter = Host.Find<GARDETRAGameCenter>();
        Ui.Button("Achievements", s.MainFrame, gameCenter.ShowAchievementUI).text.text = "Achievements";
        Ui.Button("Leaderboard", s.MainFrame, gameCenter.ShowLeaderboardUI).text.text = "Leaderboard";
    }

    /// <summary>A tutorial popup: its action and background, the text rows it writes, and Ok, which goes on.</summary>
    static GameObject TutorialPopup<T>(string name, Transform parent, GameObject line) where T : TuTutorialAction
    {
        var action = Ui.Add<T>(name, parent);
        action.gameObject.AddComponent<Image>().sprite = Sprite(name);
        var contents = Ui.Add<UIMultiText>("Contents", action.transform);
        contents.ElementPrefab = line;
        FieldSet(action, "contents", contents);
        Ui.Button("Ok", action.transform, action.Finish);
        return action.gameObject;
    }
}
