/*
 * Checks ads, offers, the rate prompt, sound, sign-in, sharing, links, more games, the exit popup
 * and the test buttons by sending semicolon-separated command batches to a GameRun and searching
 * the printed replies. A test that needs saved state read again restarts with Start, and Pref
 * rewrites the prefs file between restarts. GameOver plays one game to its end and is also used by
 * the in-process class. ServicesInProcessTests call game code inside the test process, pointed at
 * the run's data folder, so they join the InProcess collection and run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using com.ralvetro.services.AdManager;
using Xunit;

/// <summary>Ads, offers, rate prompt, sound, social, share, links, more games, exit and test buttons, through the host.</summary>
public class ServicesTests
{
    /// <summary>
    /// Error text expected in the popup description when a Play Games sign-in fails.
    /// </summary>
    const string Network = "There was a problem connecting to the network! Try again.";

    /// <summary>Closes a house ad left open (it blocks taps), plays a game with <paramref name="right"/> right picks,
    /// then a wrong one; the output ends with the menu's `show`.</summary>
    internal static string GameOver(GameRun g, int right = 0)
    {
        // The probing show's own output is dropped; only the Escape reply, or nothing, goes into
        // the result.
        var o = g.Send("show").Contains("InterstitialCanvas/") ? g.Send("key Escape;wait 1") : "";
        // Outputs are joined in order, so callers can search the whole game from Play to the loss.
        o += g.Send("Buttons.Play;wait 1") + g.PlayTo(right) + g.Lose();
        // Callers look for popups, ads, offers and balances in the listing this final show prints.
        return o + g.Send("wait 2;show");
    }

    /// <summary>Edits the saved PlayerPrefs file while the game waits for input (it writes only on changes).</summary>
    static void Pref(GameRun g, string key, JsonNode value)
    {
        // Prefs are read and written as a whole JSON file, so the game must be waiting and not
        // writing at the same time.
        var file = Path.Combine(g.DataDir, "PlayerPrefs.json");
        var prefs = JsonNode.Parse(File.ReadAllText(file));
        // The section depends only on the value's JSON kind: a string goes under Strings, anything
        // else under Ints. Pref(g, "CpIntCount", 2) sets Ints.CpIntCount to 2, while a HoursAgo
        // text lands in Strings.
        prefs[value.GetValueKind() == JsonValueKind.String ? "Strings" : "Ints"][key] = value;
        File.WriteAllText(file, prefs.ToJsonString());
    }

    /// <summary>
    /// Formats the local time h hours back as year_month_day_hour_minute_second without zero
    /// padding, the form the offer test writes into DAILY_OFFER_TIME. With a clock at 14:03:09 and
    /// h = 5, the string ends in _9_3_9. AddHours carries across midnight into the day and month.
    /// </summary>
    static string HoursAgo(int h)
    {
        var t = DateTime.Now.AddHours(-h);
        return $"{t.Year}_{t.Month}_{t.Day}_{t.Hour}_{t.Minute}_{t.Second}";
    }

    [Fact]
    public void BannerAtStart_InterstitialEveryThirdGameOver_HouseAdOtherwise()
    {
        using var g = GameRun.Ready();
        Assert.Contains("Ad: AdMob banner shown", g.Start());
        // Four game overs with a fresh count: nothing at the first two, the AdMob interstitial at
        // the third and the house ad at the fourth.
        for (int i = 1; i <= 4; i++)
        {
            var o = GameOver(g);
            Assert.Equal(i == 3, o.Contains("Ad: AdMob interstitial shown"));
            Assert.DoesNotContain("AppLovin interstitial", o);
            // The house ad comes at every third game over that gets no other ad: here the fourth.
            Assert.Equal(i == 4, o.Contains("InterstitialCanvas/DownloadImage"));
        }
        // The house ad from the fourth game over is still on screen, so GameInfo.Open follows its
        // link.
        Assert.Contains("OpenURL: https://apps.example/android/pipepuzzle", g.Send("GameInfo.Open"));
    }

    [Fact]
    public void HouseAdsFollowInterstitialOrder_SkipOwnGame_WrapAround()
    {
        using var g = GameRun.Ready();
        // 0 keeps the order saved by the previous house ad.
        foreach (var (order, game) in new[] { (1, "jellyjump"), (0, "dicedrop"), (5, "stackrunner") })
        {
            // A count of 2 makes the very next game over after the restart show the house ad.
            Pref(g, "CpIntCount", 2);
            // Order 1 yields jellyjump. Skipping the write leaves the order saved by that ad,
            // which yields dicedrop next. Order 5 comes back round to stackrunner.
            if (order > 0) Pref(g, "IntOrder", order);
            // Restarting makes the game load the edited prefs.
            g.Start();
            Assert.Contains("InterstitialCanvas/DownloadImage", GameOver(g));
            Assert.Contains("OpenURL: https://apps.example/android/" + game, g.Send("GameInfo.Open"));
        }
    }

    [Fact]
    public void WatchAdInMenu_Gives25CoinsWithCelebration()
    {
        using var g = GameRun.Ready();
        var o = g.Send("Buttons.WatchAd;show");
        Assert.Contains("Ad: AppLovin reward video shown", o);
        Assert.DoesNotContain("AdMob reward video", o);
        Assert.Contains("Sound: celebrate", o);
        Assert.Contains("menuRubyBalance: 25", o);
        // The newline pins the element name to exactly offers/success, apart from the
        // offers/success80 of the first-time offer.
        Assert.Contains("offers/success\n", o);
    }

    [Fact]
    public void AdsLoadFails_NothingShown_AppLovinVideoClosedEarly_NoReward()
    {
        using (var g = GameRun.Ready("ADS_LOAD_FAILS=1"))
        {
            // Start runs the game anew, so the variable is passed again; three game overs reach
            // the interstitial's turn.
            var o = g.Start("ADS_LOAD_FAILS=1");
            for (int i = 0; i < 3; i++) o += GameOver(g);
            o += g.Send("Buttons.WatchAd;show");
            Assert.DoesNotContain("Ad:", o);
            Assert.Contains("menuRubyBalance: 0", o);
        }
        // Here the video plays but closes early, so it gives no celebration and no coins.
        using (var g = GameRun.Ready("ADS_VIDEO_CLOSED_EARLY=1"))
        {
            var o = g.Send("Buttons.WatchAd;show");
            Assert.Contains("Ad: AppLovin reward video shown", o);
            Assert.DoesNotContain("Sound: celebrate", o);
            Assert.Contains("menuRubyBalance: 0", o);
        }
    }

    [Fact]
    public void RatePrompt_After5Games_LaterAsksAgain5GamesLater_YesOpensStoreOnceAndNeverAsksAgain()
    {
        using var g = GameRun.Ready();
        const string rateUrl = "OpenURL: https://play.google.com/store/apps/details?id=com.example.tabletopper";
        for (int i = 1; i <= 15; i++)
        {
            var o = GameOver(g);
            // The game number and output are added to the failure message to show which game went
            // wrong.
            Assert.True((i == 5 || i == 10) == o.Contains("UIPopUpTitle: RATE"), i + o);
            if (i == 5) Assert.DoesNotContain("OpenURL", g.Send("Notification.ClosePopUp;wait 1"));
            // Regex.Escape keeps the URL's dots and question mark literal; exactly one match means
            // the store opens once.
            if (i == 10) Assert.Single(Regex.Matches(g.Send("Notification.Submit;wait 1"), Regex.Escape(rateUrl)));
            if (i > 10) Assert.DoesNotContain("OpenURL", o);
        }
    }

    [Fact]
    public void Offers_FirstTime80After3Games_Daily25After6Hours()
    {
        // No video is ready, so the watch-ad offer does not take the free offer's place.
        string[] env = { "ADS_LOAD_FAILS=1" };
        // The same variables go to every Start below, so each restarted run also has no video.
        using var g = GameRun.Ready(env);
        for (int i = 1; i <= 3; i++)
            Assert.Equal(i == 3, GameOver(g).Contains("offers/freeOfferButton"));
        var o = g.Send("Buttons.FreeGift;show");
        Assert.Contains("Sound: celebrate", o);
        Assert.Contains("menuRubyBalance: 80", o);
        Assert.Contains("offers/success80", o);

        // A claim time 5 hours back is too recent; 7 hours back below shows the button again. The
        // daily offer adds 25, so 80 becomes 105.
        Pref(g, "DAILY_OFFER_TIME", HoursAgo(5));
        g.Start(env);
        Assert.DoesNotContain("freeOfferButton", g.Send("wait 1;show"));
        Pref(g, "DAILY_OFFER_TIME", HoursAgo(7));
        g.Start(env);
        o = g.Send("wait 1;Buttons.FreeGift;show");
        Assert.Contains("Sound: celebrate", o);
        Assert.Contains("menuRubyBalance: 105", o);
        // The daily timer starts over and the first-time offer is used up.
        g.Start(env);
        Assert.DoesNotContain("freeOfferButton", g.Send("wait 1;show"));
    }

    [Fact]
    public void UnlockCharacter_With100Coins_TakesThemAndUnlocksTheWornSkin()
    {
        using var g = GameRun.Ready();
        // Each GiveTestCurrency adds 25, so three give 75, below the price of 100; the unlock
        // takes nothing.
        var o = g.Send("Buttons.GiveTestCurrency;Buttons.GiveTestCurrency;Buttons.GiveTestCurrency;Buttons.UnloackCharacter;show");
        Assert.Contains("menuRubyBalance: 75", o);
        Assert.DoesNotContain("characterUnlockCelebrationButton", o);
        o = g.Send("Buttons.GiveTestCurrency;Buttons.UnloackCharacter;show");
        Assert.Contains("menuRubyBalance: 0", o);
        Assert.Contains("characterUnlockCelebrationButton", o);
        // The next game's cups wear the new skin in place of the default cup.
        var skin = Regex.Match(g.Send("Buttons.Play;wait 1;show"), @"CupManager/Cup1 \[(\w+)\]").Groups[1].Value;
        Assert.NotEqual("", skin);
        Assert.NotEqual("Classic", skin);
    }

    [Fact]
    public void SoundToggle_OffKeptAcrossRestart_OnClicks_MusicInGameOnly()
    {
        using var g = GameRun.Ready();
        // The first toggle turns sound off, and no click is heard for it.
        Assert.DoesNotContain("Sound:", g.Send("Buttons.ToggleSound"));
        g.Start();
        // After the restart the game over is silent, so the off setting was saved.
        Assert.DoesNotContain("Sound:", GameOver(g));
        var o = g.Send("Buttons.ToggleSound");
        Assert.Contains("Sound: button", o);
        Assert.DoesNotContain("bgSound", o);
        // Background music starts only once a game is played, not in the menu.
        Assert.Contains("Sound: bgSound", g.Send("Buttons.Play;wait 1"));
    }

    [Fact]
    public void Social_SignInFailsShowsError_LeaderboardAchievementsSignIn()
    {
        using var g = GameRun.Ready("SIGN_IN_FAILS=1");
        var o = g.Send("Buttons.Leaderboard;wait 1;show");
        Assert.Contains("Play Games: sign-in failed", o);
        Assert.Contains("UIPopUpDescription: " + Network, o);
        Assert.DoesNotContain("Leaderboard:", o);
        // The failed sign-in was saved as signed out: no sign-in at start, the leaderboard signs in.
        Assert.DoesNotContain("signed in", g.Start());
        o = g.Send("Buttons.Leaderboard;Buttons.Achievement");
        Assert.Contains("Play Games: signed in", o);
        Assert.Contains("Leaderboard:", o);
        Assert.Contains("Achievements: (none unlocked)", o);
        // After the button's sign-in, the next start signs in by itself.
        Assert.Contains("Play Games: signed in", g.Start());
    }

    [Fact]
    public void Share_AfterOneSecond_PrintsShareSheet()
    {
        using var g = GameRun.Ready();
        // Nothing is printed at the tap; the sheet appears only after a second has passed.
        Assert.DoesNotContain("Share:", g.Send("Buttons.Share"));
        Assert.Contains("Share: #Tabletopper | #Tabletopper is so much FUN!!!Download this amazing game! https://game-download.example/get | image 1080x1920",
            g.Send("wait 1"));
    }

    [Fact]
    public void LikeMoreRate_OpenTheirUrls()
    {
        using var g = GameRun.Ready();
        var o = g.Send("Buttons.Like;CrossPromotion.More;Buttons.Rate");
        Assert.Contains("OpenURL: https://www.facebook.com/RalveTro", o);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=DEVELOPER_ID", o);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.tabletopper", o);
    }

    [Fact]
    public void MoreGames_ShowsGames_OpensOne_Closes()
    {
        using var g = GameRun.Ready();
        var o = g.Send("Buttons.MoreGames;wait 1;show");
        Assert.Contains("MoreGamesCanvas/Base/moreText: more", o);
        Assert.Contains("MoreGamesCanvas/Base/Game4", o);
        // The first slot holds the featured game.
        Assert.Contains("OpenURL: https://apps.example/android/jellyjump", g.Send("GameInfo.Open"));
        Assert.DoesNotContain("MoreGamesCanvas", g.Send("CrossPromotion.CloseMoreGamesCanvas;wait 1;show"));
    }

    [Fact]
    public void ExitPopup_NoStays_YesQuits()
    {
        using var g = GameRun.Ready();
        Assert.Contains("UIPopUpTitle: EXIT", g.Send("Buttons.Back;wait 1;show"));
        // Closing the popup keeps the menu and does not quit.
        var o = g.Send("Notification.ClosePopUp;wait 1;show");
        Assert.DoesNotContain("UIPopUpTitle", o);
        Assert.DoesNotContain("Application.Quit", o);
        Assert.Contains("ContextMenu/menuCanvas/play", o);
        Assert.Contains("Application.Quit", g.Send("Buttons.Back;wait 1;Notification.Submit"));
    }

    [Fact]
    public void TestCurrencyButtons_ChangeBalance_DeleteAllResetsOnNextStart()
    {
        // No video, so the scored game over offers no revival.
        string[] env = { "ADS_LOAD_FAILS=1" };
        using var g = GameRun.Ready(env);
        Assert.Contains("menuRubyBalance: 25", g.Send("Buttons.GiveTestCurrency;show"));
        // Removing takes the balance back from 25 to 0.
        Assert.Contains("menuRubyBalance: 0", g.Send("Buttons.RemoveTestCurrency;show"));
        g.Send("Buttons.GiveTestCurrency");
        // One right pick scores 1 point; with no revival offered, the 25 coins stay in the
        // balance.
        var o = GameOver(g, 1);
        Assert.Contains("menuHighScoreValue: 1", o);
        Assert.Contains("menuRubyBalance: 25", o);
        g.Send("Buttons.DeleteAllPlayerPrefs");
        // The cleared prefs only show after a restart, which reads back zero coins and a zero high
        // score.
        o = g.Start(env) + g.Send("show");
        Assert.Contains("menuRubyBalance: 0", o);
        Assert.Contains("menuHighScoreValue: 0", o);
    }

    [Fact]
    public void RemoveAd_BillingUnpaid_ErrorPopupAndAdsStay()
    {
        using var g = GameRun.Ready();
        var o = g.Send("Buttons.RemoveAd;wait 1;show");
        Assert.Contains("UIPopUpDescription: There was a problem during purchase! Please try again.", o);
        // The failed purchase leaves ads on: the banner is back at the next start.
        Assert.Contains("Ad: AdMob banner shown", g.Start());
    }
}

[Collection("InProcess")]
public class ServicesInProcessTests
{
    [Fact]
    public void RecordedRemoveAdPurchase_StopsBannerAndInterstitials_KeepsVideos()
    {
        using var g = GameRun.Ready();
        // The in-process calls read this variable for their data folder, so the recorded purchase
        // lands where the run's next Start reads it.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", g.DataDir);
        Soomla.Store.SoomlaStore.TestRecordPurchase(".removead");
        var o = g.Start();
        // Four game overs cover both the third-game interstitial and the fourth-game house ad;
        // neither appears.
        for (int i = 0; i < 4; i++) o += ServicesTests.GameOver(g);
        Assert.DoesNotContain("Ad:", o);
        Assert.DoesNotContain("InterstitialCanvas", o);
        // The purchase hides only the banner and interstitials; reward videos still play.
        Assert.Contains("Ad: AppLovin reward video shown", g.Send("Buttons.WatchAd"));
    }

    [Fact]
    public void LogOutIsKeptSoTheNextStartDoesNotSignIn()
    {
        using var g = new GameRun(); // no button reaches the static LogOut: the code calls it
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", g.DataDir);
        // The log-out is written to the run's folder, which the next Start reads.
        SocialService.LogOut();
        Assert.DoesNotContain("signed in", g.Start());
    }

    /// <summary>
    /// Sets a non-public instance field declared on the object's own type. A misspelled name makes
    /// GetField return null and throw, and a value of the wrong type makes SetValue throw.
    /// </summary>
    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

    [Fact]
    public void AdManagerStaysInitializedOnASecondCall_EachNewInterstitialKeepsItsEvents()
    {
        var go = new GameObject("AdManager");
        AdManager ads = go.AddComponent<AdManager>();
        AdNetworks networks = go.AddComponent<AdNetworks>();
        AdPriorities priorities = go.AddComponent<AdPriorities>();
        AdMobAd adMob = go.AddComponent<AdMobAd>();
        var priority = new AdPriority();
        // Every ad type lists AdMob as its only network, so each show request goes to the one
        // AdMobAd component.
        foreach (var type in new[] { "banner", "interstitial", "rewardVideo" }) Set(priority, type, new[] { AdNetworkName.AdMob });
        foreach (var id in new[] { "bannerAdId", "interstitialAdId", "rewardAdId" }) Set(adMob, id, new Id());
        Set(priorities, "android", priority);
        Set(networks, "adNetworks", new List<AdNetwork> { adMob });
        Set(ads, "adNetworks", networks);
        Set(ads, "adPriorities", priorities);
        int closed = 0;
        Action<AdNetwork, AdType> onClose = (n, t) => closed++;
        // OnCloseAd is static and shared across tests, so the handler is removed before the test
        // ends.
        AdManager.OnCloseAd += onClose;
        AdManager.Initialize();
        // The second Initialize must leave the manager working, which the checks below confirm.
        AdManager.Initialize();
        Assert.True(AdManager.IsAvailableRewardVideo());
        for (int i = 0; i < 3; i++) Assert.True(AdManager.ShowInterstitialAd());
        // Three closes for three interstitials show that each new interstitial still raises the
        // close event.
        Assert.Equal(3, closed);
        AdManager.OnCloseAd -= onClose;
        UnityEngine.Object.Destroy(go);
        // Unity defers Destroy until the frame ends, so one frame removes the object before the
        // next test.
        EngineHost.Frame();
    }
}
