using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene, "level0". The views of each part of the game are added by the partial methods
/// below, each in its own file.
/// </summary>
public static partial class Scenes
{
    /// <summary>The objects of level0 that the parts link to.</summary>
    public class Level0Scene
    {
        public GameObject Main;
        public Transform Canvas;
        public Transform MainFrame;
        public Transform Hud;
        /// <summary>The prefab a UIMultiText copies per text line: an icon and a text.</summary>
        public GameObject TextLine;
    }

    static void Level0()
    {
        var s = new Level0Scene();

        // MainApp wakes first: it loads the data and creates the items that SavedGame then fills.
        s.Main = Ui.Go("MainApp");
        s.Main.AddComponent<MainApp>();
        var saved = Ui.Go("SavedGame");
        saved.AddComponent<SavedGame>();
        saved.AddComponent<GARDETRAGameCenter>();
        Ui.Go("Application").AddComponent<GARDETRAApplication>();

        var resources = Ui.Go("Resources").AddComponent<GARDETRAResources>();
        resources.modelPath = new[] { "Models" };
        resources.modelPathAni = new[] { "Animations" };
        resources.soundPath = new string[0];
        resources.spritePath = new string[0];
        resources._Cash = Sprite("Cash");
        resources._Jewel = Sprite("Jewel");
        resources._Gold = Sprite("Gold");
        resources._Lvup = Sprite("Lvup");
        resources._Lock = Sprite("Lock");
        resources._Vitality = Sprite("Vitality");
        resources._ManualTap = Sprite("ManualTap");
        resources._AutoTap = Sprite("AutoTap");
        resources._ChkOn = Sprite("ChkOn");
        resources._ChkOff = Sprite("ChkOff");

        var audio = Ui.Go("Audio").AddComponent<GARDETRAAudioSystem>();
        audio.bgm = Ui.Add<AudioSource>("Bgm", audio.transform);
        audio.soundEffect = Ui.Add<AudioSource>("SoundEffect", audio.transform);

        s.Canvas = Ui.Go("Canvas").transform;
        s.MainFrame = Ui.Go("MainFrame", s.Canvas).transform;
        s.TextLine = Ui.Go("TextLine", Ui.Go("Prefabs", null, false).transform);
        Ui.Image("Icon", s.TextLine.transform);
        Ui.Add<UIText>("Text", s.TextLine.transform);
        Hud(s);
        MainTabs(s);
        Field(s);
        Progress(s);
        Options(s);
        Popup(s);
    }

    static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    static void Hud(Level0Scene s)
    {
        var hud = Ui.Go("Hud", s.MainFrame);
        var vitality = hud.AddComponent<VitalityView>();
        vitality.Vitality = Ui.Text("Vitality", hud.transform);
        vitality.ManualProductivity = Ui.Text("ManualProductivity", Ui.Go("Manual", hud.transform).transform);
        vitality.AutoProductivity = Ui.Text("AutoProductivity", Ui.Go("Auto", hud.transform).transform);
        vitality.AutoProduction = Ui.Text("AutoProduction", hud.transform);

        s.Hud = hud.transform;
    }

    /// <summary>
    /// The message popup: its parent is what Show and Hide switch; Buttons' child 0 is Cancel and
    /// child 1 is Ok.
    /// </summary>
    static void Popup(Level0Scene s)
    {
        var root = Ui.Go("MsgPopupRoot", s.Canvas);
        var popup = Ui.Add<MsgPopup>("MsgPopup", root.transform);
        popup.Panel = (RectTransform)popup.transform;
        popup.Caption = (RectTransform)Ui.Label("Caption", popup.transform).transform;
        popup.Contents = (RectTransform)Ui.Go("Contents", popup.transform).transform;
        for (int i = 0; i < 2; i++)
            Ui.IconText("Content" + i, popup.Contents);
        popup.Buttons = (RectTransform)Ui.Go("Buttons", popup.transform).transform;
        Ui.Button("Cancel", popup.Buttons);
        Ui.Button("Ok", popup.Buttons);
        popup.DownArrow = Ui.Image("DownArrow", popup.transform);
    }

    static partial void MainTabs(Level0Scene s);
    static partial void Field(Level0Scene s);
    static partial void Progress(Level0Scene s);
    static partial void Options(Level0Scene s);
}
