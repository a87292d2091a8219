/*
 * Covers quests, achievements, leaderboards, the tutorial, daily attendance, the shop's gift box
 * and notices. Tests change items directly through Play.Item and the model singletons, let time
 * pass with Host.Run or Host.Frame, then read the screen and the GameServiceStandIn records.
 * Restart tests keep the folder returned by Play.Start and pass it back after Host.Quit to reopen
 * the same saved game. Helpers find the active button or tutorial, raise Grass with checked
 * level-ups, and collect log messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using WelteDor;
using Xunit;

public class ProgressTests
{
    static Button Named(string name)
    {
        // Only active buttons match, since inactive copies with the same name can exist. First
        // throws when none is shown.
        return Host.FindAll<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy);
    }

    /// <summary>The running tutorial (the clone of TutorialView's prefab), or null.</summary>
    static TuTutorial Tutorial()
    {
        // Returns null once no tutorial is active, which is how the tests see that it ended.
        return Host.FindAll<TuTutorial>().FirstOrDefault(t => t.gameObject.activeInHierarchy);
    }

    static void LevelGrassTo(int level)
    {
        // Unlocking first lets Lvup work. Each level-up must succeed, and a target at or below the
        // current level leaves Grass as it is.
        var grass = Play.Item(11001);
        grass.Unlock();
        while (grass.Level < level) Assert.Equal(RetCode.Success, grass.Lvup());
    }

    static List<string> Logs()
    {
        // Collects every message logged after the call. The handler stays subscribed, so the list
        // keeps growing for the rest of the run.
        var logs = new List<string>();
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);
        return logs;
    }

    [Fact]
    public void J20_each_quest_creates_its_mission_and_play_moves_it()
    {
        Play.Start();
        // Each quest id maps to the mission type it must build.
        var missions = new Dictionary<int, Type>
        {
            { 51001, typeof(SfMLvupOfEnvironment) }, { 52001, typeof(SfMLvup) }, { 52004, typeof(SfMUseItem) },
            { 52005, typeof(SfMUseSkill) }, { 52006, typeof(SfMMaxVitality) }, { 52007, typeof(SfMGetCreature) },
            { 52008, typeof(SfMCatchDarkness) }, { 52009, typeof(SfMSharePhoto) }, { 52010, typeof(SfMCheckAttendance) },
            { 53001, typeof(SfMLvupOfEnvironment) }, { 53002, typeof(SfMCatchElf) },
        };
        foreach (var m in missions)
            Assert.IsType(m.Value, ((SfQuest)Play.Item(m.Key)).Mission);

        // Each step below feeds one mission: Grass level 5, a Vitality Rain use, a creature bought
        // with the 1000 vitality, one elf hit, darkness hit until its HP is gone, a photo share
        // and an attendance reward.
        LevelGrassTo(5);
        var rain = Play.Item(22001);
        rain.Unlock();
        rain.Use();
        // Counts how often the max-vitality mission completes. Vitality is set to 1000 and then
        // spent, and the mission must still fire only once.
        int completions = 0;
        ((SfQuest)Play.Item(52006)).Mission.onCompleted += m => completions++;
        Vitalitys.Vitality = 1000;
        Play.Item(12001).Buy();
        var elf = (SfIElf)Play.Item(26001);
        elf.Unlock();
        elf.Use();
        elf.Hit();
        var darkness = (SfIDarkness)Play.Item(27001);
        darkness.Unlock();
        darkness.Use();
        while (darkness.CurHP > 0) darkness.Hit();
        ((SfITakingPhoto)Play.Item(25001)).ShareCount++;
        Assert.Equal(RetCode.Success, SfICheckAttendance.Instance.Reward());
        // The creature purchase starts its entrance, which ends in a popup; button 1 closes it.
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 15)); // the creature's entrance
        Play.Click(Host.Find<MsgPopup>().Buttons.GetChild(1).GetComponent<Button>());

        foreach (var index in new[] { 51001, 52001, 52004, 52006, 52007, 52008, 52009, 52010 })
            Assert.True(((SfQuest)Play.Item(index)).Mission.IsCompleted(), index.ToString());
        // The skill mission counts one use and is not required to be complete. The leaderboard
        // quests report Grass's level 5 and the single elf hit, and the elf quest stays open.
        Assert.Equal(1, ((SfQuest)Play.Item(52005)).Mission.GetProgress());
        Assert.Equal(5, ((SfQLeaderboard)Play.Item(53001)).GetProgress());
        Assert.Equal(1, ((SfQLeaderboard)Play.Item(53002)).GetProgress());
        Assert.False(((SfQuest)Play.Item(53002)).IsCompleted);
        Assert.Equal(1, completions);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J21_an_achievement_claim_pays_moves_on_and_reports_to_the_game_service()
    {
        Play.Start();
        // Cleared so only the reports made during this test remain.
        GameServiceStandIn.Progress.Clear();
        Play.Click(Named("Achievements"));
        // The achievements tab is switched on directly, and half a second of play lets it open.
        Host.FindAll<UIToggle>().First(t => t.name == "Tab5").isOn = true;
        Host.Run(0.5f);
        var row = Host.FindAll<IvAchievement>().First(r => r.gameObject.activeInHierarchy);
        Assert.Contains("Tab5/Content/Item1/Title: Green Thumb I\n", Play.Screen());
        Assert.Contains("Tab5/Content/Item1/Progress/Text: 0/5\n", Play.Screen());
        Assert.False(row.RewardButton.enabled);

        // Grass at level 5 meets Green Thumb I, so the reward button turns on after a frame.
        LevelGrassTo(5);
        Host.Frame();
        Assert.Contains("Tab5/Content/Item1/Progress/Text: 5/5\n", Play.Screen());
        Assert.True(row.RewardButton.enabled);
        int jewel = GameMoney.Jewel;
        Play.Click(row.RewardButton);

        // The claim pays 10 jewels and moves the achievement to its second level, with a target of
        // 10. Progress then reads 5/10 and 50 percent is reported; Grass level 10 reports 100.
        Assert.Equal(jewel + 10, GameMoney.Jewel);
        Assert.Equal(2, Play.Item(52001).Level);
        Assert.Contains("Tab5/Content/Item1/Title: Green Thumb II\n", Play.Screen());
        Assert.Contains("Tab5/Content/Item1/Progress/Text: 5/10\n", Play.Screen());
        Assert.False(row.RewardButton.enabled);
        Assert.Equal(50d, GameServiceStandIn.Progress["ach_green_2"]);
        LevelGrassTo(10);
        Assert.Equal(100d, GameServiceStandIn.Progress["ach_green_2"]);

        // Rain Maker has one level: its claim leaves the button Completed.
        var rain = Play.Item(22001);
        rain.Unlock();
        rain.Use();
        Assert.Equal(100d, GameServiceStandIn.Progress["ach_rain"]);
        Host.Frame();
        // The second row, found by its row name, holds Rain Maker.
        var oneLevel = Host.FindAll<IvAchievement>().First(r => r.name == "Item2");
        Play.Click(oneLevel.RewardButton);
        Host.Frame();
        Assert.False(oneLevel.RewardButton.enabled);
        Assert.Contains("Tab5/Content/Item2/Reward/Texts/TextLine(Clone)/Text: Completed", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J22_the_leaderboard_button_reports_each_score_and_opens_the_board()
    {
        Play.Start();
        GameServiceStandIn.Scores.Clear();
        // The listener is attached before the click so the leaderboard UI message is caught.
        var logs = Logs();
        LevelGrassTo(2);
        ((SfIElf)Play.Item(26001)).CatchCount = 4;

        // The click sends both scores, Grass level 2 and 4 catches, then opens the board, which
        // shows up as the logged Social.ShowLeaderboardUI message.
        Play.Click(Named("Leaderboard"));
        Assert.True(Play.RunUntil(() => logs.Contains("Social.ShowLeaderboardUI"), 5));
        Assert.Equal(2, GameServiceStandIn.Scores["lb_garden"]);
        Assert.Equal(4, GameServiceStandIn.Scores["lb_elf"]);

        // Later level-ups report on their own without another click, reaching 4.
        Play.Item(11001).Lvup();
        Play.Item(11001).Lvup();
        Assert.Equal(4, GameServiceStandIn.Scores["lb_garden"]);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J23_the_intro_tutorial_runs_its_actions_in_order_and_pays_its_reward()
    {
        Play.Start();
        var tu = Tutorial();
        Assert.Contains("Tutorial(Clone)/IntroPopup/Contents/TextLine(Clone)/Text: Welcome! Tap the field to make vitality.\n", Play.Screen());
        Assert.Equal("IntroPopup", tu.IntroPopup.GetComponent<Image>().sprite?.name); // a step without "bg" keeps the popup's own

        // Ok on the intro moves on to the next step's message popup.
        Play.Click(tu.IntroPopup.transform.Find("Ok").GetComponent<Button>());
        Host.Frame();
        Assert.False(tu.IntroPopup.activeSelf);
        Assert.Contains("Tutorial(Clone)/MsgPopup/Contents/TextLine(Clone)/Text: Your garden grows with vitality. Open the garden tab below.\n", Play.Screen());

        Play.Click(tu.MsgPopup.transform.Find("Ok").GetComponent<Button>());
        Host.Frame();
        // The arrow sits under the Tabs object, pointing at the tab to open.
        Assert.True(tu.arrow.activeInHierarchy);
        Assert.Equal("Tabs", tu.arrow.transform.parent.name);

        // The click on Tab1 completes the arrow step and hides the arrow.
        Host.FindAll<UIToggle>().First(t => t.name == "Tab1").OnPointerClick(new PointerEventData());
        Host.Run(0.2f);
        Assert.False(tu.arrow.activeSelf);
        // The caption then shows the goal with its 0/2 progress.
        Assert.Contains("Tutorial(Clone)/Caption/Context/Text1: Raise your garden to level 2\n", Play.Screen());
        Assert.Contains("Tutorial(Clone)/Caption/Context/Text2: 0/2\n", Play.Screen());

        Assert.True(Play.Item(28001).IsLocked);
        // Reaching level 2 finishes the last step. The reward unlocks daily attendance and
        // completes quest 51001.
        LevelGrassTo(2);
        Host.Run(0.2f);

        Assert.Null(Tutorial());
        Assert.Null(GameObject.Find("TutorialIntro"));
        Assert.False(Play.Item(28001).IsLocked); // the reward: daily attendance
        Assert.True(((SfQuest)Play.Item(51001)).IsCompleted);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J24_attendance_pays_the_days_reward_once_a_day()
    {
        Play.Start();
        var attendance = Host.Find<CheckAttendance>();
        Play.Item(28001).Unlock();
        Assert.False(attendance.notifyButton.activeSelf);
        // Unlocking attendance alone does not show the notice, and a run keeps it hidden.
        Host.Run(2, 1);
        Assert.False(attendance.notifyButton.activeSelf);
        SfICheckAttendance.Instance.lastAttandanceTicks -= TimeSpan.TicksPerMinute * 5; // the clock moves on
        // With the last check-in moved five minutes back, the next run shows the notice.
        Host.Run(2, 1);
        Assert.True(attendance.notifyButton.activeSelf);

        Play.Click(Named("Attendance"));
        Assert.Contains("CheckAttendance/Panel/Caption/Text: Attendance Event\n", Play.Screen());
        // Seven rows, one for each day of the week's rewards.
        Assert.Equal(7, attendance.contents.childCount);
        int gold = GameMoney.Gold, jewel = GameMoney.Jewel;
        // Day 1 pays 100 gold, and 1.2 s lets the panel close.
        Play.Click(attendance.btnOk);
        Host.Run(1.2f);
        Assert.Equal(gold + 100, GameMoney.Gold);
        Assert.False(attendance.gameObject.activeSelf);
        Assert.False(attendance.notifyButton.activeSelf);

        // Reopened after the claim, the panel marks day 1 Completed, and a second Ok the same day
        // pays nothing more.
        attendance.gameObject.SetActive(true);
        Assert.True(attendance.contents.GetChild(0).Find("Completed").gameObject.activeSelf);
        Play.Click(attendance.btnOk);
        Host.Frame();
        Assert.Equal(gold + 100, GameMoney.Gold);
        Assert.False(attendance.gameObject.activeSelf);

        // Moving the last check-in back a whole day opens day 2, which pays 10 jewels and raises
        // the count to 2.
        SfICheckAttendance.Instance.lastAttandanceTicks -= TimeSpan.TicksPerDay;
        Host.Run(2, 1);
        Play.Click(Named("Attendance"));
        Play.Click(attendance.btnOk);
        Host.Run(1.2f);
        Assert.Equal(jewel + 10, GameMoney.Jewel);
        Assert.Equal(2, SfICheckAttendance.Instance.AttendanceCount);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J10_J25_the_shop_gift_box_takes_its_price_once_and_pays_one_reward_and_the_scroll_grants_its_item()
    {
        Play.Start();
        Play.OpenTab("Tab4");
        Play.Click(Play.Action(31001)); // Jewel Coupon, free: 10 jewels
        Assert.Equal(10, GameMoney.Jewel);

        // The box takes the 10 jewels from the free coupon and pays one coupon. That leaves either
        // 100 gold with 0 jewels, or 10 jewels back with 0 gold.
        Play.Click(Play.Action(30001)); // Gift Box: 10 jewels for a gold (100) or jewel (10) coupon
        Assert.True(GameMoney.Gold == 100 && GameMoney.Jewel == 0 || GameMoney.Gold == 0 && GameMoney.Jewel == 10);

        // Whatever the box paid is taken as the base: the ad coupon adds 100 and the scroll takes
        // the same 100 back.
        int gold = GameMoney.Gold;
        Play.Click(Play.Action(31002)); // Gold Coupon by ad: 100 gold
        Assert.True(Play.RunUntil(() => GameMoney.Gold == gold + 100, 1));
        var rain = Play.Item(22001);
        Assert.True(rain.IsLocked);
        Play.Click(Play.Action(33001)); // Skill Scroll: 100 gold for Vitality Rain
        // The scroll unlocks Vitality Rain and puts it straight into use.
        Assert.False(rain.IsLocked);
        Assert.Equal(SfItem.ItemState.InUse, rain.State);
        Assert.Equal(gold, GameMoney.Gold);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Random_box_draws_its_group_by_weight()
    {
        Play.Start();
        var box = Play.Item(30001);
        box.Unlock();
        // 1000 jewels pay exactly 100 boxes at 10 each, so every jewel left afterwards came from
        // jewel coupons.
        GameMoney.Jewel = 1000;
        int gold = GameMoney.Gold;
        for (int i = 0; i < 100; i++)
            Assert.Equal(RetCode.Success, box.UseByGameMoney());
        // Gold is counted in 100s and jewels in 10s. The starting jewels are all spent, hence the
        // 0.
        int golds = (GameMoney.Gold - gold) / 100, jewels = (GameMoney.Jewel - 0) / 10;
        Assert.Equal(100, golds + jewels); // each draw pays one coupon of group 1
        Assert.InRange(golds, 50, 90);     // weights 70:30
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J12_an_item_with_a_notify_flag_shows_its_toast_and_an_enchant_its_notice()
    {
        Play.Start();
        var rain = Play.Item(22001);
        rain.Unlock();
        rain.Use();
        // 1.1 s into the 30 s rain the toast shows 00:29 left, and after 30 more seconds it is
        // gone.
        Host.Run(1.1f);
        Assert.Contains("NotifyView/Content(Clone)/Text: Vitality Rain is falling!\n", Play.Screen());
        Assert.Contains("NotifyView/Content(Clone)/Time: 00:29\n", Play.Screen());
        Host.Run(30, 1);
        Assert.DoesNotContain("Vitality Rain is falling!", Play.Screen());

        var flower = Play.Item(11002);
        flower.Unlock(); // step 1 of its cycle of 2, productivity 2
        // Flower's cycle has 2 steps, so this level-up completes it. The step wraps to 0, the
        // bloom notice shows, and productivity 3 is raised by half to 4.5.
        Assert.Equal(RetCode.Success, flower.Lvup());
        Host.Frame();
        Assert.Contains("NotifyView/Content(Clone)/Text: The Flower is in full bloom!\n", Play.Screen());
        Assert.Equal(0, flower.EnchantStep);
        Assert.Equal(3 * 1.5, ((SfIEnvironment)flower).Productivity);
        Assert.Empty(Play.Errors);
    }

    // The rules the jobs above rest on.

    [Fact]
    public void Tutorial_keeps_its_step_across_a_restart_and_exit_skips_the_rest_unpaid()
    {
        // The returned folder holds this game's save, used below to restart into the same game.
        string folder = Play.Start();
        Play.Click(Tutorial().IntroPopup.transform.Find("Ok").GetComponent<Button>());
        Host.Frame();
        // Quitting after the intro's Ok keeps the tutorial at its second step.
        Host.Quit();

        Play.Start(folder);
        Assert.DoesNotContain("IntroPopup/Contents", Play.Screen());
        Assert.Contains("Tutorial(Clone)/MsgPopup/Contents/TextLine(Clone)/Text: Your garden grows", Play.Screen());

        // Exit ends the tutorial without its reward, so attendance stays locked.
        Play.Click(Named("Exit"));
        Host.Frame();
        Assert.Null(Tutorial());
        Assert.True(Play.Item(28001).IsLocked);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void A_finished_tutorial_does_not_run_again_and_hides_the_intro_cover()
    {
        string folder = Play.Start();
        Assert.NotNull(GameObject.Find("TutorialIntro"));
        ((SfQTutorial)Play.Item(51001)).Finish();
        // With the tutorial and its Grass goal finished before the restart, the next start neither
        // runs it nor shows the intro cover.
        LevelGrassTo(2);
        Host.Quit();

        Play.Start(folder);
        Assert.Null(Tutorial());
        Assert.Null(GameObject.Find("TutorialIntro"));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Attendance_waits_while_offline_and_starts_the_rewards_over_after_the_last()
    {
        Play.Start();
        var attendance = Host.Find<CheckAttendance>();
        var model = SfICheckAttendance.Instance;
        // With no network the check-in window never opens. The last check-in stays 0 and no notice
        // shows, even after unlocking.
        Host.Reachability = NetworkReachability.NotReachable;
        Host.Run(2, 1);
        Play.Item(28001).Unlock();
        Host.Run(3, 1);
        Assert.Equal(0, model.lastAttandanceTicks); // no check-in window is opened offline
        Assert.False(attendance.notifyButton.activeSelf);

        model.AttendanceCount = 7; // a whole week claimed
        int gold = GameMoney.Gold;
        // Ok after a full week starts over at day 1. It pays 100 gold again and marks only the
        // first row Completed.
        attendance.gameObject.SetActive(true);
        Play.Click(attendance.btnOk);
        Assert.Equal(gold + 100, GameMoney.Gold); // day 1's gold again
        Host.Run(1.2f);
        attendance.gameObject.SetActive(true);
        Assert.True(attendance.contents.GetChild(0).Find("Completed").gameObject.activeSelf);
        Assert.False(attendance.contents.GetChild(1).Find("Completed").gameObject.activeSelf);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Rewards_are_paid_once_and_a_box_without_its_price_draws_nothing()
    {
        Play.Start();
        var quest = (SfQuest)Play.Item(52004);
        var rain = Play.Item(22001);
        rain.Unlock();
        rain.Use();
        int gold = GameMoney.Gold;
        // The first claim pays 100 gold, and the second returns RewardAlready without paying
        // again.
        Assert.Equal(RetCode.Success, quest.Reward());
        Assert.Equal(RetCode.RewardAlready, quest.Reward());
        Assert.Equal(gold + 100, GameMoney.Gold);

        var box = Play.Item(30001);
        box.Unlock();
        GameMoney.Jewel = 5;
        gold = GameMoney.Gold;
        // With 5 of the 10 jewels the draw is refused: no jewels are taken, no coupon is paid and
        // the use count stays 0.
        Assert.Equal(RetCode.JewelNotEnough, box.UseByGameMoney());
        Assert.Equal(gold, GameMoney.Gold);
        Assert.Equal(5, GameMoney.Jewel);
        Assert.Equal(0, box.UseCount);
        Assert.Empty(Play.Errors);
    }
}
