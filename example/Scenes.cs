// The host's scenes, built in code as the game's code expects them: 0 the preloader, 1 the root
// (kept across loads), 2 and 3 the two level maps, each also the other's neighbour chunk.
// Art is blank placeholders.
using System;
using System.Linq;
using Pathfinding;
using PathologicalGames;
using PrilaTec.Cheats;
using SmartLocalization.Editor;
using brisaVik.BundleEditor;
using brisaVik.Weapons;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every scene in code through builder delegates handed to Engine, with one shared sprite
/// and physic material used across them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene indexes; 2 and 3 are built by the same BuildMap, each passing the other as its
    /// neighbour.
    /// </summary>
    public const int Preloader = 0, Root = 1, FirstMap = 2, SecondMap = 3;
    /// <summary>
    /// The ground object's layer; DropToGround masks its raycast with 1 &lt;&lt; 8, which is 256,
    /// so it only hits this layer.
    /// </summary>
    const int GroundLayer = 8;

    /// <summary>
    /// Shared by every level button's sprite states, next to fresh sprites made per state.
    /// </summary>
    static readonly Sprite sprite = new Sprite();
    /// <summary>
    /// The same instance goes on the car's collider and into the sound binding in BuildRoot.
    /// </summary>
    static readonly PhysicMaterial metal = new PhysicMaterial("Metal");

    public static void Register()
    {
        // Only records builders; Program calls this before Engine.LoadScene, so the builders must
        // be registered before any scene loads.
        Engine.SetScene(Preloader, BuildPreloader);
        Engine.SetScene(Root, BuildRoot);
        Engine.SetScene(FirstMap, () => BuildMap(FirstMap, SecondMap));
        Engine.SetScene(SecondMap, () => BuildMap(SecondMap, FirstMap));
    }

    // ---------- building blocks

    static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3))
    {
        // Parenting with worldPositionStays false and then setting localPosition makes the
        // position relative to the parent; a null parent gives a root object.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static Transform Tr(Object o)
    {
        // Accepts a GameObject or any Component, so callers can pass either as a parent; null
        // yields null, which makes Ui create a root object.
        return o is GameObject ? ((GameObject)o).transform : o != null ? ((Component)o).transform : null;
    }

    static GameObject Ui(string name, Object parent, bool active = true)
    {
        // Passing RectTransform to the constructor gives the object a RectTransform from the
        // start, as UI components need.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(Tr(parent), false);
        // Set after parenting; panels pass false so they and all their children start inactive in
        // the hierarchy, hidden from Host's Find and Print until shown.
        go.SetActive(active);
        return go;
    }

    static T Panel<T>(Object parent, string name) where T : MenuPanel
    {
        return Ui(name, parent, false).AddComponent<T>();
    }

    static Text Label(Object parent, string name, string key = null)
    {
        Text text = Ui(name, parent).AddComponent<Text>();
        // Only keyed labels get LocalizedText; others keep whatever text the caller sets.
        if (key != null) text.gameObject.AddComponent<LocalizedText>().localizedKey = key;
        return text;
    }

    static Button Btn(Object parent, string name, params UnityAction[] calls)
    {
        return Btn<Button>(parent, name, calls);
    }

    static T Btn<T>(Object parent, string name, params UnityAction[] calls) where T : Button
    {
        GameObject go = Ui(name, parent);
        T button = go.AddComponent<T>();
        button.image = go.AddComponent<Image>();
        // Listeners are added in argument order, so a click calls them in that order.
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
        return button;
    }

    static Slider Bar(Object parent, string name)
    {
        return Ui(name, parent).AddComponent<Slider>();
    }

    static ToggleGroupExt Toggles(Object parent, string name, params string[] names)
    {
        GameObject go = Ui(name, parent);
        ToggleGroupExt ext = go.AddComponent<ToggleGroupExt>();
        // Each child Toggle joins whatever ToggleGroup sits on the group object once
        // ToggleGroupExt has been added.
        foreach (string n in names) Ui(n, go.transform).AddComponent<Toggle>().group = go.GetComponent<ToggleGroup>();
        return ext;
    }

    static AudioClip Clip(string name, float seconds = 1f)
    {
        // Mono, 44100 samples a second, not streamed: the default second is 44100 samples, and a
        // 90 second music clip is 3,969,000.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static Material Mat(string name)
    {
        return new Material(Shader.Find(name));
    }

    static T Prefab<T>(string name, params Type[] types) where T : Component
    {
        // The extra component types are added before T, so T's component is always the last one on
        // the prefab.
        GameObject go = Engine.Prefab(new GameObject(name));
        foreach (Type type in types) go.AddComponent(type);
        return go.AddComponent<T>();
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static void Look(GameObject go, string material)
    {
        // An empty mesh with a material found by shader name; Prop uses the prop's own name as
        // that shader name.
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(material);
    }

    // ---------- scene 0

    static void BuildPreloader()
    {
        GameObject canvas = Ui("PreloaderCanvas", null);
        canvas.AddComponent<Canvas>();
        Preloader preloader = canvas.AddComponent<Preloader>();
        // Preloader gets its slider, text and title as children of its own canvas object.
        preloader.singleBinary = true;
        preloader.progressSlider = Bar(canvas.transform, "PreloaderProgress");
        preloader.progressText = Label(canvas.transform, "PreloaderText");
        Label(canvas.transform, "PreloaderTitle").text = "Loading";
    }

    // ---------- scene 1

    static void BuildRoot()
    {
        // Every later object of this scene hangs under this root's transform.
        GameRoot root = new GameObject("GameRoot").AddComponent<GameRoot>();
        Transform t = root.transform;

        // sound
        SoundManager sound = Obj("Sound", t).AddComponent<SoundManager>();
        // Four music clips, Music0 to Music3, 90 seconds each.
        sound.musicClips = Enumerable.Range(0, 4).Select(i => Clip("Music" + i, 90f)).ToArray();
        sound.defaultCollisionSounds = new[] { Clip("Hit") };
        sound.soundBinding = new[] { new SoundManager.MaterialSound { material = metal, sounds = new[] { Clip("MetalHit") } } };
        // One binding per SoundClipTypes value, each with a single clip named after the value, so
        // no value is left without a clip.
        sound.soundClipBindings = ((SoundManager.SoundClipTypes[])Enum.GetValues(typeof(SoundManager.SoundClipTypes)))
            .Select(type => new SoundManager.SoundClipBinding { type = type, audioClips = new[] { Clip(type.ToString()) } }).ToArray();
        sound.musicMixer = new AudioMixer();
        sound.sfxMixer = new AudioMixer();
        sound.levelupSound = Clip("LevelUp");
        sound.audioFollower = Obj("AudioListener", t).AddComponent<AudioListenerFollower>();
        sound.audioFollower.gameObject.AddComponent<AudioSource>();
        root.sound = sound;

        // game, pool, extensions
        GameObject gameObject = Obj("Game", t);
        // GameManager and its default SpawnPool live on the same Game object as the extensions
        // below.
        root.game = gameObject.AddComponent<GameManager>();
        root.game.defaultSpawnPool = gameObject.AddComponent<SpawnPool>();
        gameObject.AddComponent<TimeExtension>();
        gameObject.AddComponent<GiftExtension>().allowFreeGift = true;
        MissionsExtension missions = gameObject.AddComponent<MissionsExtension>();
        // after the missions, so that a mission made at a race's end is on that race's end screen
        RaceyTrackExtension gameplay = gameObject.AddComponent<RaceyTrackExtension>();
        gameObject.AddComponent<LocalNotificationsExtension>();
        gameObject.AddComponent<MissionManager>();
        // These three scoring types match the objectType strings given to traffic cars, props and
        // pedestrians in BuildMap.
        missions.missions = new[]
        {
            new MissionsExtension.MissionData { scoringObjectType = "traffic", itemRate = 10, label = "Menu.MissionTraffic" },
            new MissionsExtension.MissionData { scoringObjectType = "props", itemRate = 15, label = "Menu.MissionProps" },
            new MissionsExtension.MissionData { scoringObjectType = "pedestrians", itemRate = 20, label = "Menu.MissionPedestrians" }
        };
        gameplay.pickups = new[] { new RaceyTrackExtension.PickupGroup { pickupGroup = RaceyTrackExtension.PickupGroupType.None, total = 2 } };
        DistanceAchievement distance = Obj("Achievements", gameObject.transform).AddComponent<DistanceAchievement>();
        distance.uniqueId = "distance";
        distance.displayName = "Road runner";
        distance.totalSteps = 100;
        distance.androidID = "achievement_distance";
        gameplay.achievements = new AchievementBase[] { distance };
        // 24 levels, uid "1" to "24": mapIdx i / 12 is 0 for levels 1 to 12 and 1 for 13 to 24;
        // threatLevel 1 + i / 8 runs 1, 2, 3 over each block of eight; checkpoints alternate 2 and
        // 3. Level 10 (i 9) gets map 0, threat 2, 3 checkpoints.
        gameplay.levels = Enumerable.Range(0, 24).Select(i => new RaceyTrackExtension.LevelData
            { uid = (i + 1).ToString(), mapIdx = i / 12, threatLevel = 1 + i / 8, checkpointCount = 2 + i % 2 }).ToArray();
        gameplay.endGameEffectPrefab = Prefab<MissionCompleteEffect>("MissionCompleteEffect");

        // managers
        PlayerManager players = Obj("Players", t).AddComponent<PlayerManager>();
        // One car prefab and one preview prefab are shared by every PlayerData.
        Player car = CarPrefab();
        GameObject preview = Engine.Prefab(new GameObject("CarPreview"));
        Look(preview, "CarPaint");
        // One entry per car good id; id "car_205" gives label "Car 205" and CarClass '2' - '1' =
        // 1, and an id shorter than three characters throws.
        players.players = SoomlaAssets.CARS_CATEGORY.GoodItemIds.Select(id => new PlayerData
        {
            playerId = id,
            playerPrefab = car,
            playerPreviewPrefab = preview,
            labelLong = "Car " + id.Substring(id.Length - 3),
            carClass = (PlayerData.CarClass)(id[id.Length - 3] - '1')
        }).ToArray();
        root.players = players;
        root.local = Obj("Language", t).AddComponent<LanguageManager>();
        root.quality = Obj("Quality", t).AddComponent<QualityManager>();
        // Render indexes 0 to 2 in Low, Mid, High order; Low only turns shadows and flare off and
        // leaves its distances unset.
        root.quality.qualitySettings = new[]
        {
            new QualityManager.QualitySetting { level = QualityManager.QualityLevel.Low, renderQualityIndex = 0, showShadows = false, showFlare = false },
            new QualityManager.QualitySetting { level = QualityManager.QualityLevel.Mid, renderQualityIndex = 1, middleDistance = 40f, farDistance = 60f, backgroundDistance = 80f },
            new QualityManager.QualitySetting { level = QualityManager.QualityLevel.High, renderQualityIndex = 2, middleDistance = 60f, farDistance = 100f, backgroundDistance = 150f }
        };
        root.store = Obj("Store", t).AddComponent<StoreManager>();
        root.ads = Obj("Ads", t).AddComponent<AdsManager>();
        root.scores = Obj("Scores", t).AddComponent<ScoreManager>();
        root.scores.autoConnect = true;
        root.scores.highscoreBoards = new[] { new ScoreManager.HighscoreBoard { uniqueBoardId = "distance", boardName = "Distance", androidLeaderboardId = "board_distance" } };
        Obj("Input", t).AddComponent<KeyboardController>().mouseLook = false;

        // Four cheats on one object, on keys F1 to F4.
        GameObject genie = Obj("GameGenieRoot", t);
        genie.AddComponent<GameGenieRoot>();
        Cheat<GiveMoney>(genie, KeyCode.F1, "give 100 coins");
        Cheat<ExplodePlayer>(genie, KeyCode.F2, "explode the player");
        Cheat<GenerateEffect>(genie, KeyCode.F3, "generate an effect");
        Cheat<CompleteCurrentMission>(genie, KeyCode.F4, "complete the mission");

        // camera
        GameObject rig = Obj("CameraRig", t);
        rig.AddComponent<CameraFollow>();
        // Three units up and seven behind the rig, in the rig's local space.
        GameObject camera = Obj("MainCamera", rig.transform, new Vector3(0f, 3f, -7f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControl>();
        camera.AddComponent<FlareLayer>();
        camera.AddComponent<CameraCulling>();
        camera.AddComponent<ObstacleFader>().fadeMaterial = Mat("Fade");
        // Handed to GameState below as its sun.
        Light sun = Obj("Sun", t).AddComponent<Light>();

        // states and UI
        StateManager states = Obj("States", t).AddComponent<StateManager>();
        states.Menu = Obj("MenuState", states.transform).AddComponent<MenuState>();
        states.Game = Obj("GameState", states.transform).AddComponent<GameState>();
        states.End = Obj("EndState", states.transform).AddComponent<EndState>();
        // All three states start inactive.
        foreach (StateBase state in new StateBase[] { states.Menu, states.Game, states.End }) state.gameObject.SetActive(false);
        states.Game.sun = sun;
        root.states = states;
        root.ui = Obj("UI", t).AddComponent<UIManager>();
        root.loader = Obj("Loader", t).AddComponent<Loader>();
        root.loader.minTransitionTime = 1f;
        // Must run last: BuildUi reads root.ui, states, loader, ads, scores, sound and game, and
        // binds their methods as listeners, which would fail on unset fields.
        BuildUi(root, Ui("Canvas", t).AddComponent<Canvas>());
    }

    /// <summary>
    /// Adds one cheat component of type T with its key and help text.
    /// </summary>
    static void Cheat<T>(GameObject genie, KeyCode key, string help) where T : GameGenieExtenstionBase
    {
        T cheat = genie.AddComponent<T>();
        cheat.key = key;
        cheat.helpText = help;
    }

    static Player CarPrefab()
    {
        Player car = Prefab<Player>("Car", typeof(Rigidbody), typeof(VehicleParent));
        GameObject go = car.gameObject;
        go.tag = "Player";
        // The car's 2 by 1.2 by 4 collider uses the shared metal material.
        Box(go, new Vector3(2f, 1.2f, 4f)).sharedMaterial = metal;
        Look(go, "CarPaint");
        go.AddComponent<AudioSource>();
        Obj("Motor", go.transform).AddComponent<Motor>();
        // 20 hit points, and manualDestroy set.
        DestroyableObject destroyable = go.AddComponent<DestroyableObject>();
        destroyable.hp = 20f;
        destroyable.manualDestroy = true;
        // Each ExplosionPrefab call makes a separate prefab, so the car and the barrel get their
        // own.
        destroyable.dieEffectPrefab = ExplosionPrefab();
        destroyable.damageSounds = new[] { Clip("Dent") };
        // Force damage counts only from objects tagged AI or Vehicle, the tags given to
        // pedestrians, cops and traffic cars below.
        Hurt(go, "AI", "Vehicle");
        DamageableVehicle damage = go.AddComponent<DamageableVehicle>();
        damage.damagedEffectPrefab = Prefab<ParticleSystem>("Smoke").gameObject;
        damage.criticalEffectPrefab = Prefab<ParticleSystem>("Fire").gameObject;
        return car;
    }

    static GameObject ExplosionPrefab()
    {
        // Radius 5, force 10, damage 5; DespawnAfterTimeout has a timer of 2.
        Explosion explosion = Prefab<Explosion>("Explosion", typeof(ParticleSystem));
        explosion.radius = 5f;
        explosion.force = 10f;
        explosion.damage = 5f;
        explosion.gameObject.AddComponent<DespawnAfterTimeout>().timer = 2f;
        return explosion.gameObject;
    }

    static void BuildUi(GameRoot root, Canvas canvas)
    {
        UIManager ui = root.ui;
        StateManager states = root.states;
        Loader loader = root.loader;

        // loader and messages
        MenuPanel overlay = Panel<MenuPanel>(canvas, "LoaderOverlay");
        // One panel serves as both the loader's overlay and the UI manager's preloader UI.
        loader.loaderOverlay = ui.preloaderUI = overlay;
        loader.progressSlider = Bar(overlay, "LoadingProgress");
        loader.messageText = Label(overlay, "LoadingMessage");
        loader.loadingTextureContainer = Ui("LoadingImage", overlay).AddComponent<RawImage>();
        loader.loadingTextures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        loader.defaultTexture = new Texture2D(1, 1);
        loader.loaderSimple = Panel<MenuPanel>(canvas, "LoaderSimple");
        GameObject messages = Ui("Messages", canvas);
        messages.AddComponent<Text>();
        ui.messageBox = messages.AddComponent<MultilineMessageBox>();
        // A root prefab; its labels and close button are children of the HintBox itself.
        HintBox hint = Engine.Prefab(Ui("HintBox", null)).AddComponent<HintBox>();
        hint.titleLabel = Label(hint, "HintTitle");
        hint.hintLabel = Label(hint, "HintText");
        Btn(hint, "HintCloseButton", hint.OnHintClose);
        ui.hintBoxPrefab = hint;

        // menu
        MenuState menu = states.Menu;
        menu.stateUI = Panel<MenuPanel>(canvas, "MenuUI");
        menu.titlePanel = Panel<MenuPanel>(menu.stateUI, "TitlePanel");
        Label(menu.titlePanel, "Title").text = "Title";
        MenuPanel cars = menu.selectCarPanel = Panel<MenuPanel>(menu.stateUI, "CarPanel");
        Ui("Coins", cars).AddComponent<PlayerMoneyLabel>();
        Label(Btn<VisualPressButton>(cars, "PlayButton", menu.OnSelectLevel), "PlayLabel", "Menu.Play");
        // A lambda, so ui.settingsUI is read at click time; a method group here would read it now,
        // before it is assigned further down.
        Btn(cars, "SettingsButton", () => ui.settingsUI.Show());
        // No listeners; the command components added to the same object carry the behaviour.
        Btn(cars, "NoAdsButton").gameObject.AddComponent<PurchaseNoAdsCommand>();
        Btn(cars, "RestoreButton").gameObject.AddComponent<RestorePurchaseCommand>();
        Btn(cars, "LeaderboardsButton", root.scores.ShowLeaderboardUI);
        Btn(cars, "AchievementsButton", root.scores.ShowAchievementUI);
        // The tip is shown at most three times, counted under the key Menu.TipShown.
        HideAfterShowAmount tip = Label(cars, "Tip", "Menu.Tip").gameObject.AddComponent<HideAfterShowAmount>();
        tip.uniqueCounterKey = "Menu.TipShown";
        tip.showAmount = 3;
        GameObject tabs = Ui("Tabs", cars);
        PageToggleGroup pages = tabs.AddComponent<PageToggleGroup>();
        pages.pages = new[] { Ui("GaragePage", cars), Ui("StatsPage", cars) };
        // Both tab toggles join the ToggleGroup on the Tabs object.
        foreach (string tab in new[] { "GarageTab", "StatsTab" }) Ui(tab, tabs).AddComponent<Toggle>().group = tabs.GetComponent<ToggleGroup>();
        // Includes inactive children and finds GarageTab, the first child, so the garage tab
        // starts selected.
        tabs.GetComponentInChildren<Toggle>(true).isOn = true;
        Label(pages.pages[0], "GarageInfo", "Menu.Garage");
        Label(pages.pages[1], "StatsInfo", "Menu.Stats");
        Ui("AndroidOnly", cars).AddComponent<PlatformGameObject>().platforms = Platforms.Android;
        Ui("FreeVersion", cars).AddComponent<BundleGameObject>().versions = new[] { new BundleSelector { versionId = BundleInfo.SelectedVersionId } };

        LevelSelectUI levels = Panel<LevelSelectUI>(menu.stateUI, "LevelSelectPanel");
        menu.levelSelectPanel = levels;
        levels.returnButton = Btn(levels, "LevelBackButton");
        HorizontalScrollSnap snap = Ui("Pages", levels).AddComponent<HorizontalScrollSnap>();
        for (int p = 0; p < 2; p++)
        {
            GameObject page = Ui("Page" + (p + 1), snap);
            // Twelve buttons a page, uid p * 12 + i, so page 2's fifth button is "17", matching
            // the 24 level uids in BuildRoot.
            for (int i = 1; i <= 12; i++) LevelButton(page, (p * 12 + i).ToString());
        }
        Btn(levels, "NextPageButton", snap.NextScreen);
        Btn(levels, "PreviousPageButton", snap.PreviousScreen);
        menu.winGamePanel = Ui("MenuWinGamePanel", menu.stateUI, false);
        MenuPanel.MenuPanelDelegate startupAds = null;
        // startupAds is declared first so the lambda can unsubscribe itself: startup ads show only
        // on the menu's first shown event, while the banner handler below fires on every show.
        startupAds = panel => { menu.stateUI.onShowComplete -= startupAds; root.ads.ShowStartupAds(); };
        menu.stateUI.onShowComplete += startupAds;
        menu.stateUI.onShowComplete += panel => root.ads.ShowBanner();

        // race HUD
        GameState game = states.Game;
        HudUI hud = Panel<HudUI>(canvas, "HudUI");
        game.stateUI = hud;
        // The banner hides each time the HUD finishes showing.
        hud.onShowComplete += panel => root.ads.HideBanner();
        hud.healthBar = Bar(hud, "HealthBar");
        hud.coinsText = Label(hud, "HudCoins");
        hud.timerText = Label(hud, "Timer");
        hud.bustedProgress = Bar(hud, "BustedBar");
        hud.levelLabel = Label(hud, "LevelLabel");
        hud.checkpointLabel = Label(hud, "CheckpointLabel");
        hud.videoAdWarning = Label(hud, "VideoAdWarning");
        hud.bonusCoinEffectPrefab = Prefab<ParticleSystem>("BonusCoinEffect", typeof(DespawnAfterTimeout)).transform;
        hud.startAnimation = Ui("StartAnimation", hud).AddComponent<Animator>();
        // Pausing calls OnPauseGame first, then the pause ads with a null argument.
        hud.pauseButton = Btn(hud, "PauseButton", game.OnPauseGame, () => root.ads.ShowPauseGameAds(null)).gameObject;
        GameObject touch = Ui("TouchControls", hud);
        touch.AddComponent<CanvasGroup>();
        touch.AddComponent<ShowOnMobile>();
        Ui("DrivePanel", touch).AddComponent<TouchPanelBinary>();
        Ui("LookPanel", touch).AddComponent<TouchPanel>();
        Ui("AccelerateButton", touch).AddComponent<VirtualButton>().button = VirtualInput.Button.Accel;
        Ui("BrakeButton", touch).AddComponent<VirtualButton>().button = VirtualInput.Button.Brake;
        // LeftButton pushes the look axis to -1.
        VirtualAxisButton left = Ui("LeftButton", touch).AddComponent<VirtualAxisButton>();
        left.axis = VirtualInput.Axis.LookHorizontal;
        left.value = -1f;
        VirtualAxisButton right = Ui("RightButton", touch).AddComponent<VirtualAxisButton>();
        right.axis = VirtualInput.Axis.LookHorizontal;

        // end of race
        EndState endState = states.End;
        EndUI end = Panel<EndUI>(canvas, "EndUI");
        endState.stateUI = end;
        end.endMessageLabel = Label(end, "EndTitle");
        end.gameplayTimer = Label(end, "RaceTime");
        end.bestTimeGroup = Ui("BestTime", end);
        Label(end.bestTimeGroup.transform, "NewBestLabel", "Menu.NewBest");
        end.timeBonusPanel = Ui("TimeBonus", end);
        end.timeBonusLabel = Label(end.timeBonusPanel.transform, "TimeBonusLabel");
        Label(end, "EndCoins").gameObject.AddComponent<MoneyLabel>();
        end.replayButton = Btn(end, "ReplayButton", endState.OnReplay).gameObject;
        end.nextLevelButton = Btn(end, "NextLevelButton", endState.OnNextLevel);
        Btn(end, "MenuButton", endState.OnSelectCar);
        end.giftButton = Btn(end, "GiftButton", end.OnClaimNormalGift).gameObject;
        end.prizeButton = Btn(end, "PrizeButton", end.OnActivatePrize).gameObject;
        end.disabledGiftButton = Ui("GiftCountdown", end);
        end.giftTimerLabel = Label(end.disabledGiftButton.transform, "GiftTimer");
        end.videoAdButton = Btn(end, "VideoButton", end.OnShowVideoAd).gameObject;
        end.videoAdRewardLabel = Label(end.videoAdButton.transform, "VideoReward");
        end.disabledSpinButton = Ui("NeedCoins", end);
        end.needSpinLabel = Label(end.disabledSpinButton.transform, "NeedCoinsLabel");
        end.ratePanel = Ui("RatePanel", end);
        Btn(end.ratePanel.transform, "RateButton", end.OnRateUs);
        Btn(end.ratePanel.transform, "MoreGamesButton", end.OnMoreGames);
        end.winGamePanel = Ui("WinGamePanel", end, false);
        MissionPanel mission = Panel<MissionPanel>(end, "MissionPanel");
        mission.missionLabel = Label(mission, "MissionLabel");
        mission.disabledGift = Ui("MissionGiftLocked", mission);
        mission.enabledGift = Ui("MissionGiftReady", mission);
        // Runs at each end-screen show, looking up the missions extension then and showing and
        // updating the mission panel only while a mission is available.
        end.onShowComplete += panel =>
        {
            MissionsExtension missions = root.game.GetExtension<MissionsExtension>();
            if (missions.isMissionAvailable) { mission.Show(); mission.UpdateState(missions.activeMission); }
            else mission.Hide();
        };

        // pause and settings
        PauseUI pause = Panel<PauseUI>(canvas, "PauseUI");
        ui.pauseUI = pause;
        Btn(pause, "ResumeButton", game.OnUnpauseGame);
        Btn(pause, "PauseSettingsButton", pause.OnSettings);
        // Reset calls OnReset, then the return-to-menu ads.
        Btn(pause, "ResetButton", pause.OnReset, root.ads.ShowReturnToMenuAds);
        SettingsUI settings = Panel<SettingsUI>(canvas, "SettingsUI");
        ui.settingsUI = settings;
        settings.returnButton = Btn(settings, "SettingsBackButton");
        settings.musicVol = Bar(settings, "MusicVolume");
        settings.sfxVol = Bar(settings, "SfxVolume");
        Btn(settings, "MusicButton", root.sound.SwitchMusicState);
        // Three toggles, in the same order as the three quality settings in BuildRoot.
        settings.qualityToggles = Toggles(settings, "QualityToggles", "Low", "Mid", "High");
        // Codes are listed in the same order as the language toggles below.
        settings.languageCodes = new[] { "en", "de" };
        settings.languageToggles = Toggles(settings, "LanguageToggles", "English", "Deutsch");
        Btn(settings, "RestorePurchaseButton", settings.OnRestorePurchase);
        // Starts hidden; the continue button's lambda captures the popup and hides it again.
        settings.restorePurchasePopup = Ui("RestorePopup", settings, false);
        settings.restorePurchaseLabel = Label(settings.restorePurchasePopup.transform, "RestoreMessage");
        GameObject popup = settings.restorePurchasePopup;
        settings.restorePurchaseContinue = Btn(popup.transform, "RestoreContinueButton", () => popup.SetActive(false));

        // rewards
        PrizeMachineUI prize = Panel<PrizeMachineUI>(canvas, "PrizeMachineUI");
        prize.gameObject.AddComponent<Animator>();
        prize.gameObject.AddComponent<AudioSource>();
        prize.spinButton = Btn(prize, "SpinButton", prize.OnSpin);
        prize.backButton = Btn(prize, "PrizeBackButton", end.OnExitPrizeMachine);
        prize.spinSound = Clip("Spin");
        prize.winSound = Clip("Win");
        prize.loseSound = Clip("Lose");
        prize.wheel = Ui("Wheel", prize).transform;
        ui.prizeMachine = prize;
        // Win, gift and prize panels start hidden like every Panel and are reached through
        // UIManager fields.
        WinUI win = Panel<WinUI>(canvas, "WinUI");
        win.carAnchor = Ui("CarAnchor", win).transform;
        win.carName = Label(win, "WonCarName");
        Btn(win, "ContinueButton", win.OnContinue);
        Ui("Confetti", win).AddComponent<ParticleSystem>().gameObject.AddComponent<RandomParticleColors>();
        ui.winPanel = win;
        GiftUI gift = Panel<GiftUI>(canvas, "GiftUI");
        gift.messageText = Label(gift, "GiftMessage");
        gift.prizeText = Label(gift, "GiftAmount");
        gift.returnButton = Btn(gift, "GiftCloseButton");
        ui.giftPanel = gift;
    }

    static void LevelButton(GameObject page, string uid)
    {
        // Names follow the uid: "Level17", "Level17Name", "Level17Best", so Host can click
        // "Level17".
        Button button = Btn(page.transform, "Level" + uid);
        LevelSelectButton level = button.gameObject.AddComponent<LevelSelectButton>();
        level.levelId = uid;
        level.levelNameLabel = Label(button, "Level" + uid + "Name");
        level.bestTimeLabel = Label(button, "Level" + uid + "Best");
        // Normal state uses the shared sprite for normal and pressed; complete state uses it for
        // pressed and disabled.
        level.normalState = new LevelSelectButton.SpriteStateEx { normalSprite = sprite, pressedSprite = sprite, disabledSprite = new Sprite() };
        level.completeState = new LevelSelectButton.SpriteStateEx { normalSprite = new Sprite(), pressedSprite = sprite, disabledSprite = sprite };
        button.onClick.AddListener(level.OnClick);
    }

    // ---------- scenes 2 and 3: a map, and the chunk next to the other map

    static void BuildMap(int chunkId, int neighbour)
    {
        // The chunk is the scene's root, at the origin, and every map object below is its child.
        LoaderChunk chunk = new GameObject("Chunk" + chunkId).AddComponent<LoaderChunk>();
        Transform t = chunk.transform;
        chunk.chunkId = chunkId;
        chunk.sun = Obj("Sun", t).AddComponent<Light>();
        chunk.spawnPoints = new[] { Obj("SpawnPoint", t).transform };

        // A 400 by 1 by 400 box centred at y -0.5 puts its top face at y 0, spanning x -200 to 200
        // and z -140 to 260.
        GameObject ground = Obj("Ground", t, new Vector3(0f, -0.5f, 60f));
        ground.layer = GroundLayer;
        Box(ground, new Vector3(400f, 1f, 400f));

        // navigation: roads on both sides of the race line (graph 0), sidewalks beyond them (graph 1)
        AstarPath astar = Obj("Navigation", t).AddComponent<AstarPath>();
        // Graph 0 has lines at x ±12 and graph 1 at x ±20, both with nodes every 8 units.
        astar.graphs = new[] { Road(12f, 8f), Road(20f, 8f) };

        // the race: markers straight ahead; the start trigger aside
        ParkourMission mission = Obj("Mission", t, new Vector3(40f, 0f, -20f)).AddComponent<ParkourMission>();
        // The unique id is "race2" or "race3", one per map.
        mission.missionName = "Menu.MissionRace";
        mission.consecutiveMarkerTrigger = true;
        mission.data.uniqueId = "race" + chunkId;
        Box(mission.gameObject, new Vector3(4f, 2f, 4f), true);
        Look(mission.gameObject, "StartMarker");
        // Mission sits at (40, 0, -20), so marker i's local (-40, 1, 20 + 15i) puts the four
        // markers on x 0 at z 15, 30, 45 and 60.
        mission.markers = Enumerable.Range(1, 4).Select(i =>
        {
            GameObject marker = Obj("Marker" + i, mission.transform, new Vector3(-40f, 1f, 20f + 15f * i));
            Box(marker, new Vector3(10f, 4f, 2f), true);
            return marker.AddComponent<IngameMissionMarker>();
        }).ToArray();
        chunk.missions = new IngameMission[] { mission };

        // mobs: traffic and pedestrians from the start, cops by threat, a helicopter at threat 3
        NavTrafficSpawner traffic = Spawner<NavTrafficSpawner>(t, "Traffic", TrafficPrefab(), 3);
        // Traffic uses the inner road graph, at most 3 cars, offset 2 units sideways to its lane.
        traffic.graphIndex = 0;
        traffic.roadLaneOffset = new Vector3(2f, 0f, 0f);
        // Pedestrians walk graph 1, at most four at a time.
        NavPointSpawner people = Spawner<NavPointSpawner>(t, "Pedestrians", PedestrianPrefab(), 4);
        people.graphIndex = 1;
        // At most one cop, one per threat step.
        ThreatBasedSpawner cops = Spawner<ThreatBasedSpawner>(t, "Cops", CopPrefab(), 1);
        cops.mobsPerThreat = 1;
        // One helicopter, on graph 1.
        NavPointSpawner helicopter = Spawner<NavPointSpawner>(t, "Helicopters", HelicopterPrefab(), 1);
        helicopter.graphIndex = 1;
        chunk.copSpawner = cops;
        // Every spawner starts disabled, so chunk and threat setup lists decide which ones are
        // used.
        chunk.allSpawners = new MobSpawner[] { traffic, people, cops, helicopter };
        // Three entries, as many as the threat levels 1 to 3 given to the levels in BuildRoot.
        chunk.threatSetup = new[]
        {
            new LoaderChunk.ThreatSetup { spawners = new MobSpawner[] { traffic, people, cops } },
            new LoaderChunk.ThreatSetup { spawners = new MobSpawner[] { traffic, people, cops } },
            new LoaderChunk.ThreatSetup { spawners = new MobSpawner[] { traffic, people, cops, helicopter } }
        };

        // pickups and things to hit, beside the straight line
        GameObject coins = Obj("Coins", t, new Vector3(6f, 0.5f, 20f));
        // Local z 0, 3 and 6 under Coins put the coins at world z 20, 23 and 26, 5 each, 15 in
        // all.
        for (int i = 0; i < 3; i++)
        {
            GameObject coin = Obj("Coin" + (i + 1), coins.transform, new Vector3(0f, 0f, 3f * i));
            Box(coin, Vector3.one, true);
            coin.AddComponent<MoneyPickup>().amount = 5;
        }
        // Added after the coins exist as its children.
        coins.AddComponent<PickupGroup>();
        // Named "Package2" or "Package3", with pickup uid to match.
        GameObject package = Obj("Package" + chunkId, t, new Vector3(-6f, 0.5f, 25f));
        Box(package, Vector3.one, true);
        PickupUnlock unlock = package.AddComponent<PickupUnlock>();
        unlock.pickupUid = "package" + chunkId;
        DropToGround drop = package.AddComponent<DropToGround>();
        // Only the ground layer is hit, and the package sits half a unit above it.
        drop.raycastMask = 1 << GroundLayer;
        drop.offset = new Vector3(0f, 0.5f, 0f);
        // Props score on touch: the lamp as "lamps", cone and barrel as "props".
        Prop(t, "Lamp", "lamps", new Vector3(4f, 1f, 35f));
        Prop(t, "Cone", "props", new Vector3(-4f, 0.5f, 35f));
        GameObject barrel = Prop(t, "Barrel", "props", new Vector3(-8f, 0.5f, 45f));
        // The barrel also breaks with its own explosion, and force from the Player-tagged car
        // counts as damage.
        barrel.AddComponent<DestroyableObject>().dieEffectPrefab = ExplosionPrefab();
        Hurt(barrel, "Player");
        GameObject fence = Obj("Fence", t, new Vector3(8f, 0.5f, 50f));
        fence.AddComponent<CollisionSound>().clips = new[] { Clip("Wood") };
        for (int i = 0; i < 2; i++)
        {
            // Unit boxes 1.1 apart leave a 0.1 gap between the planks.
            GameObject plank = Obj("Plank" + (i + 1), fence.transform, new Vector3(0f, 0f, 1.1f * i));
            plank.AddComponent<Rigidbody>();
            Box(plank, Vector3.one);
            plank.AddComponent<DestructiblePart>();
        }
        // Added after both planks exist.
        fence.AddComponent<DestructibleGroup>();
        // A 10 by 40 trigger centred on x -30 covers z 20 to 60; only Player-tagged objects die in
        // it.
        GameObject water = Obj("Water", t, new Vector3(-30f, 0f, 40f));
        Box(water, new Vector3(10f, 2f, 40f), true);
        water.AddComponent<PlayerDeathOnTouch>().validTags = new[] { "Player" };
        // Mirrors the water at x 30, respawning the player with message Menu.Respawned.
        GameObject respawn = Obj("RespawnZone", t, new Vector3(30f, 0f, 40f));
        Box(respawn, new Vector3(10f, 2f, 40f), true);
        respawn.AddComponent<RespawnPlayerTrigger>().messageId = "Menu.Respawned";
        GameObject building = Obj("Building", t, new Vector3(0f, 5f, 100f));
        Box(building, new Vector3(10f, 10f, 10f));
        Look(building, "Concrete");

        // surroundings
        GroundSurfaceMaster.surfaceTypesStatic = new[] { new GroundSurface { friction = 1f }, new GroundSurface { friction = 0.6f }, new GroundSurface { friction = 0.8f }, new GroundSurface { friction = 0.3f } };
        // The static surface list is replaced on each map build, four types with frictions 1, 0.6,
        // 0.8 and 0.3.
        TerrainData terrainData = new TerrainData();
        Texture2D splat = new Texture2D(2, 2);
        // Each of the four pixels gives full weight to one channel: R, G, B, then A.
        splat.SetPixel(0, 0, new Color(1f, 0f, 0f, 0f));
        splat.SetPixel(1, 0, new Color(0f, 1f, 0f, 0f));
        splat.SetPixel(0, 1, new Color(0f, 0f, 1f, 0f));
        splat.SetPixel(1, 1, new Color(0f, 0f, 0f, 1f));
        terrainData.alphamapTextures = new[] { splat };
        terrainData.size = new Vector3(400f, 50f, 400f);
        // Placed by its corner, the 400 by 400 terrain covers x -200 to 200 and z -140 to 260, the
        // same area as the ground box.
        GameObject terrain = Obj("Terrain", t, new Vector3(-200f, 0f, -140f));
        terrain.AddComponent<Terrain>().terrainData = terrainData;
        // Surface indexes 0 to 3 point into the four static surface types.
        terrain.AddComponent<TerrainSurface>().surfaceTypes = new[] { 0, 1, 2, 3 };
        EffectGenerator effects = Obj("Weather", t).AddComponent<EffectGenerator>();
        // Rain lasts 10 to 20 and sets ambient intensity 0.5.
        WeatherEffect rain = Prefab<WeatherEffect>("Rain", typeof(ParticleSystem), typeof(AudioSource));
        rain.ambientIntensity = 0.5f;
        rain.minDuration = 10f;
        rain.maxDuration = 20f;
        effects.effectPrefabs = new CameraEffectBase[] { rain };
        // The sky light stays 20 units above the player.
        Obj("SkyLight", t).AddComponent<Light>().gameObject.AddComponent<FollowPlayerTransform>().offset = new Vector3(0f, 20f, 0f);
        GameObject levelCanvas = Ui("LevelCanvas", chunk);
        levelCanvas.AddComponent<Canvas>();
        // Targets markers[3], the fourth marker at world z 60.
        Ui("FinishMarker", levelCanvas).AddComponent<Image>().gameObject.AddComponent<Marker3D>().targetTransform = mission.markers[3].transform;

        // the first map leads on to the second by a connector behind the start (its own root, so it
        // outlives the chunk it unloads); the second leads back by an exit farther behind
        if (chunkId == FirstMap)
        {
            // Created without a parent at world (0, 0, -20), twenty units behind the first marker
            // line.
            GameObject connector = new GameObject("Connector");
            connector.transform.position = new Vector3(0f, 0f, -20f);
            Box(connector, new Vector3(20f, 6f, 2f), true);
            ChunkConnector link = connector.AddComponent<ChunkConnector>();
            // In the first map positiveSide is scene 3 and negativeSide scene 2.
            link.positiveSide = neighbour;
            link.negativeSide = chunkId;
        }
        else
        {
            // Local z -80 puts the exit sixty units behind the connector position used in the
            // first map.
            GameObject exit = Obj("Exit", t, new Vector3(0f, 1f, -80f));
            Box(exit, new Vector3(20f, 6f, 2f), true);
            LoadNextScene next = exit.AddComponent<LoadNextScene>();
            // Loads scene 2, naming this chunk as its parent.
            next.sceneIndex = neighbour;
            next.parentChunk = chunk;
        }
    }

    /// <summary>
    /// Two parallel chains at x -x and x, each node linked only to the one before it on the same
    /// side; the sides are never linked.
    /// </summary>
    static NavGraph Road(float x, float step)
    {
        NavGraph graph = new NavGraph();
        foreach (float side in new[] { -x, x })
        {
            GraphNode last = null;
            // With step 8, z runs -60, -52 up to 156 (160 is skipped), 28 nodes a side and 56 in
            // all.
            for (float z = -60f; z <= 160f; z += step)
            {
                GraphNode node = graph.AddNode(new Vector3(side, 0f, z));
                if (last != null) graph.Connect(last, node);
                last = node;
            }
        }
        return graph;
    }

    static T Spawner<T>(Transform parent, string name, Component mob, int max) where T : MobSpawner
    {
        T spawner = Obj(name, parent).AddComponent<T>();
        spawner.mobPrefab = mob.transform;
        spawner.maxMobs = max;
        // Each spawner starts disabled.
        spawner.enabled = false;
        return spawner;
    }

    static void Hurt(GameObject go, params string[] tags)
    {
        DamageListener listener = go.AddComponent<DamageListener>();
        // Damage comes from collision force, filtered to the given tags.
        listener.damageByForce = true;
        listener.useTagFilter = true;
        listener.tagFilter = tags;
    }

    static GameObject Prop(Transform parent, string name, string type, Vector3 position)
    {
        GameObject prop = Obj(name, parent, position);
        prop.AddComponent<Rigidbody>();
        Box(prop, Vector3.one);
        // The material is looked up by the prop's own name.
        Look(prop, name);
        Score(prop, type, true);
        return prop;
    }

    /// <summary>Scores when touched by the player's car (tag filtered), or else only when destroyed.</summary>
    static void Score(GameObject go, string type, bool onTouch)
    {
        ScoringObject scoring = go.AddComponent<ScoringObject>();
        scoring.objectType = type;
        // onTouch sets both the tag filter and touch activation together.
        scoring.useTagFilter = onTouch;
        scoring.activateOnTouch = onTouch;
    }

    static Component TrafficPrefab()
    {
        CarAI car = Prefab<CarAI>("TrafficCar", typeof(Rigidbody));
        // Tagged Vehicle, one of the tags the car's damage filter accepts.
        car.tag = "Vehicle";
        Box(car.gameObject, new Vector3(2f, 1.2f, 4f));
        Look(car.gameObject, "TrafficPaint");
        // Scores "traffic" on touch, a type the missions list.
        Score(car.gameObject, "traffic", true);
        return car;
    }

    static Component PedestrianPrefab()
    {
        PedestrianAI person = Prefab<PedestrianAI>("Pedestrian", typeof(AstarAI), typeof(Animator), typeof(Rigidbody));
        person.tag = "AI";
        // Graph 1, the same graph the pedestrian spawner uses.
        person.graphIndex = 1;
        Box(person.gameObject, new Vector3(0.6f, 1.8f, 0.6f));
        Look(person.gameObject, "Clothes");
        person.gameObject.AddComponent<DestroyableObject>();
        Hurt(person.gameObject, "Player");
        // Pedestrians score only when destroyed, under "pedestrians".
        Score(person.gameObject, "pedestrians", false);
        return person;
    }

    static Component CopPrefab()
    {
        CopAI cop = Prefab<CopAI>("Cop", typeof(Rigidbody), typeof(VehicleParent));
        cop.tag = "AI";
        Box(cop.gameObject, new Vector3(2f, 1.2f, 4f));
        Look(cop.gameObject, "CopPaint");
        Obj("Motor", cop.transform).AddComponent<Motor>();
        // Five hit points, a quarter of the player's car.
        cop.gameObject.AddComponent<DestroyableObject>().hp = 5f;
        Hurt(cop.gameObject, "Player");
        // "cops" is scored, though no mission in BuildRoot lists it.
        Score(cop.gameObject, "cops", false);
        return cop;
    }

    static Component HelicopterPrefab()
    {
        HelicopterAI helicopter = Prefab<HelicopterAI>("Helicopter", typeof(Rigidbody));
        // The prefab starts 15 units up.
        helicopter.transform.position = new Vector3(0f, 15f, 0f);
        Box(helicopter.gameObject, new Vector3(3f, 2f, 6f));
        AbstractWeapon gun = helicopter.gameObject.AddComponent<AbstractWeapon>();
        gun.fireSounds = new[] { Clip("Gunfire") };
        // The chained assignment sets both ammo and maxAmmo to 30.
        gun.maxAmmo = gun.ammo = 30;
        return helicopter;
    }
}
