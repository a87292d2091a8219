/*
 * End-to-end tests drive the game through a headless host. Each test starts or restarts the game
 * in a save folder, moves time on with Host.Run or single Host.Frame calls, and then checks the
 * screen text, money, vitality and item levels. Persistence is tested by passing the same folder
 * to a second Play.Start. StartHoursLater moves the stored save date back so that the next start
 * sees time away.
 */
using System;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelteDor;
using Xunit;

public class StartTests
{
    /// <summary>Unlocks the auto-productive Grass (1 a second) and the auto tap that pays it.</summary>
    static void UnlockAutoProduction()
    {
        Assert.Equal(RetCode.Success, Play.Item(11001).Unlock());
        Assert.Equal(RetCode.Success, Play.Item(21002).Unlock());
    }

    [Fact]
    public void J3_start_passes_the_loading_screen_and_reaches_level0_with_the_hud()
    {
        // Errors left by an earlier test would otherwise fail the empty check at the end.
        Play.Errors.Clear();
        Scenes.Open(Play.NewFolder());
        // The boot scene parses the tables on a worker thread, in real time.
        for (int i = 0; i < 6000 && SceneManager.GetActiveScene().name == "boot"; i++) { Host.Frame(); System.Threading.Thread.Sleep(1); }
        // If parsing does not finish within the loop's cap, the scene is still boot and this
        // assertion fails.
        Assert.Equal("loading", SceneManager.GetActiveScene().name);
        Host.Frame();
        Assert.Contains("Canvas/IntroText: v" + Application.version, Play.Screen());
        // The intro first shows the version, then the first introduction row's text within two
        // seconds.
        Assert.True(Play.RunUntil(() => Play.Screen().Contains("Canvas/IntroText: " + SfRsdData<RDIntroduction>.GetAt(1).Desc), 2));
        Assert.True(Scenes.RunUntilLevel0());
        Host.Run(2);
        var screen = Play.Screen();
        Assert.Equal("level0", SceneManager.GetActiveScene().name);
        Assert.Contains("Hud/Vitality:", screen);
        // A fresh folder starts both bars at 0.
        Assert.Contains("Hud/GoldBar/Gold: 0\nCanvas/MainFrame/Hud/JewelBar/Jewel: 0", screen);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J4_vitality_rises_by_the_auto_productivity_each_second()
    {
        Play.Start();
        UnlockAutoProduction();
        // With Grass unlocked and nothing levelled, production is exactly 1 a second.
        Assert.Equal(1d, Vitalitys.RealAutoProductivity);
        double before = Vitalitys.Vitality;

        Host.Run(10);

        // Ten seconds at 1 a second gives 10. The range allows one tick fewer or a partial extra
        // tick.
        Assert.InRange(Vitalitys.Vitality - before, 9, 10.5);
        Host.Frame();
        Assert.Contains("Hud/Vitality: " + MyUtils.DoubleToString(Vitalitys.Vitality), Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J5_quit_and_start_again_keeps_money_vitality_and_levels()
    {
        string folder = Play.Start();
        UnlockAutoProduction();
        Play.Item(11001).Lvup();
        GameMoney.Gold = 321;
        GameMoney.Jewel = 12;
        Vitalitys.Vitality = 5000;
        Host.Quit();

        Play.Start(folder);

        Assert.Equal(321, GameMoney.Gold);
        Assert.Equal(12, GameMoney.Jewel);
        // Vitality can grow a little between the quit and the restart, so the range allows up to
        // 100 above 5000.
        Assert.InRange(Vitalitys.Vitality, 5000, 5100);
        // The single Lvup raised the level from 1 to 2.
        Assert.Equal(2, Play.Item(11001).Level);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J5_the_game_saves_itself_every_few_seconds_without_a_quit()
    {
        string folder = Play.Start();
        GameMoney.Gold = 77;
        // Running for exactly the autosave interval must write the save. The next Play.Start on
        // this folder reads it back without any quit.
        Host.Run(Host.Find<SavedGame>().autoSaveDistance);

        Play.Start(folder);

        Assert.Equal(77, GameMoney.Gold);
    }

    [Fact]
    public void J5_a_damaged_save_starts_a_new_game_that_is_saved()
    {
        string folder = Play.NewFolder();
        // Garbage in the game's save file sends the next start down the damaged-save path.
        File.WriteAllText(Path.Combine(folder, "savedGames.gd"), "not a saved game");

        Play.Start(folder);

        Assert.Equal(0, GameMoney.Gold);
        // -1 is the level of a locked item. After UnlockAutoProduction it reads 1.
        Assert.Equal(-1, Play.Item(11001).Level);
        Assert.Empty(Play.Errors);
        UnlockAutoProduction();
        GameMoney.Gold = 55;
        Host.Quit();

        Play.Start(folder);

        Assert.Equal(55, GameMoney.Gold);
        Assert.Equal(1, Play.Item(11001).Level);
        Assert.Empty(Play.Errors);
    }

    /// <summary>Starts a game whose save was left some hours ago with Grass producing.</summary>
    static void StartHoursLater(int hours)
    {
        string folder = Play.Start();
        UnlockAutoProduction();
        var saved = Host.Find<SavedGame>();
        // Only the date field is moved back, so the next start counts those hours as time away.
        var data = JSON.Parse(saved.GetData()) as JSONClass;
        data["date"] = DateTime.Now.AddHours(-hours).Ticks.ToString();
        saved.Save(data.ToString());
        // Zeroing vitality after the save means the next start's value comes only from the save
        // and the bonus.
        Vitalitys.Vitality = 0;

        Play.Start(folder);
        // Waits up to three seconds for the rest-bonus popup.
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 3));
    }

    [Fact]
    public void J6_rest_bonus_pays_the_production_of_the_time_away()
    {
        StartHoursLater(2);
        Assert.InRange(Vitalitys.Vitality, 0, 100);

        Play.Click(Play.PopupButton(0));

        // 2 hours at 1 a second is 7200 of production, paid by button 0.
        Assert.InRange(Vitalitys.Vitality, 7190, 7210);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J6_the_time_past_the_cap_keeps_its_production_beside_the_capped_bonus()
    {
        StartHoursLater(4);
        // After 4 hours away, 3600 (the hour past the 10800 cap) is already paid at start, before
        // the popup is answered.
        Assert.InRange(Vitalitys.Vitality, 3590, 3700);

        Play.Click(Play.PopupButton(0));

        Assert.InRange(Vitalitys.Vitality, 3590 + 10800, 3700 + 10800);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J6_double_by_ad_pays_twice_after_the_ad()
    {
        int ads = UnityEngine.Advertisements.AdsStandIn.Shows;
        StartHoursLater(2);

        // Button 1 shows an ad and leaves the popup open. The second press pays 2 × 7200.
        Play.Click(Play.PopupButton(1));
        Host.Frame();
        Assert.Equal(ads + 1, UnityEngine.Advertisements.AdsStandIn.Shows);
        Assert.True(MsgPopup.IsShow);
        Play.Click(Play.PopupButton(1));

        Assert.InRange(Vitalitys.Vitality, 2 * 7190, 2 * 7210);
        Assert.Empty(Play.Errors);
    }
}
