/*
 * Drives the main screen end to end. Each test starts a game with Play.Start and opens tabs. It
 * then clicks row buttons, popups and quick-skill slots, and checks item state, currency totals
 * and the text lines returned by Play.Screen(). The prices and rates noted beside item ids are the
 * values the expected numbers are worked from. Every test ends by requiring Play.Errors to be
 * empty. Offline cases call Play.GoOffline before any button is pressed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelteDor;
using Xunit;

public class MainTabsTests
{
    /// <summary>
    /// Reads the Enabled flag of the BtnButton component on the button, not Button.interactable,
    /// because that flag is where these tests see a price check pass or fail.
    /// </summary>
    static bool Enabled(Button button) { return button.GetComponent<BtnButton>().Enabled; }

    /// <summary>A slot of the quick skill bar on the open tab.</summary>
    static Button Slot(int quickSkill)
    {
        // Several tabs can hold a slot with the same name, so only the one active in the hierarchy
        // counts. First throws if no such slot is shown.
        return Host.FindAll<UIItemButton>().First(b => b.name == "Skill" + quickSkill && b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void J7_J14_a_click_on_a_tab_opens_its_rows_in_place_of_the_open_tab()
    {
        Play.Start();
        // Tab1 comes twice so the test covers a return to a tab after leaving it, not only its
        // first opening.
        foreach (var tab in new[] { "Tab1", "Tab2", "Tab1" })
        {
            Host.FindAll<UIToggle>().First(t => t.name == tab).OnPointerClick(null);
            // Half a second of play lets the tab switch finish before the screen is read.
            Host.Run(0.5f);
            Assert.Contains("MainView/" + tab + "/Content/Item1/Title", Play.Screen());
        }
        // The loop ends on Tab1, so Tab2's rows must be gone: a tab replaces the open one instead
        // of stacking on it.
        Assert.DoesNotContain("MainView/Tab2/Content", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J7_a_tap_on_the_field_adds_the_manual_tap_amount()
    {
        Play.Start();
        Play.Item(11002).Unlock(); // Flower: 2 a tap
        Play.OpenTab("Tab1");
        Play.Click(Play.Unlock(21001)); // the tap itself unlocks for free
        // Recorded after both unlocks so only the tap's gain is measured: with Flower unlocked,
        // the result is before + 2.
        double before = Vitalitys.Vitality;

        Play.Click(Host.FindAll<Button>().First(b => b.name == "TapArea"));

        Assert.Equal(before + 2, Vitalitys.Vitality);
        // The match includes the trailing newline so a longer number such as 20 would not pass.
        Assert.Contains("TapBillboard/CBT(Clone)/Text: 2\n", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J8_unlock_by_vitality_takes_the_price_once_and_shows_the_level_up_button()
    {
        Play.Start();
        Play.OpenTab("Tab1");
        var unlock = Play.Unlock(11002); // Flower: 50 vitality
        // One short of the 50 price. The frame lets the button recompute its enabled state before
        // it is read.
        Vitalitys.Vitality = 49;
        Host.Frame();
        Assert.False(Enabled(unlock));
        // A click on the disabled button must change nothing, so the item stays locked.
        Play.Click(unlock);
        Assert.True(Play.Item(11002).IsLocked);

        Vitalitys.Vitality = 60;
        Host.Frame();
        Assert.True(Enabled(unlock));
        // With 60 the price fits only once: 60 - 50 leaves 10, and a second charge could not be
        // paid.
        Play.Click(unlock);

        Assert.Equal(1, Play.Item(11002).Level);
        Assert.Equal(10, Vitalitys.Vitality);
        // The unlocked row hides its lock bar and shows the action's +1 level-up text instead.
        Assert.False(Play.Row(11002).lockBar.gameObject.activeSelf);
        Assert.Contains("Tab1/Content/Item2/Action/Texts/TextLine(Clone)/Text: +1", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J8_unlock_by_jewel_is_disabled_while_short()
    {
        Play.Start();
        Play.OpenTab("Tab3");
        var unlock = Play.Unlock(22001); // 5 jewels
        // No frame runs after the jewel change, so the button is expected to follow the jewel
        // count at once.
        GameMoney.Jewel = 4;
        Assert.False(Enabled(unlock));
        Play.Click(unlock);
        Assert.True(Play.Item(22001).IsLocked);

        GameMoney.Jewel = 5;
        Assert.True(Enabled(unlock));
        // 5 - 5 leaves 0 jewels, and the row's action button is shown in place of the unlock.
        Play.Click(unlock);

        Assert.False(Play.Item(22001).IsLocked);
        Assert.Equal(0, GameMoney.Jewel);
        Assert.True(Play.Action(22001).gameObject.activeInHierarchy);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J8_unlock_by_ad_unlocks_after_the_ad()
    {
        // The count is read before the game starts, so the check expects exactly one ad over the
        // whole run.
        int ads = UnityEngine.Advertisements.AdsStandIn.Shows;
        Play.Start();
        Play.OpenTab("Tab3");

        Play.Click(Play.Unlock(24001));

        // The unlock lands only after the ad, so the game keeps running until the item is unlocked
        // instead of being checked at once.
        Assert.True(Play.RunUntil(() => !Play.Item(24001).IsLocked, 1));
        Assert.Equal(ads + 1, UnityEngine.Advertisements.AdsStandIn.Shows);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J8_J9_unlock_by_missions_when_done_then_level_up_for_free()
    {
        Play.Start();
        Play.OpenTab("Tab1");
        Play.Click(Play.Unlock(11001)); // Grass, free
        var unlock = Play.Unlock(11003); // Tree: Grass at level 5
        // The lock bar names the mission, Grass at level 5, which is not yet met at Grass level 1.
        Assert.Contains("Item3/LockBar/Unlock/Texts/TextLine(Clone)/Text: Grass Lv 5", Play.Screen());
        Play.Click(unlock);
        Assert.False(Enabled(unlock));
        Assert.True(Play.Item(11003).IsLocked);

        // Four level-ups take Grass from 1 to 5, meeting the mission.
        for (int i = 0; i < 4; i++) Play.Item(11001).Lvup();
        Assert.True(Enabled(unlock));
        Play.Click(unlock);
        Assert.Equal(1, Play.Item(11003).Level);

        // Once Tree is unlocked, its level-up is free, so the click goes straight to level 2 with
        // no popup or price.
        Play.Click(Play.Action(11003));
        Assert.Equal(2, Play.Item(11003).Level);
        Assert.Contains("Item3/Title: Level 2 Tree", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J9_level_up_by_vitality_with_the_x10_step()
    {
        Play.Start();
        Play.OpenTab("Tab1");
        Play.Click(Play.Unlock(11001)); // Grass, free: 1 a second, +0.5 a level
        Vitalitys.Vitality = 1000;

        // Switches the level-up step to ten. Only the scale button on the open tab is active.
        Play.Click(Host.FindAll<Button>().First(b => b.name == "BtnLvupScale" && b.gameObject.activeInHierarchy));
        Assert.Contains("Tab1/BtnLvupScale: Level Up +10", Play.Screen());
        Play.Click(Play.Action(11001));

        // Ten steps from level 1 give 1 + 10 = 11, and productivity is 1 + 0.5 * 10 = 6.
        Assert.Equal(11, Play.Item(11001).Level);
        // The ten level-ups cost about 175.31 in all, so roughly 824.69 vitality is left. The
        // comparison below holds to three decimals.
        Assert.Equal(6d, ((SfIEnvironment)Play.Item(11001)).Productivity);
        // 10 * 1.1^1 + ... + 10 * 1.1^10
        Assert.Equal(1000 - 10 * (1.1 * (System.Math.Pow(1.1, 10) - 1) / 0.1), Vitalitys.Vitality, 3);
        Assert.Contains("Item1/Title: Level 11 Grass", Play.Screen());
        // Lvup(3) adds three levels at once: 11 + 3 = 14, and productivity is 1 + 0.5 * 13 = 7.5.
        Assert.Equal(RetCode.Success, Play.Item(11001).Lvup(3));
        Assert.Equal(14, Play.Item(11001).Level);
        Assert.Equal(7.5d, ((SfIEnvironment)Play.Item(11001)).Productivity);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J9_J30_a_skill_asks_in_the_level_up_popup_and_shows_MAX_at_the_last_level()
    {
        Play.Start();
        Play.Item(22001).Unlock();
        GameMoney.Jewel = 5;
        Play.OpenTab("Tab3");

        // A jewel-priced skill asks in a popup first instead of charging on the click.
        Play.Click(Play.Action(22001)); // by jewel, 5
        var screen = Play.Screen();
        Assert.Contains("MsgPopup/Caption/Text: Vitality Rain Level Up", screen);
        Assert.Contains("MsgPopup/Buttons/Cancel/Text: Cancel", screen);
        Assert.Contains("MsgPopup/Buttons/Ok/Text: Level Up", screen);
        // Button 0 is Cancel: the popup closes, and level and jewels stay at 1 and 5.
        Play.Click(Play.PopupButton(0));
        Assert.False(MsgPopup.IsShow);
        Assert.Equal(1, Play.Item(22001).Level);
        Assert.Equal(5, GameMoney.Jewel);

        // Set one below the last level, so a single confirmed level-up reaches 10, spends the 5
        // jewels and turns the row to Max with its button disabled.
        Play.Item(22001).Level = 9;
        Play.Click(Play.Action(22001));
        Assert.True(Play.PopupButton(1).interactable);
        Play.Click(Play.PopupButton(1));

        Assert.Equal(10, Play.Item(22001).Level);
        Assert.Equal(0, GameMoney.Jewel);
        Assert.False(Enabled(Play.Action(22001)));
        Assert.Contains("Item1/Action/Texts/TextLine(Clone)/Text: Max", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J9_level_up_by_ad_after_the_popup_and_the_ad()
    {
        Play.Start();
        Play.Item(24001).Unlock();
        Play.OpenTab("Tab3");

        // An ad-priced level-up opens the same popup. Its confirm button starts the ad, and the
        // level rises to 2 only after the ad.
        Play.Click(Play.Action(24001));
        Assert.True(Play.PopupButton(1).interactable);
        Play.Click(Play.PopupButton(1));

        Assert.True(Play.RunUntil(() => Play.Item(24001).Level == 2, 1));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J9_J30_offline_the_ad_level_up_popup_opens_the_retry_popup_and_a_creature_is_still_counted()
    {
        Play.Start();
        Play.Item(24001).Unlock(); // Quick Rest: level up by ad
        Play.GoOffline();
        Play.OpenTab("Tab3");

        Play.Click(Play.Action(24001));
        Play.Click(Play.PopupButton(1));
        // One second of play gives the failed ad request time to bring up the retry popup.
        Host.Run(1);

        Assert.True(MsgPopup.IsShow);
        Assert.Contains("MsgPopup/Contents/Content0/Text: The server does not answer. Reconnect?", Play.Screen());
        // Only one popup handler exists, so the retry popup took the place of the level-up popup
        // instead of stacking on it.
        Assert.Single(Host.FindAll<MsgPopup.Handler>());
        Play.Click(Play.PopupButton(1));
        Assert.False(MsgPopup.IsShow);
        // Its Ok closes it without a level-up, so the level stays at 1.
        Assert.Equal(1, Play.Item(24001).Level);

        Play.OpenTab("Tab2");
        // The second part shows a vitality purchase still completes while offline: 150 covers the
        // 100 price.
        Vitalitys.Vitality = 150;
        Play.Click(Play.Action(12001)); // Ladybug: 100 vitality
        // The creature's creation sequence ends in a popup, which can take many seconds of play.
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 15));
        Play.Click(Play.PopupButton(1));
        Assert.Equal(1, ((SfICreature)Play.Item(12001)).Amount);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J10_buy_by_jewel_credits_the_gold_coupon_and_is_disabled_while_short()
    {
        Play.Start();
        Play.OpenTab("Tab4");
        var buy = Play.Action(31004); // Gold Pack: 500 gold for 5 jewels
        GameMoney.Jewel = 4;
        Assert.False(Enabled(buy));
        // With 4 of the 5 jewels the click is refused and no gold is credited.
        Play.Click(buy);
        Assert.Equal(0, GameMoney.Gold);

        GameMoney.Jewel = 5;
        Assert.True(Enabled(buy));
        Play.Click(buy);

        // The pack pays 500 gold for 5 jewels, leaving 0, and the HUD shows the new total.
        Assert.Equal(500, GameMoney.Gold);
        Assert.Equal(0, GameMoney.Jewel);
        Assert.Contains("Hud/GoldBar/Gold: 500", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J10_buy_by_ad_and_for_free_credit_the_coupons()
    {
        Play.Start();
        Play.OpenTab("Tab4");

        Play.Click(Play.Action(31002)); // Gold Coupon by ad: 100 gold
        // The ad coupon pays only after the ad, so the game runs until gold reaches 100 before the
        // free coupon adds its 10 jewels.
        Assert.True(Play.RunUntil(() => GameMoney.Gold == 100, 1));
        Play.Click(Play.Action(31001)); // Jewel Coupon, free: 10 jewels

        Assert.Equal(10, GameMoney.Jewel);
        Assert.Equal(100, GameMoney.Gold);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J10_buy_a_creature_by_vitality_and_see_it_in_the_popup()
    {
        Play.Start();
        Play.OpenTab("Tab2");
        var buy = Play.Action(12001); // Ladybug: 100 vitality
        Vitalitys.Vitality = 150;
        Host.Frame();
        Assert.True(Enabled(buy));

        Play.Click(buy);

        // 150 - 100 = 50 is taken on the click, before the creature appears.
        Assert.Equal(50, Vitalitys.Vitality);
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 15)); // the creation sequence
        Assert.Contains("MsgPopup/Caption/Text: Create Creature", Play.Screen());
        Play.Click(Play.PopupButton(1));
        // After Ok, the owned amount of Ladybug reads 1.
        Assert.Equal(1, ((SfICreature)Play.Item(12001)).Amount);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J11_a_quick_skill_raises_productivity_for_its_duration_and_counts_down()
    {
        Play.Start();
        Play.Item(11001).Unlock(); // Grass: 1 a second
        Play.Item(23001).Unlock(); // Growth Boost: auto productivity x2.5 for 60 s, then 600 s cooldown
        Play.OpenTab("Tab1");

        // Slot 2 on this bar holds Growth Boost.
        Play.Click(Slot(2));
        Host.Frame();

        // Grass's 1 a second times the 2.5 boost gives 2.5. The countdown starts at 01:00 for the
        // 60 s, and the slot is disabled while in use.
        Assert.Equal(2.5, Vitalitys.RealAutoProductivity);
        Assert.Contains("SkillView/Skill2/Texts/TextLine(Clone)/Text: 01:00", Play.Screen());
        Assert.Contains("NotifyView/Content(Clone)/Text: Growth Boost is on!\n", Play.Screen());
        Assert.False(Enabled(Slot(2)));
        // 62 s passes the 60 s duration. Productivity falls back to 1 and the item enters its 600
        // s cooldown with about 598 s left. Only the 09:5 prefix is matched, to allow for frame
        // timing.
        Host.Run(62);
        Assert.Equal(1, Vitalitys.RealAutoProductivity);
        Assert.Equal(SfItem.ItemState.InCooldown, Play.Item(23001).State);
        Assert.Contains("SkillView/Skill2/Texts/TextLine(Clone)/Text: 09:5", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J11_an_item_that_levels_up_after_use_gains_one_level_a_use()
    {
        Play.Start();
        var boost = Play.Item(23001); // Growth Boost, in use for 60 s
        // Both flags are set on the item's data before the unlock, so the use itself counts as a
        // level-up.
        boost.Data.LvupAfterUse = true;
        boost.Data.InUseLvup = true;
        boost.Unlock();
        Play.OpenTab("Tab1");

        Play.Click(Slot(2));

        // One use raises level 1 to 2 while the boost stays in use.
        Assert.Equal(2, boost.Level);
        Assert.Equal(SfItem.ItemState.InUse, boost.State);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J11_quick_skills_get_vitality_cut_cooldowns_and_recharge()
    {
        Play.Start();
        Play.Item(11001).Unlock(); // Grass: 1 a second
        Play.Item(22001).Unlock(); // Vitality Rain: taps at rate 2 each second for 30 s
        Play.Item(24001).Unlock(); // Quick Rest: cooldowns 10% shorter
        Play.OpenTab("Tab4"); // showing the shop unlocks its items without an unlock button
        Assert.False(Play.Item(41001).IsLocked);
        Assert.Contains("Tab4/Content/Item3/Action/Texts/TextLine(Clone)/Text: Use\n", Play.Screen());
        Play.OpenTab("Tab1");

        Play.Click(Slot(3));
        // Quick Rest on slot 3 cuts Vitality Rain's cooldown by 10%: 270 is 90% of 300.
        Assert.Equal(270, Play.Item(22001).CooldownTime);
        double before = Vitalitys.Vitality;
        Play.Click(Slot(1));
        Host.Run(3);
        // The rain taps at rate 2 each second over 3 s, which sets the lower bound of 6. The range
        // leaves room for frame timing.
        Assert.InRange(Vitalitys.Vitality - before, 6, 8.5);
        Assert.Equal(SfItem.ItemState.InUse, Play.Item(22001).State);

        Play.Click(Slot(4)); // Skill Recharge
        // Skill Recharge on slot 4 ends the rain's use at once, returning it to state None.
        Assert.Equal(SfItem.ItemState.None, Play.Item(22001).State);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J30_an_ad_button_offline_shows_the_retry_popup_and_Ok_closes_it()
    {
        Play.Start();
        Play.GoOffline();
        Play.OpenTab("Tab3");

        Play.Click(Play.Unlock(24001));
        var screen = Play.Screen();
        // Offline, the ad unlock shows the retry popup with only an OK button.
        Assert.Contains("MsgPopup/Contents/Content0/Text: The server does not answer. Reconnect?", screen);
        Assert.Contains("MsgPopup/Buttons/Ok/Text: OK", screen);
        Assert.DoesNotContain("MsgPopup/Buttons/Cancel", screen);
        Play.Click(Play.PopupButton(1));

        Assert.False(MsgPopup.IsShow);
        // Closing it leaves Quick Rest locked, since no ad was shown.
        Assert.True(Play.Item(24001).IsLocked);
        Assert.Empty(Play.Errors);
    }
}
