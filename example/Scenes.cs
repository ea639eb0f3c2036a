/*
 * Registers one builder per scene index with EngineHost. Each load clears the root list, runs the
 * builder, and then fills every root it made. Builders create objects through Go and Add, which
 * record parentless objects as roots. They wire fields by hand or with SceneFill.Under and Set and
 * leave the rest to the fill. Inside a builder the order matters: a field must be made with Under
 * before its object can parent later fields. Menu also builds five skin prefabs that stay out of
 * the roots and become assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.ralvetro.services.AdManager;

/// <summary>
/// The four scenes (0 menu and game, 1 shop, 2 language, 3 fortune wheel) built in code, as the
/// scene files would hold them. Fields the builders leave null are filled by SceneFill.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Roots of the scene being built, shared by all builders and cleared at each load.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        Action[] builders = { Menu, Shop, Language, Wheel };
        for (int i = 0; i < builders.Length; i++)
        {
            // A fresh local each iteration, so each registered lambda keeps its own builder.
            var build = builders[i];
            EngineHost.RegisterScene(i, () =>
            {
                roots.Clear();
                build();
                // Filling runs after the whole builder, so fields set by hand are kept.
                foreach (var go in roots) SceneFill.Fill(go);
            });
        }
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        else roots.Add(go);
        // Inactive objects are still built and filled, but Program's Active walk skips them.
        if (!active) go.SetActive(false);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Go(name, parent, active).AddComponent<T>();

    static void Menu()
    {
        // Kept across loads; DontDestroy comes first, so a rebuilt copy is destroyed at once.
        var services = Go("Services");
        services.AddComponent<DontDestroy>();

        var nav = Add<Navigation>("Navigation", services);
        // The canvas must exist first, because loadingPanel is made under it next.
        SceneFill.Under(nav, nav.gameObject, "canvas");
        SceneFill.Under(nav, nav.canvas.gameObject, "loadingPanel");
        nav.canvas.gameObject.SetActive(false);

        var note = Add<Notification>("Notification", services);
        SceneFill.Under(note, note.gameObject, "canvas");
        SceneFill.Under(note, note.canvas, "NotificationPanel", "UIParentPopUp", "UIParentProgressBar");
        SceneFill.Under(note, note.UIParentPopUp, "UIPopUpTitle", "UIPopUpDescription", "UIRateImage", "UIRevivalImage",
            "UISuccessImage", "UIErrorImage", "UIPAUSEImage", "UISound");
        SceneFill.Under(note, note.UIParentProgressBar, "UIProgressBarLoading", "UIProgressBarPanel");
        // Five buttons, but only the first three get a Text.
        note.buttons = new GameObject[5];
        note.buttonTexts = new Text[3];
        for (int i = 0; i < 5; i++)
        {
            note.buttons[i] = Go("Button" + i, note.UIParentPopUp);
            if (i < 3) note.buttonTexts[i] = Add<Text>("Text", note.buttons[i]);
        }
        note.UIParentProgressBar.SetActive(false);
        note.canvas.SetActive(false);

        Add<SoundManager>("SoundManager", services);

        var ads = Add<AdManager>("AdManager", services);
        var networks = Add<AdNetworks>("AdNetworks", ads.gameObject);
        var adMob = Add<AdMobAd>("AdMob", networks.gameObject);
        // Set reaches non-public fields because Field searches with non-public flags.
        SceneFill.Set(adMob, "networkName", AdNetworkName.AdMob);
        var priorities = Add<AdPriorities>("AdPriorities", ads.gameObject);
        SceneFill.Set(networks, "adNetworks", new List<AdNetwork> { adMob, Add<AppLovinAd>("AppLovin", networks.gameObject) });
        // Each platform gets its own AdPriority instance with the same order. Reward videos, for
        // example, try Applovin and then AdMob.
        foreach (var platform in new[] { "android", "ios" })
        {
            var priority = new AdPriority();
            SceneFill.Set(priority, "banner", new[] { AdNetworkName.AdMob });
            SceneFill.Set(priority, "interstitial", new[] { AdNetworkName.AdMob, AdNetworkName.Applovin });
            SceneFill.Set(priority, "rewardVideo", new[] { AdNetworkName.Applovin, AdNetworkName.AdMob });
            SceneFill.Set(priorities, platform, priority);
        }
        SceneFill.Set(ads, "adNetworks", networks);
        SceneFill.Set(ads, "adPriorities", priorities);

        Add<AdExpert>("AdExpert", services);

        // Awake finds these children by name.
        var cross = Add<CrossPromotion>("CrossPromotion", services);
        cross.bundleId = "com.example.tabletopper";
        var interstitial = Go("InterstitialCanvas", cross.gameObject);
        Add<Image>("BG", interstitial);
        Add<RawImage>("DownloadImage", interstitial).gameObject.AddComponent<GameInfo>();
        Add<Image>("Close", interstitial);
        // MoreGamesCanvas starts inactive, and its Base child holds the text and the five slots.
        var moreBase = Go("Base", Go("MoreGamesCanvas", cross.gameObject, false));
        cross.moreText = Add<Text>("moreText", moreBase);
        cross.creativeImages = new RawImage[5];
        var slots = new List<CrossPromotion.MoreGames>();
        for (int i = 0; i < 5; i++)
        {
            cross.creativeImages[i] = Add<RawImage>("Game" + i, moreBase);
            cross.creativeImages[i].gameObject.AddComponent<GameInfo>();
            // One MoreGames entry per image, five of each.
            slots.Add(new CrossPromotion.MoreGames());
        }
        SceneFill.Set(cross, "moreGamesList", slots);

        Add<SocialService>("SocialService", services);
        Add<RateApp>("RateApp", services);

        // The skins: prefabs named by store id, each with its mesh on characterView.
        var purchases = Add<PurchaseManager>("PurchaseManager", services);
        string[] skins = { "Classic", "Wooden", "Golden", "Glass", "Stone" };
        purchases.purchaseableItems = new GameObject[skins.Length];
        for (int i = 0; i < skins.Length; i++)
        {
            var item = Go("cup_" + i);
            // Keeps the prefab out of this scene's root fill. It is filled by its own call and
            // then made an asset.
            roots.Remove(item);
            var data = item.AddComponent<PlayerData>();
            item.AddComponent<Button>();
            data.index = i;
            data.storeId = item.name;
            var price = Add<Text>("priceHolder", item);
            price.text = GlobalData.ItemPrice.ToString();
            data.priceHolder = price.gameObject;
            var skinName = Add<Text>("nameHolder", item);
            skinName.text = skins[i];
            data.nameHolder = skinName.gameObject;
            data.locker = Go("locker", item);
            data.characterView = Go("characterView", item);
            data.characterView.AddComponent<MeshFilter>().mesh = new Mesh { name = skins[i] };
            // Filled here because the roots' Fill never reaches it.
            SceneFill.Fill(item);
            EngineHost.MakeAsset(item);
            purchases.purchaseableItems[i] = item;
        }

        Add<Manage>("Manage");

        var menu = Add<ContextMenu>("ContextMenu");
        SceneFill.Under(menu, menu.gameObject, "menuCanvas", "gameCanvas");
        var menuCanvas = menu.menuCanvas.gameObject;
        SceneFill.Under(menu, menuCanvas, "bg", "logo", "top", "hsHolder", "gameOverScore", "ScoreMenu", "RubyInfoMenu",
            "priodicRevival", "offers", "unlockCharacter", "buttom", "rubyInfoMenuAnimator");
        // The play button animates its RectTransform when pressed.
        menu.play = new GameObject("play");
        // Adding a RectTransform replaces the plain Transform. The same reference goes to
        // ButtonAnimation.
        var playRect = menu.play.AddComponent<RectTransform>();
        // Made without Go, so it is parented by hand. As a child of menuCanvas, it is still filled
        // through the ContextMenu root.
        playRect.SetParent(menuCanvas.transform, false);
        menu.play.AddComponent<ButtonAnimation>().rect = playRect;
        SceneFill.Under(menu, menu.play, "playImage");
        SceneFill.Under(menu, menu.top, "menuRubyBalance");
        SceneFill.Under(menu, menu.gameOverScore, "menuScoreValue");
        SceneFill.Under(menu, menu.hsHolder, "menuHighScoreValue", "hsParticle");
        SceneFill.Under(menu, menu.buttom, "UISound");
        SceneFill.Under(menu, menu.gameCanvas.gameObject, "gameRubyInfo", "gamePlayScore", "pause", "tutorial");
        SceneFill.Under(menu, menu.gameRubyInfo, "UIRuby", "gameRubyBalance");
        menu.tutorial.SetActive(false);

        Add<ScoreManager>("ScoreManager");
        var gamePlay = Add<GamePlay>("GamePlay");

        var cupManager = Add<CupManager>("CupManager");
        // Cup i takes locations[i] and xs[i]: Cup1 is LEFT at -0.5, Cup4 FAR_LEFT at -1, and Cup5
        // FAR_RIGHT at 1. Only Cup1 to Cup3 start active.
        LOCATIONS[] locations = { LOCATIONS.LEFT, LOCATIONS.MIDDLE, LOCATIONS.RIGHT, LOCATIONS.FAR_LEFT, LOCATIONS.FAR_RIGHT };
        float[] xs = { -0.5f, 0, 0.5f, -1, 1 };
        cupManager.cups = new Cup[5];
        for (int i = 0; i < 5; i++)
        {
            var cup = cupManager.cups[i] = Add<Cup>("Cup" + (i + 1), cupManager.gameObject, i < 3);
            cup.transform.localPosition = new Vector3(xs[i], 0, 0);
            cup.location = locations[i];
            cup.cupMeshFilter = cup.gameObject.AddComponent<MeshFilter>();
            var box = cup.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(0.4f, 0.5f, 0.4f);
            var click = cup.gameObject.AddComponent<ButtonSprite>();
            click.boxCollider = box;
            click.onClick = new UnityEvent();
            // cup is declared inside the loop, so each listener picks its own cup.
            click.onClick.AddListener(() => gamePlay.Pick(cup));
        }

        Add<Ball>("Ball");

        var camera = Go("MainCamera");
        // The tag lets Camera.main find this camera, which Tap relies on.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<CameraMove>();

        var incentive = Add<IncentiveService>("IncentiveService");
        // The menu's offers and unlockCharacter objects already exist from the earlier Under, so
        // they can parent these fields.
        SceneFill.Under(incentive, menu.offers, "watchAdButton", "freeOfferButton", "success", "success80");
        SceneFill.Under(incentive, menu.unlockCharacter, "characterOfferButton", "characterUnlockCelebrationButton", "itemMeshFilter");
        incentive.characterOfferButton.SetActive(false);
        incentive.characterUnlockCelebrationButton.SetActive(false);

        Add<AdServer>("AdServer");
        Add<Buttons>("Buttons");

        var update = Add<NewUpdateInfo>("NewUpdateInfo");
        SceneFill.Under(update, update.gameObject, "UpdateInfo");
        SceneFill.Under(update, update.UpdateInfo, "UpdatePanel");

        var toggler = Add<UIButtonSetToggler>("UIButtonSetToggler");
        SceneFill.Under(toggler, toggler.gameObject, "set1", "set2");
        // set1 starts shown and set2 hidden.
        toggler.set2.SetActive(false);

        var pools = Go("Pools");
        pools.AddComponent<ObjectPool>();
        pools.AddComponent<ObjectPoolExtended>();
        pools.AddComponent<Actions>();
    }

    static void Shop()
    {
        var shop = Add<PurchaseSceneManager>("PurchaseSceneManager");
        SceneFill.Under(shop, shop.gameObject, "itemHolder");
        shop.itemHolder.AddComponent<Canvas>();
        Add<CharacterRotation>("CharacterRotation");
        Add<Buttons>("Buttons");
    }

    static void Language()
    {
        Add<Buttons>("Buttons");
    }

    static void Wheel()
    {
        var wheel = Add<FortuneWheel>("FortuneWheel");
        wheel.selectedColor = Color.white;
        // A push of about 3000 deg/s dies away in about 4 s.
        wheel.rb = Add<Rigidbody2D>("Wheel", wheel.gameObject);
        wheel.rb.angularDrag = 2;
        // Eight parts 45° apart: Part10 at 0°, Part20 at 45°, up to Part75 at 315°.
        float[] values = { 10, 20, 50, 100, 25, 200, 15, 75 };
        for (int i = 0; i < values.Length; i++)
        {
            var part = Add<WheelPart>("Part" + values[i], wheel.rb.gameObject);
            part.transform.localEulerAngles = new Vector3(0, 0, i * 360f / values.Length);
            part.value = values[i];
            // Bits of i pick red, green and blue, each 0.2 or 1. For example, i = 5 (binary 101)
            // gives (1, 0.2, 1).
            part.color = new Color((i & 1) * 0.8f + 0.2f, (i >> 1 & 1) * 0.8f + 0.2f, (i >> 2 & 1) * 0.8f + 0.2f);
            part.sprite = part.gameObject.AddComponent<SpriteRenderer>();
            part.sprite.color = part.color;
        }
        SceneFill.Under(wheel, wheel.gameObject, "UIResult");
        SceneFill.Under(wheel, wheel.UIResult, "UIResultPanel", "UIResultValue");
        // The result panel starts scaled to zero.
        wheel.UIResult.transform.localScale = Vector3.zero;
        Add<Buttons>("Buttons");
    }
}
