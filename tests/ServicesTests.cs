/*
 * Exercises ads, in-app purchases, cloud save and the options panel through their buttons.
 * AdsStandIn and StoreStandIn counters and the logged purchase result show what each service was
 * asked, while GameMoney and item levels show what the player received. The options tests restart
 * into the folder returned by Play.Start to check that settings outlast a quit. The cloud test
 * checks the save file inside that folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelteDor;
using Xunit;

/// <summary>Ads, in-app purchase, cloud save and options (J26-J29), as the player meets them.</summary>
public class ServicesTests
{
    /// <summary>
    /// Button 1 of the open popup, the one that confirms.
    /// </summary>
    static Button Ok { get { return Play.PopupButton(1); } }

    /// <summary>Opens the option panel with its button.</summary>
    static OptionView OpenOptions()
    {
        Play.Click(GameObject.Find("OptionButton").GetComponent<Button>());
        return Host.Find<OptionView>();
    }

    static Button OptionButton(Transform row)
    {
        return row.GetComponent<Button>();
    }

    static void Tap(Transform row)
    {
        // Clicks the row's toggle, then runs one frame so the option applies before it is read.
        row.GetComponentInChildren<Toggle>().OnPointerClick(null);
        Host.Frame();
    }

    /// <summary>The action button of an item's row on the shop tab, opened as a click on its tab does.</summary>
    static Button ShopButton(int item)
    {
        // Opens the shop tab on every call so the row exists and is shown.
        Play.OpenTab("Tab4");
        return Play.Action(item);
    }

    [Fact]
    public void J26_buy_by_ad_pays_once_the_ad_has_finished_and_the_ad_is_counted()
    {
        Play.Start();
        int ads = AdsStandIn.Shows;
        int watched = SfIWatchAds.Instance.UseCount;
        var buy = ShopButton(31002); // Gold Coupon by ad: 100 gold

        // onClick is invoked directly. Gold stays 0 until the ad finishes, and the ad counts both
        // in AdsStandIn.Shows and in the watch-ads item's use count.
        buy.onClick.Invoke();
        Assert.Equal(0, GameMoney.Gold);
        Assert.True(Play.RunUntil(() => GameMoney.Gold == 100, 1));

        Assert.Equal(ads + 1, AdsStandIn.Shows);
        Assert.Equal(watched + 1, SfIWatchAds.Instance.UseCount);
        Assert.Contains("Hud/GoldBar/Gold: 100", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J26_offline_an_ad_button_asks_to_reconnect_and_plays_no_ad()
    {
        Play.Start();
        Play.GoOffline();
        int ads = AdsStandIn.Shows;

        // Offline, the click brings up the reconnect popup after a second, and with no ad shown no
        // gold arrives.
        Play.Click(ShopButton(31002));
        Host.Run(1);

        Assert.Contains("MsgPopup/Contents/Content0/Text: The server does not answer. Reconnect?", Play.Screen());
        Assert.Equal(ads, AdsStandIn.Shows);
        Assert.Equal(0, GameMoney.Gold);
        Assert.Empty(Play.Errors);
    }

    /// <summary>Taps the Jewel Pack's buy button and gives back what the button was told.</summary>
    static string BuyJewelPack()
    {
        string told = null;
        // Keeps only log lines that start with ------>result. That prefix is 13 characters, so
        // Substring(13) returns the result name after it.
        LogCallback listen = (text, stack, type) => { if (text.StartsWith("------>result")) told = text.Substring(13); };
        Application.logMessageReceived += listen;
        Play.Click(ShopButton(31003));
        Host.Run(0.5f);
        // Unsubscribing keeps later logs from overwriting the result. Null is returned if no
        // result was logged within the half second.
        Application.logMessageReceived -= listen;
        return told;
    }

    [Fact]
    public void J27_buy_by_cash_shows_the_store_price_and_the_unpaid_purchase_grants_nothing()
    {
        // The price is set before the game starts, and the row shows it as its button text.
        StoreStandIn.Prices["i_31006"] = "$0.99";
        Play.Start();
        ShopButton(31003);
        Assert.Contains("Item5/Title: Jewel Pack", Play.Screen());
        Assert.Contains("Item5/Action/Texts/TextLine(Clone)/Text: $0.99", Play.Screen());

        // Without payment the store reports PaymentDeclined and no jewels are granted.
        Assert.Equal("PaymentDeclined", BuyJewelPack());

        Assert.Equal(0, GameMoney.Jewel);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J27_a_paid_purchase_is_refused_by_the_receipt_check()
    {
        Play.Start();
        // The next purchase is paid, but the receipt check rejects it with SignatureInvalid. The
        // flag is false afterwards and no jewels are granted.
        StoreStandIn.PayNextPurchase = true;

        Assert.Equal("SignatureInvalid", BuyJewelPack());

        Assert.False(StoreStandIn.PayNextPurchase);
        Assert.Equal(0, GameMoney.Jewel);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J28_save_to_cloud_sign_out_then_restore_brings_the_saved_game_back_through_loading()
    {
        string folder = Play.Start();
        Play.Item(22001).Unlock();
        Play.Item(22001).Lvup();
        GameMoney.Gold = 500;
        var option = OpenOptions();

        // Saving asks first, and Ok writes the save file under the game folder's CloudSaves.
        Play.Click(OptionButton(option.SaveCloud));
        Assert.Contains("Caption/Text: Save Game", Play.Screen());
        Play.Click(Ok);
        Assert.True(Play.RunUntil(() => Play.Screen().Contains("Saved to the server."), 1));
        Assert.True(File.Exists(Path.Combine(folder, "CloudSaves", "saveddata.sd")));
        Play.Click(Ok);
        Play.Click(OptionButton(option.Logout));
        Assert.False(Social.localUser.authenticated);

        // Gold and the rain's level are changed after the save, so the restore visibly brings back
        // 500 gold and level 2.
        GameMoney.Gold = 7;
        Play.Item(22001).Lvup(2);
        Play.Click(OptionButton(option.RestoreCloud));
        Assert.True(Play.RunUntil(() => Play.Screen().Contains("Caption/Text: Load Game"), 1));
        Play.Click(Ok);
        // Restoring goes through the loading scene before returning to the game.
        Assert.True(Play.RunUntil(() => SceneManager.GetActiveScene().name == "loading", 1));
        Assert.True(Scenes.RunUntilLevel0());
        Host.Run(1);

        Assert.Equal(500, GameMoney.Gold);
        Assert.Equal(2, Play.Item(22001).Level);
        Assert.Contains("Hud/GoldBar/Gold: 500", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J29_toggles_are_kept_and_sound_is_applied_on_the_next_start()
    {
        string folder = Play.Start();
        var option = OpenOptions();
        // Sound is turned off and gyro on; both must survive the restart.
        Tap(option.Sound);
        Tap(option.Gyro);
        Host.Quit();

        Play.Start(folder);
        option = OpenOptions();

        // Turning sound off disables the background music only; sound effects stay enabled. Gyro
        // is stored as 1 in PlayerPrefs.
        Assert.False(Host.Find<GARDETRAAudioSystem>().bgm.enabled);
        Assert.True(Host.Find<GARDETRAAudioSystem>().soundEffect.enabled);
        Assert.False(option.Sound.GetComponentInChildren<Toggle>().isOn);
        Assert.True(option.Gyro.GetComponentInChildren<Toggle>().isOn);
        Assert.Equal(1, PlayerPrefs.GetInt("Gyro"));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J29_choosing_a_language_retexts_the_screen_and_review_opens_the_store()
    {
        Play.Start();
        var option = OpenOptions();
        Assert.Contains("Option/Caption: Options", Play.Screen());

        // Choosing Korean clears the English toggle and shows the restart notice. After Ok the
        // texts switch to the Korean strings and RDStrings.Code reads 0.
        Tap(option.Language.Find("Korean"));
        Assert.False(option.Language.Find("English").GetComponentInChildren<Toggle>().isOn);
        Assert.Contains("Restart the game to change the language.", Play.Screen());
        Play.Click(Ok);

        Assert.Equal(0, RDStrings.Code);
        Assert.Contains("Option/Caption: 옵션", Play.Screen());
        Assert.Contains("Option/SaveCloud/Text: 클라우드 저장", Play.Screen());
        Assert.Contains("MainFrame/OptionButton/Text: 옵션", Play.Screen());

        // Review opens exactly one URL, the panel's reviewURL.
        Play.Click(OptionButton(option.Review));
        Assert.Equal(new[] { option.reviewURL }, Host.OpenedUrls);
        Assert.Empty(Play.Errors);
    }
}
