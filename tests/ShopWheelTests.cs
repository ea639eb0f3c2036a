/*
 * Drives the shop, fortune wheel, language screen and button-set toggler through GameRun command
 * batches, then reads single values out of the show listing with Val. Coins and Repeat build the
 * command strings: GiveTestCurrency adds 25 coins each time, and the prices and balances asserted
 * here follow from that. ShopWheelInProcessTests build GameObjects directly and advance time with
 * EngineHost.Frame, so they join the InProcess collection and each destroys what it made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop, the fortune wheel, the language screen and the button-set toggler, through the host.</summary>
public class ShopWheelTests
{
    /// <summary>
    /// Repeat puts a semicolon before each command so the result can be appended to a batch;
    /// Coins(2) gives ";Buttons.GiveTestCurrency;Buttons.GiveTestCurrency" (50 coins), and n = 0
    /// gives an empty string.
    /// </summary>
    static string Coins(int n) => Repeat("Buttons.GiveTestCurrency", n);
    static string Repeat(string cmd, int n) => string.Concat(Enumerable.Repeat(";" + cmd, n));
    /// <summary>
    /// The path is used as a regex, so callers may pass a pattern such as cup_\d. The first match
    /// is returned, read to its line end and trimmed, or "" when the path is absent.
    /// </summary>
    static string Val(string show, string path) => Regex.Match(show, "/" + path + ": (.*)").Groups[1].Value.Trim();

    [Fact]
    public void ShopBrowsesSkinsShowsPricesSelectsOwnedOnesAndKeepsBillingInForce()
    {
        using var g = new GameRun();
        // The menu's unlock gives and selects a skin X, so the shop opens on it.
        var s = g.Send("Buttons.CancelUpdateInfo" + Coins(4) + ";Buttons.UnloackCharacter;wait 1" + Coins(3) + ";Buttons.PurchasePage;wait 2;show");
        // x is the cup that shows a name on opening, and y is another cup, 2 when x is 1 and 1
        // otherwise.
        int x = int.Parse(Regex.Match(s, @"cup_(\d)/nameHolder").Groups[1].Value), y = x == 1 ? 2 : 1;
        Assert.NotEqual(0, x);
        Assert.DoesNotContain("priceHolder", s);
        Assert.Equal("75", Val(s, "currencyInfo"));
        Assert.Contains("PurchaseSceneManager/watchAdButton", s);
        // The drag moves the view from cup x to cup y: with x = 3 and y = 1 it is 640, and the
        // next drag of 320 reaches cup 0.
        s = g.Send($"drag {320 * (x - y)};wait 1;show");
        Assert.Equal("100", Val(s, $"cup_{y}/priceHolder"));
        Assert.Contains($"cup_{y}/locker", s);
        s = g.Send($"drag {320 * y};wait 1;show");
        Assert.Equal("Classic", Val(s, "cup_0/nameHolder"));
        Assert.DoesNotContain("priceHolder", s);
        s = g.Send("Buttons.RemoveAd;wait 1;show");
        Assert.Equal("There was a problem during purchase! Please try again.", Val(s, "UIPopUpDescription"));
        Assert.Contains("PurchaseSceneManager/removeAdButton", s);
        // Submit closes the error popup before the restore button is pressed.
        Assert.Equal("Restored all items!", Val(g.Send("Notification.Submit;wait 1;Buttons.RestorePurchase;wait 1;show"), "UIPopUpDescription"));
        s = g.Send("Notification.Submit;wait 1;Buttons.WatchAd;wait 1;show");
        Assert.Contains("Sound: celebrate", s);
        // The shop's video adds 25 to the 75 and then hides its button.
        Assert.Equal("100", Val(s, "currencyInfo"));
        Assert.DoesNotContain("watchAdButton", s);
        Assert.Contains("Scene 0", g.Send("Buttons.Back;wait 2;show"));
        // The next run wears the selected cup (PurchaseManager loads its saved index), so the shop opens on it.
        g.Start();
        // The pattern matches whichever cup shows a name, and here it must be the Classic cup 0,
        // browsed to above.
        Assert.Equal("Classic", Val(g.Send("Buttons.PurchasePage;wait 2;show"), @"cup_\d/nameHolder"));
    }

    [Fact]
    public void LanguageScreenOpensAndGoesBack()
    {
        using var g = new GameRun();
        Assert.Contains("Scene 2", g.Send("Buttons.Language;wait 2;show"));
        Assert.Contains("Scene 0", g.Send("Buttons.Back;wait 2;show"));
    }

    [Fact]
    public void WheelSpinsForOneHundredOnlyOncePaysTheShownPrizeAndCloses()
    {
        using var g = new GameRun();
        var s = g.Send("Buttons.CancelUpdateInfo;Buttons.IncentiveWheel;wait 1;FortuneWheel.RotateWheel;wait 1;show");
        // With no coins the spin is refused with this sound and the balance stays 0.
        Assert.Contains("Sound: notEnoughRuby", s);
        Assert.DoesNotContain("Fortune_Wheel_Played", s);
        Assert.Equal("0", Val(s, "UIBalance"));
        // A second tap while the wheel turns takes nothing more.
        s = g.Send("Buttons.Back;wait 1" + Coins(9) + ";Buttons.IncentiveWheel;wait 1;FortuneWheel.RotateWheel;FortuneWheel.RotateWheel;show");
        Assert.Single(Regex.Matches(s, "Fortune_Wheel_Played"));
        Assert.Equal("125", Val(s, "UIBalance"));
        // Seven seconds let the wheel stop and show its result.
        s = g.Send("wait 7;show");
        Assert.Contains("Sound: wheelStopRotation", s);
        int prize = int.Parse(Val(s, "UIResultValue"));
        // The prize must be one of these eight values, and the balance grows by exactly that
        // prize.
        Assert.Contains(prize, new[] { 10, 20, 50, 100, 25, 200, 15, 75 });
        Assert.Equal((125 + prize).ToString(), Val(s, "UIBalance"));
        // Once the result is closed, Escape leaves the wheel instead of closing the result.
        Assert.Contains("Scene 0", g.Send("FortuneWheel.CloseResult;wait 1;key Escape;wait 1;show"));
    }

    [Fact]
    public void ButtonSetTogglerSwapsTheSets()
    {
        using var g = new GameRun();
        var s = g.Send("UIButtonSetToggler.ToggleButton;wait 1;show");
        Assert.Contains("UIButtonSetToggler/set2", s);
        Assert.DoesNotContain("UIButtonSetToggler/set1", s);
        s = g.Send("UIButtonSetToggler.ToggleButton;wait 1;show");
        Assert.Contains("UIButtonSetToggler/set1", s);
        Assert.DoesNotContain("UIButtonSetToggler/set2", s);
    }

    [Fact]
    public void UnlockTakesThePriceOnlyForASkinNotYetOwned()
    {
        using var g = new GameRun();
        Assert.Equal("75", Val(g.Send("Buttons.CancelUpdateInfo" + Coins(3) + ";Buttons.UnloackCharacter;show"), "menuRubyBalance"));
        // 500 coins: four unlocks of a new skin each, the fifth finds none left and takes nothing.
        var s = g.Send(Coins(17) + Repeat("Buttons.UnloackCharacter", 5) + ";show");
        Assert.Equal("100", Val(s, "menuRubyBalance"));
        // With no locker left in the shop, the four unlocks own every skin that was locked.
        Assert.DoesNotContain("locker", g.Send("Buttons.PurchasePage;wait 2;show"));
    }
}

/// <summary>Helpers the host cannot reach, built with the engine stand-in.</summary>
[Collection("InProcess")]
public class ShopWheelInProcessTests
{
    /// <summary>
    /// Advances the engine n frames, which runs coroutines and updates.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

    [Fact]
    public void ButtonAnimationShrinksWhilePressed()
    {
        var go = new GameObject("button");
        var a = go.AddComponent<ButtonAnimation>();
        a.rect = go.AddComponent<RectTransform>();
        // The first frame runs before the press.
        Frames(1);
        a.OnPointerDown(null);
        Frames(60);
        // Within 60 frames the scale settles at 0.85, compared to two decimal places; the release
        // brings it back to 1.
        Assert.Equal(0.85f, a.rect.localScale.x, 2);
        a.OnPointerUp(null);
        Frames(60);
        Assert.Equal(1f, a.rect.localScale.x, 2);
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void ActionsAndExtensionsReachTheirTargetsThenCallBack()
    {
        var go = new GameObject("tweened");
        var mono = go.AddComponent<Actions>();
        var sr = go.AddComponent<SpriteRenderer>();
        int done = 0;
        // These three tweens each take 0.5 s and call back once at the end.
        mono.StartCoroutine(Actions._Move(go, new Vector3(3, 4, 0), 0.5f, () => done++));
        mono.StartCoroutine(Actions._ZoomTo(go, Vector3.one * 2, 0.5f, () => done++));
        mono.StartCoroutine(Actions._FadeTo(go, 0f, 0.5f, () => done++));
        Frames(20);
        // None has finished after 20 frames but all have after 40, so 0.5 s falls between the two
        // counts here.
        Assert.Equal(0, done);
        Frames(20);
        Assert.Equal(3, done);
        Assert.Equal(new Vector3(3, 4, 0), go.transform.localPosition);
        Assert.Equal(Vector3.one * 2, go.transform.localScale);
        Assert.Equal(0f, sr.color.a);
        // The extension moves from (0,0,0) to (1,2,3) and fades alpha from 0.5 to 0.25, bringing
        // the count to 5.
        go.transform.Move(mono, 0.5f, Vector3.zero, new Vector3(1, 2, 3), () => done++);
        sr.FadeAlpha(mono, 0.5f, 0f, 0.25f, () => done++);
        Frames(40);
        Assert.Equal(5, done);
        Assert.Equal(new Vector3(1, 2, 3), go.transform.localPosition);
        Assert.Equal(0.25f, sr.color.a);
        // Rotations, shakes and moves of a body start from where the object is; a Graphic fades.
        var target = new GameObject("target");
        Quaternion Aim(Vector3 at)
        {
            go.transform.position = at;
            target.transform.position = at + Vector3.right;
            go.transform.rotation = Quaternion.identity;
            // Each call turns the object in place, so 30 calls from the same start with the same
            // offset should give one rotation.
            for (int i = 0; i < 30; i++) Actions.RotateAgainstTarget(go, target);
            return go.transform.rotation;
        }
        // Equal results at two positions show the rotation depends only on the target's offset,
        // not on where the object stands.
        Assert.Equal(Aim(Vector3.zero), Aim(new Vector3(0, 10, 0)));
        go.transform.rotation = Quaternion.Euler(0, 0, 30);
        // Turning from 30° by 45° must end at 75° on z.
        mono.StartCoroutine(Actions._RotateBy(go, new Vector3(0, 0, 45), 0.25f));
        var start = go.transform.localPosition = new Vector3(5, 5, 0);
        // The shake moves around the start point and must come back to it exactly.
        mono.StartCoroutine(Actions._DoShake(go, 0.5f, 0.2f, 10f, () => done++));
        var parent = new GameObject("parent");
        parent.transform.position = new Vector3(10, 0, 0);
        var body = new GameObject("body").AddComponent<Rigidbody>();
        // The body sits at the parent's origin, so its world x starts at 10; the move targets
        // world x 12.
        body.transform.SetParent(parent.transform, false);
        mono.StartCoroutine(Actions._MoveRigidBody(body, new Vector3(12, 0, 0), 0.5f));
        var raw = new GameObject("raw").AddComponent<RawImage>();
        mono.StartCoroutine(Actions._FadeTo(raw, 0f, 0.25f, () => done++));
        Frames(15);
        // Halfway through, the shake is off the start by a small amount and the body is between
        // 10.5 and 11.5.
        Assert.InRange((go.transform.localPosition - start).magnitude, 0.001f, 0.3f);
        Assert.InRange(body.transform.position.x, 10.5f, 11.5f);
        Frames(30);
        // The shake and the RawImage fade add two callbacks to the earlier five.
        Assert.Equal(7, done);
        Assert.Equal(75f, go.transform.rotation.eulerAngles.z, 2);
        Assert.Equal(start, go.transform.localPosition);
        Assert.Equal(12f, body.transform.position.x, 3);
        Assert.Equal(0f, raw.color.a);
        foreach (var o in new[] { go, target, parent, raw.gameObject }) UnityEngine.Object.Destroy(o);
    }

    [Fact]
    public void PoolsReuseInactiveObjects()
    {
        var root = new GameObject("pools");
        GameObject coin = new GameObject("Coin"), gem = new GameObject("Gem");
        var list = new List<GameObject>();
        var pool = root.AddComponent<ObjectPool>();
        // Preloading one coin adds a single entry to the list.
        ObjectPool.PreloadObjects(1, coin, root.transform, list);
        // A request for the coin prefab gets back the preloaded inactive entry.
        Assert.Same(list[0], pool.GetObject(coin, root.transform, list));
        // The inactive coin is not handed out for another prefab; a new object named Gem is made.
        Assert.Equal("Gem", pool.GetObject(gem, root.transform, list).name);
        list[0].SetActive(true);
        // With the coin active, a third object is made, so the list holds coin, Gem and a new
        // coin.
        Assert.NotSame(list[0], pool.GetObject(coin, root.transform, list));
        Assert.Equal(3, list.Count);
        // The extended pool reuses any inactive entry, whatever prefab it came from.
        var bonus = new GameObject("Bonus").AddComponent<BonusScorePoolObject>();
        var other = new GameObject("Other").AddComponent<BonusScorePoolObject>();
        var bonuses = new List<BonusScorePoolObject>();
        var ext = root.AddComponent<ObjectPoolExtended>();
        ObjectPoolExtended.PreloadObjects(1, bonus, root.transform, bonuses);
        // The extended pool hands out the inactive entry even though it came from another prefab.
        Assert.Same(bonuses[0], ext.GetObject(other, root.transform, bonuses));
        bonuses[0].SetActive(true);
        // Once that entry is active, a new one is made, giving two entries.
        Assert.NotSame(bonuses[0], ext.GetObject(other, root.transform, bonuses));
        Assert.Equal(2, bonuses.Count);
        foreach (var o in new[] { root, coin, gem, bonus.gameObject, other.gameObject }) UnityEngine.Object.Destroy(o);
    }

    [Fact]
    public void GameInfoOpensAppUrlElseAndroidUrl()
    {
        var info = new GameObject("game").AddComponent<GameInfo>();
        info.appUrl = "market://details?id=a";
        info.androidUrl = "https://play.example/a";
        var output = new StringWriter();
        var console = Console.Out;
        // Open prints its URL to the console, so output is captured and restored in finally for
        // the tests that follow.
        Console.SetOut(output);
        try
        {
            info.Open();
            info.appUrl = "";
            // An empty appUrl makes Open use androidUrl.
            info.Open();
        }
        finally { Console.SetOut(console); }
        // The last line ends with a newline, so the split leaves a final empty string.
        Assert.Equal(new[] { "OpenURL: market://details?id=a", "OpenURL: https://play.example/a", "" }, output.ToString().Split(Environment.NewLine));
        UnityEngine.Object.Destroy(info.gameObject);
    }
}
