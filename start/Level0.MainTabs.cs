using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main tabs of level0: MainView with gold and jewel on the HUD, its ItemView template (quick
/// skill bar, item row, achievement row), the tab toggles, and the tap area with its billboard.
/// </summary>
public static partial class Scenes
{
    /// <summary>The tab toggles; each name is an RDMainMenu Tab and so the name of its ItemView.</summary>
    static readonly string[,] TabLabels =
    {
        { "Tab1", "Environment" }, { "Tab2", "Creatures" }, { "Tab3", "Skills" }, { "Tab4", "Shop" }, { "Tab5", "Achievements" },
    };

    static partial void MainTabs(Level0Scene s)
    {
        var main = Ui.Add<MainView>("MainView", s.MainFrame);
        main.Gold = Ui.Text("Gold", Ui.Go("GoldBar", s.Hud).transform);
        main.Jewel = Ui.Text("Jewel", Ui.Go("JewelBar", s.Hud).transform);
        main.Gold.transform.parent.gameObject.AddComponent<Animator>();
        main.Jewel.transform.parent.gameObject.AddComponent<Animator>();
        main.heightDelta = new[] { 0f, 600f };

        var view = Ui.Add<ItemView>("ItemView", main.transform);
        view.LvupScale = new[] { 1, 10, 100 };
        view.BtnShowInven = Ui.TextButton("BtnShowInven", view.transform).transform;
        var scale = Ui.TextButton("BtnLvupScale", view.transform);
        scale.onClick.AddListener(view.OnLvupScale);
        view.BtnLvupScale = scale.transform;
        view.content = Ui.Go("Content", view.transform).transform;

        var skills = Ui.Add<SkillView>("SkillView", view.content);
        var slot = ItemButton("Skill", skills.transform, s.TextLine);
        slot.cooldownGage = Ui.Image("Cooldown", slot.transform);
        slot.durationGage = Ui.Image("Duration", slot.transform);
        skills.internetStateBar = Ui.Image("InternetStateBar", skills.transform).gameObject;

        var row = Ui.Add<IvItem>("Item", view.content);
        row.Icon = Ui.Image("Icon", row.transform);
        row.Title = Ui.Text("Title", row.transform);
        row.Desc = Ui.Text("Desc", row.transform);
        row.ActionButton = ItemButton("Action", row.transform, s.TextLine);
        row.lockBar = Ui.Add<IvLockBar>("LockBar", row.transform);
        Ui.Image("Lock", row.lockBar.transform);
        row.lockBar.UnlockButton = ItemButton("Unlock", row.lockBar.transform, s.TextLine);

        var achievement = Ui.Add<IvAchievement>("Achievement", view.content);
        achievement.Icon = Ui.Image("Icon", achievement.transform);
        achievement.Title = Ui.Text("Title", achievement.transform);
        achievement.Desc = Ui.Text("Desc", achievement.transform);
        achievement.ProgressGage = Ui.Image("Progress", achievement.transform);
        Ui.Text("Text", achievement.ProgressGage.transform);
        achievement.CompletedGage = Ui.Go("Completed", achievement.transform);
        Ui.Image("Mark", achievement.CompletedGage.transform);
        achievement.MaxCompletedCount = 3;
        achievement.RewardButton = ItemButton("Reward", achievement.transform, s.TextLine);

        // One tab open at a time; the open tab's click closes the menu (MainView.OnTab).
        var tabs = Ui.Go("Tabs", s.MainFrame);
        var group = tabs.AddComponent<ToggleGroup>();
        group.allowSwitchOff = true;
        for (int i = 0; i < TabLabels.GetLength(0); i++)
        {
            var tab = Ui.Add<UIToggle>(TabLabels[i, 0], tabs.transform);
            tab.group = group;
            tab.targetGraphic = tab.gameObject.AddComponent<Image>();
            tab.text = Ui.Text("Label", tab.transform);
            tab.text.text = TabLabels[i, 1];
            tab.onValueChanged.AddListener(on => main.OnTab(tab));
        }

        // The field's tap: the floating text template, the click effect, and the tap area over the
        // field. The billboard faces the field's main camera (Level0.Field.cs).
        var billboard = Ui.Add<TapBillboard>("TapBillboard", null);
        billboard.CBTPrefab = Ui.Go("CBT", billboard.transform);
        billboard.CBTPrefab.AddComponent<Animator>();
        Ui.Text("Text", billboard.CBTPrefab.transform);
        billboard.clickEffect = Ui.Add<ParticleSystem>("ClickEffect", billboard.transform);
        var tapArea = Ui.Add<Button>("TapArea", s.Canvas);
        tapArea.onClick.AddListener(billboard.OnTap);
    }

    /// <summary>A UIItemButton with its graphic and the text lines the BtnButton styles add.</summary>
    static UIItemButton ItemButton(string name, Transform parent, GameObject line)
    {
        var button = Ui.Add<UIItemButton>(name, parent);
        button.targetGraphic = button.gameObject.AddComponent<Image>();
        button.multiText = Ui.Add<UIMultiText>("Texts", button.transform);
        button.multiText.ElementPrefab = line;
        return button;
    }
}
