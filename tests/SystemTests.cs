// Tests of the settings, store, ads, scores, localization, sound, cheats, world components,
// platform selection, typed prefs and car XP, through the host's scenes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using brisaVik.BundleEditor;
using brisaVik.Weapons;
using Scripts.Ads;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Every test drives the game through Do's scripted commands (click, wait, key, slide, pause, quit)
/// and checks the outcome through Screen's text, the saved prefs and the managers under GameRoot.
/// Start restarts the game, so a value read after it shows what was saved rather than what was
/// still in memory.
/// </summary>
public class SystemTests : GameTest
{
    /// <summary>
    /// Matches names exactly and skips inactive objects, so pooled or hidden copies are not
    /// counted. Tests use it to look for spawned clones such as "Cop(Clone)" and to check that
    /// effects are gone. It returns an empty list when nothing matches.
    /// </summary>
    static List<GameObject> Active(string name)
    {
        return Engine.Objects().Where(go => go.name == name && go.activeInHierarchy).ToList();
    }

    /// <summary>
    /// The player's transform. Tests set its position directly to move the car to a spot without
    /// driving there.
    /// </summary>
    static Transform Car { get { return GameRoot.Player.transform; } }

    /// <summary>An ad service that only writes down what it is asked to do.</summary>
    class AdLog : IAdHandler
    {
        /// <summary>
        /// The calls in the order they were made. Tests remove "fetch" before comparing, so only
        /// the order of the other calls is checked.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        /// <summary>
        /// Does nothing, so swapping the log in needs no setup.
        /// </summary>
        public void Initialize(AdsManager manager) { }
        public void ShowInterstitial() { calls.Add("interstitial"); }
        public void ShowBanner() { calls.Add("banner"); }
        public void HideBanner() { calls.Add("hide banner"); }
        /// <summary>
        /// The callback is never invoked, so no video reward is paid while the log is in place.
        /// </summary>
        public void ShowRewardVideo(Action watchCallback) { calls.Add("reward video"); }
        public void ShowVideo() { calls.Add("video"); }
        public void FetchVideo() { calls.Add("fetch"); }
    }

    /// <summary>
    /// Replaces the manager's private adHandler by reflection, so every later ad request reaches
    /// the log instead. Calls made before this swap, such as an earlier start-up ad, are not
    /// recorded.
    /// </summary>
    static AdLog RecordAds()
    {
        AdLog log = new AdLog();
        // GetField returns null if no private instance field has that name, and SetValue would
        // then throw NullReferenceException.
        typeof(AdsManager).GetField("adHandler", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameRoot.Ads, log);
        return log;
    }

    // J19
    [Fact]
    public void J19_SettingsChangeVolumesQualityLanguageAndRestore()
    {
        Do("click SettingsButton");
        // turnedOff starts at -1, so the check after the clicks fails if the unchecked event never
        // fired.
        int quality = (int)GameRoot.Quality.qualityLevel, turnedOff = -1;
        // The toggle group reports the index of the toggle it unchecks. Clicking High has to
        // uncheck the toggle of the level that was active before, whose index equals that level's
        // enum value.
        Host.Find<SettingsUI>("SettingsUI").qualityToggles.onToggleUnchecked += (toggle, idx) => turnedOff = idx;
        Do("slide MusicVolume 0.3", "slide SfxVolume 0.5", "click High", "click Deutsch");
        Assert.Equal(quality, turnedOff);
        Assert.Equal(0.3f, GameRoot.Sound.musicVolume);
        Assert.Equal(0.5f, GameRoot.Sound.sfxVolume);
        Assert.Equal(QualityManager.QualityLevel.High, GameRoot.Quality.qualityLevel);
        // 150 is the far clip plane the camera gets once High is chosen. At the race's start level
        // it is 40.
        Assert.Equal(150f, Camera.main.farClipPlane);
        Assert.Equal("de", GameRoot.Local.currentLanguage);
        Assert.Contains("PlayLabel: Spielen", Screen());
        // The message is in German because Deutsch was picked just before. The restore fails in
        // this host, and the continue button stays usable afterwards.
        Do("click RestorePurchaseButton");
        Assert.Contains("RestoreMessage: Wiederherstellen fehlgeschlagen.", Screen());
        Assert.True(Host.Find<Button>("RestoreContinueButton").interactable);

        // The volumes, quality and language are read back after the restart, which shows that each
        // one was saved.
        Start();
        Assert.Equal(0.3f, GameRoot.Sound.musicVolume);
        Assert.Equal(0.5f, GameRoot.Sound.sfxVolume);
        Assert.Equal(QualityManager.QualityLevel.High, GameRoot.Quality.qualityLevel);
        Assert.Equal("de", GameRoot.Local.currentLanguage);
    }

    // J20
    [Fact]
    public void J20_StoreAnswersUnpaidRestoresAndHidesNoAdsOnceOwned()
    {
        Assert.Contains("[NoAdsButton]", Screen());
        Do("click NoAdsButton");
        // The host refuses purchases, so the item balance stays 0 and ads stay on.
        Assert.Contains("Messages: Purchases are not available.", Screen());
        Assert.Equal(0, SoomlaAssets.NO_ADS.GetBalance());
        Assert.False(GameRoot.Ads.disableAds);
        // null means the event never fired. Assert.False on a bool? fails on null, so the check
        // proves the event fired and reported failure.
        bool? restored = null;
        GameRoot.Store.onRestorePurchaseComplete += success => restored = success;
        Do("click RestoreButton");
        Assert.False(restored);

        // Grants the item straight to the inventory, without a purchase. After the restart the
        // manager reads the balance, turns ads off and hides the button.
        StoreInventory.GiveItem("no_ads_ID", 1);
        Start();
        Assert.True(GameRoot.Ads.disableAds);
        Assert.DoesNotContain("NoAdsButton", Screen());
    }

    // J21
    [Fact]
    public void J21_AdsTimedPauseMissionEndStartupBannerAndVideo()
    {
        AdsManager ads = GameRoot.Ads;
        Assert.True(ads.isVideoAdReady);
        // Marks the video as not ready. After 2.1 s it is ready again, which shows that the
        // manager fetches it again by itself within that time.
        ads.VideoStateChanged(false);
        Do("wait 2.1");
        Assert.True(ads.isVideoAdReady);

        // With a 10 s interval and 8 s waited, the timer must have counted the elapsed time
        // without reaching the interval and resetting.
        ads.gameplayAdsRepeatInterval = 10f;
        Do("wait 8");
        Assert.InRange(ads.gameplayAdsTimer, 8f, 10f);

        List<bool> closed = new List<bool>();
        // With the manager's starting frequency, the first two pause requests show no ad and never
        // call back. The third shows one, and its callback receives true.
        ads.ShowPauseGameAds(closed.Add);
        ads.ShowPauseGameAds(closed.Add);
        Assert.Empty(closed);
        ads.ShowPauseGameAds(closed.Add);
        Assert.Equal(new[] { true }, closed);
        // The mission-end request calls back straight away here, which brings the count to 2.
        ads.ShowMissionEndAds(closed.Add);
        Assert.Equal(2, closed.Count);

        // the start-up ad 3 s after the menu first shows, the banner in the menu only, an ad on reset
        Start();
        // The log is swapped in right after the restart, so the start-up interstitial is recorded.
        // None has come at 1.9 s, and one has come after 0.2 s more.
        AdLog log = RecordAds();
        Do("wait 1.9");
        Assert.DoesNotContain("interstitial", log.calls);
        Do("wait 0.2", "click PlayButton", "click Level1", "wait 6", "click PauseButton", "click ResetButton", "wait 2");
        // The expected order is the start-up ad, the banner hidden when the race starts, the
        // banner shown again back in the menu, and then the ad for the reset.
        Assert.Equal(new[] { "interstitial", "hide banner", "banner", "interstitial" }, log.calls.Where(call => call != "fetch"));
    }

    // J22
    [Fact]
    public void J22_SignInRefusedLocalBoardScoreAndDistanceAchievement()
    {
        ScoreManager scores = GameRoot.Scores;
        // Sign-in is refused in this host, so scores are only kept in the local prefs.
        Assert.False(scores.IsReady);
        scores.ReportBoardScore("distance", 50);
        // A lower score does not replace the saved best: 50 is kept over 20.
        scores.ReportBoardScore("distance", 20);
        Assert.Equal(50, PlayerPrefs.GetInt("ScoreManager.distance_score"));
        Do("quit");
        Start();
        GameRoot.Scores.ReportBoardScore("distance", 20);
        Assert.Equal(50, PlayerPrefs.GetInt("ScoreManager.distance_score")); // the saved best, loaded
        // Both board buttons are clicked while signed out.
        Do("click LeaderboardsButton", "click AchievementsButton");

        StartRace();
        // Moves the car 1001 m forward in one step. After the next check the distance is above
        // 1000, the best distance is saved as its integer part, and the distance achievement has
        // progress 1 in memory and in the prefs.
        Car.position += new Vector3(0f, 0f, 1001f);
        Do("wait 1.1");
        Assert.True(Gameplay.distance > 1000f);
        Assert.Equal((int)Gameplay.distance, PlayerPrefs.GetInt("ScoreManager.distance_score"));
        Assert.Equal(1, Gameplay.achievements[0].progress);
        Assert.Equal(1, PlayerPrefsExt.Get<int>("Achievement.distance", 0));
    }

    // J23
    [Fact]
    public void J23_SavedSystemOverrideLanguagesAndLabels()
    {
        // The UI culture is changed for the whole process, so it is put back in the finally block
        // and later tests are not affected.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            // With no language saved, a fresh start follows the system's UI language, here German.
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Start();
            Assert.Equal("de", GameRoot.Local.currentLanguage);
            Assert.Contains("PlayLabel: Spielen", Screen());
            // The chosen language is saved: after the next restart English stays even though the
            // culture is still German.
            GameRoot.Local.SetLanguage("en");
            Assert.Contains("PlayLabel: Play", Screen());
            Assert.Contains("Tip: Pick a level and beat the clock", Screen());
            Start();
            Assert.Equal("en", GameRoot.Local.currentLanguage);
            // overrideLanguage wins over the saved choice. Turning the component off and on makes
            // Unity call OnDisable and OnEnable, and after that the override applies.
            GameRoot.Local.overrideLanguage = "de";
            GameRoot.Local.enabled = false;
            GameRoot.Local.enabled = true;
            Assert.Equal("de", GameRoot.Local.currentLanguage);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
        // {Menu.Hour} is replaced by its German text and {0} by the argument. The language stays
        // German after the culture is restored.
        Assert.Equal("Std. 2", GameRoot.Local.GetString("{Menu.Hour} {0}", 2));
        // For an unknown language, GetText falls back to returning the key itself.
        GameRoot.Local.SetLanguage("xx");
        Assert.Equal("Menu.Play", GameRoot.Local.GetText("Menu.Play"));
    }

    // J24
    [Fact]
    public void J24_MusicButtonCoinAndCollisionSounds()
    {
        AudioSource music = GameRoot.Sound.GetComponent<AudioSource>();
        string first = music.clip.name;
        // After 90 s a different clip plays, and its name still starts with "Music".
        Do("wait 90");
        Assert.StartsWith("Music", music.clip.name);
        Assert.NotEqual(first, music.clip.name);

        Engine.SoundLog.Clear();
        Do("click PlayButton");
        Assert.Equal(new[] { "Button" }, Engine.SoundLog);
        // Adding money plays the coin pickup sound right after the button sound.
        Gameplay.AddMoney(5);
        Assert.Equal(new[] { "Button", "CoinPickups" }, Engine.SoundLog);

        Do("click Level1", "wait 6");
        Collider body = Car.GetComponent<Collider>();
        Engine.SoundLog.Clear();
        // Two collision sounds are asked for 0.02 s apart, at 29 m and 31 m ahead. Only one
        // MetalHit is logged, so the second request is dropped.
        GameRoot.Sound.GenerateSoundForCollider(body, Car.position + new Vector3(0f, 0f, 29f), true);
        Do("wait 0.02");
        GameRoot.Sound.GenerateSoundForCollider(body, Car.position + new Vector3(0f, 0f, 31f), true);
        Assert.Equal(new[] { "MetalHit" }, Engine.SoundLog);

        // Music is turned off from the pause settings. It stops playing, and the off state is
        // saved and kept after the restart.
        Do("click PauseButton", "click PauseSettingsButton", "click MusicButton");
        Assert.False(music.isPlaying);
        Assert.False(PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.Music, true));
        Start();
        Assert.False(GameRoot.Sound.isMusicEnabled);
        Assert.DoesNotContain(Engine.SoundLog, clip => clip.StartsWith("Music"));
    }

    // J25
    [Fact]
    public void J25_CheatsGiveMoneyEffectWinAndExplode()
    {
        // F1 is the money cheat. Starting from none, it leaves 100 coins.
        Do("key F1");
        Assert.Equal(100, Gameplay.money);
        StartRace();
        // Seeds Unity's random generator so that F3 picks the same camera effect on every run.
        Random.InitState(1);
        Do("key F3");
        Assert.NotNull(Object.FindObjectOfType<CameraEffectBase>());
        Do("key F4", "wait 0.5");
        Assert.Contains("EndTitle: You win!", Screen());
        // After a replay, F2 destroys the car. The end type is Killed, and the title is one of the
        // two words the pattern allows.
        Do("click ReplayButton", "wait 6", "key F2", "wait 0.5");
        Assert.Equal(GameManager.EndGameType.Killed, GameRoot.Game.gameEndType);
        Assert.Matches("EndTitle: (Wasted|Wrecked)!", Screen());
    }

    // J27 (weather and mission-complete camera effects)
    [Fact]
    public void J27_WeatherDimsAndClearsAndWinSlowsTime()
    {
        StartRace();
        // The end-game effect is created and destroyed without ever being activated. The wait then
        // checks that no errors were logged for it.
        Object.Destroy(Object.Instantiate(Gameplay.endGameEffectPrefab).gameObject); // never activated: nothing to clean up
        Do("wait 0.1");
        Assert.Empty(Engine.Errors);
        float ambient = RenderSettings.ambientIntensity;
        // Set to 0 so that no bust ends the race while the test waits for weather.
        Gameplay.bustedDistanceSq = 0f; // no bust ends the race first
        EffectGenerator effects = Object.FindObjectOfType<EffectGenerator>();
        // A chance of 1 makes the generator's own periodic check start an effect. The loop waits
        // up to 10 s for rain, then sets the chance to 0 so that no further effect starts.
        effects.effectChance = 1f;
        for (int i = 0; i < 10 && Object.FindObjectOfType<WeatherEffect>() == null; i++) Do("wait 1"); // rain comes from the generator's own check
        effects.effectChance = 0f;
        Do("wait 1.1");
        Assert.NotNull(Object.FindObjectOfType<WeatherEffect>());
        // Rain halves the ambient light, compared to 3 decimal places. After 20 s the weather is
        // gone and the light is back at its old value.
        Assert.Equal(ambient * 0.5f, RenderSettings.ambientIntensity, 3);
        Do("wait 20");
        Assert.Null(Object.FindObjectOfType<WeatherEffect>());
        Assert.Equal(ambient, RenderSettings.ambientIntensity, 3);

        // The F4 win starts the mission-complete effect, which slows time to between 0.1 and 0.9
        // of normal speed.
        Do("key F4", "wait 3");
        Assert.NotNull(Object.FindObjectOfType<MissionCompleteEffect>());
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
    }

    // J27 (camera culling, obstacle fader, 3D marker, follow player, drop to ground, terrain, mobile-only)
    [Fact]
    public void J27_CameraAndSceneryFollowThePlayer()
    {
        StartRace();
        Assert.Equal(40f, Camera.main.farClipPlane);
        Renderer building = Named("Building").GetComponent<Renderer>();
        // With the car at z 110, the building's material is swapped to Fade. At z -60 it is back
        // to Concrete and the finish marker is shown.
        Car.position = new Vector3(0f, 0.8f, 110f);
        Do("wait 1");
        Assert.Equal("Fade", building.sharedMaterial.name);
        Assert.False(Named("TouchControls").activeSelf);
        Image marker = Named("FinishMarker").GetComponent<Image>();
        Assert.False(marker.enabled);
        Car.position = new Vector3(0f, 0.8f, -60f);
        Do("wait 1");
        Assert.Equal("Concrete", building.sharedMaterial.name);
        Assert.True(marker.enabled);
        // The sky light stays 20 m above the car.
        Assert.Equal(Car.position.y + 20f, Named("SkyLight").transform.position.y, 3);

        // The package is lifted 10 m. Within one 0.02 s step it is back at a height of 0.5.
        Transform package = Named("Package2").transform;
        package.position += Vector3.up * 10f;
        Do("wait 0.02");
        Assert.Equal(0.5f, package.position.y, 3);

        TerrainSurface terrain = Object.FindObjectOfType<TerrainSurface>();
        float friction;
        int surface;
        // SamplePoint returns the friction and surface index at a point. Comparing them as a tuple
        // checks both values in one assertion.
        terrain.SamplePoint(new Vector3(190f, 0f, -130f), out friction, out surface);
        Assert.Equal((0.6f, 1), (friction, surface));
        terrain.SamplePoint(new Vector3(190f, 0f, 250f), out friction, out surface);
        Assert.Equal((0.3f, 3), (friction, surface));
    }

    // J27 (traffic, pedestrians, cops, helicopter, weapons, dim color, despawn timeout)
    [Fact]
    public void J27_MobsSpawnMoveFireAndDie()
    {
        // A best time for level 16 is stored before the restart. Level17 is then clicked on the
        // menu's second page.
        PlayerPrefsExt.Set<float>("RaceyTrack.LevelBest.16", 40f);
        Start();
        // The seed makes the spawned mobs the same on every run.
        Random.InitState(3);
        Do("click PlayButton", "click NextPageButton", "click Level17", "wait 8");
        string[] mobs = { "TrafficCar(Clone)", "Pedestrian(Clone)", "Cop(Clone)", "Helicopter(Clone)" };
        // Records where each mob starts. Half a second later, at least one mob of each kind must
        // have moved.
        Dictionary<GameObject, Vector3> at = mobs.SelectMany(Active).ToDictionary(mob => mob, mob => mob.transform.position);
        Do("wait 0.5");
        foreach (string mob in mobs) Assert.Contains(Active(mob), go => go.transform.position != at[go]);

        AbstractWeapon gun = Active("Helicopter(Clone)")[0].GetComponent<AbstractWeapon>();
        Engine.SoundLog.Clear();
        // Attack returns true when a shot is fired. One shot leaves 29 rounds and logs a Gunfire
        // sound.
        Assert.True(gun.Attack());
        Do("wait 0.2");
        Assert.Equal(29, gun.ammo);
        Assert.Contains("Gunfire", Engine.SoundLog);
        Rigidbody helicopter = gun.GetComponent<Rigidbody>();
        helicopter.velocity = Vector3.zero;
        // With velocity reset and time at half speed, 1 s of real time is 0.5 s of game time. At 1
        // m/s² that gives about 0.5 m/s, whatever the frame rate.
        Time.timeScale = 0.5f;
        Do("wait 1");
        Time.timeScale = 1f;
        Assert.InRange(helicopter.velocity.magnitude, 0.45f, 0.55f); // 1 m/s² over 0.5 s of game time, at any frame rate

        GameObject walker = Active("Pedestrian(Clone)").First(go => go.transform.position != at[go]);
        // A pedestrian that has moved is chosen, so standing still after its AI is disabled cannot
        // be mistaken for a pedestrian that never walked.
        walker.GetComponent<PedestrianAI>().enabled = false;
        Vector3 stopped = walker.transform.position;
        Do("wait 0.5");
        Assert.Equal(stopped, walker.transform.position); // its AI stops with the component
        walker.GetComponent<PedestrianAI>().enabled = true;

        GameObject person = Active("Pedestrian(Clone)")[0];
        // Damage dims the pedestrian's material to mid grey.
        person.GetComponent<DestroyableObject>().ApplyDamage(10f, Car.gameObject);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), person.GetComponent<Renderer>().sharedMaterial.color);

        int money = Gameplay.money;
        DestroyableObject cop = Active("Cop(Clone)")[0].GetComponent<DestroyableObject>();
        // Killing a cop pays 1 coin and shows one coin effect, which is gone after 1.1 s. The cop
        // is then waited for, up to 10 s, until the pool brings it back with full hp.
        cop.ApplyDamage(10f, Car.gameObject);
        Assert.Equal(money + 1, Gameplay.money);
        Assert.Single(Active("BonusCoinEffect(Clone)"));
        Do("wait 1.1");
        Assert.Empty(Active("BonusCoinEffect(Clone)"));
        for (int i = 0; i < 10 && !cop.gameObject.activeSelf; i++) Do("wait 1");
        Assert.Equal(5f, cop.hp); // back from the pool whole

        // With every graph node unwalkable, traffic that has been despawned does not come back
        // within 2 s.
        foreach (Pathfinding.GraphNode node in AstarPath.active.graphs[0].nodes) node.Walkable = false;
        Object.FindObjectOfType<NavTrafficSpawner>().DespawnAll();
        Do("wait 2");
        Assert.Empty(Active("TrafficCar(Clone)")); // no walkable road to ride from
    }

    // J27 (explosions, damage, vehicle damage effects, destructibles, respawn trigger)
    [Fact]
    public void J27_FenceBreaksExplosionDamagesAndRespawn()
    {
        StartRace();
        Rigidbody plank = Named("Plank1").GetComponent<Rigidbody>();
        // The planks stay kinematic until the fence breaks. Driving into it for 1.5 s plays Wood
        // and turns gravity on.
        Assert.True(plank.isKinematic); // fixed until the fence breaks
        Car.position = new Vector3(8f, 0.8f, 44f);
        Engine.SoundLog.Clear();
        Do("hold UpArrow", "wait 1.5", "release UpArrow");
        Assert.Contains("Wood", Engine.SoundLog);
        Assert.True(plank.useGravity);
        GameObject fence = Named("Fence");
        // Turning the fence off and on rebuilds it fixed. ActivateParent then breaks it again
        // without a collision.
        fence.SetActive(false);
        fence.SetActive(true); // put up again, and broken again
        Assert.True(plank.isKinematic);
        fence.GetComponent<DestructibleGroup>().ActivateParent(Car.gameObject);
        Assert.True(plank.useGravity);

        GameObject barrel = Named("Barrel");
        // The barrel is turned off and on to restore it. Placing the stopped car on it still marks
        // it as activated.
        barrel.SetActive(false);
        barrel.SetActive(true); // restored, its touch still scores
        Car.position = new Vector3(-8f, 0.8f, 45f);
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Do("wait 0.1");
        Assert.True(barrel.GetComponent<ScoringObject>().activated);

        Car.position = new Vector3(-8f, 0.8f, 42f);
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // The barrel's explosion takes the car below its full 20 hp, to between 15 and 19.9.
        Named("Barrel").GetComponent<DestroyableObject>().ApplyDamage(1f, Car.gameObject);
        Do("wait 0.1");
        DestroyableObject car = Car.GetComponent<DestroyableObject>();
        Assert.InRange(car.hp, 15f, 19.9f);
        Assert.Empty(Active("Smoke(Clone)"));
        // Damage that brings the car down to 8 hp starts one smoke effect, where none was showing
        // before.
        car.ApplyDamage(car.hp - 8f, Named("Cone"));
        Assert.Single(Active("Smoke(Clone)"));

        // This spot sets off the respawn. The car is back near z 0 with full hp, the first chunk's
        // cop spawner tracks it again, and driving forward still works.
        Car.position = new Vector3(30f, 0.8f, 40f);
        Do("wait 0.1");
        Assert.Contains("Messages: Back on the road", Screen());
        Assert.Equal(20f, Car.GetComponent<DestroyableObject>().hp);
        Assert.InRange(Car.position.z, -1f, 1f);
        Assert.Equal(Car, GameRoot.Loader.loadedChunks[0].copSpawner.activatorTransform);
        Do("hold UpArrow", "wait 1", "release UpArrow");
        Assert.True(Car.position.z > 2f);
    }

    // J27 (show counters, page toggles, toggle groups, animated money, hint box, message box, particle colors)
    [Fact]
    public void J27_MenuWidgets()
    {
        // Only the chosen tab's page is shown.
        Do("click StatsTab");
        Assert.Contains("( ) GarageTab  (x) StatsTab", Screen());
        Assert.Contains("StatsInfo: Your driving record", Screen());
        Assert.DoesNotContain("GarageInfo", Screen());

        // The coin counter counts up to the new total instead of jumping to it: partway after 0.1
        // s, and 100 after 3 s.
        Gameplay.AddMoney(100);
        Do("wait 0.1");
        int shown = int.Parse(Host.Find<Text>("Coins").text);
        Assert.InRange(shown, 1, 99);
        Do("wait 3");
        Assert.Contains("Coins: 100", Screen());

        GameRoot.UI.ShowMessage("Hello");
        Assert.Contains("Messages: Hello", Screen());
        // The message is fading at 2.8 s and gone by 3.1 s.
        Do("wait 2.8");
        Assert.InRange(Host.Find<Text>("Messages").color.a, 0.01f, 0.99f);
        Do("wait 0.3");
        Assert.DoesNotContain("Hello", Screen());

        // A hint stops time until it is closed.
        GameRoot.UI.ShowHint("Drive fast", "Hint");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("HintText: Drive fast", Screen());
        Do("click HintCloseButton");
        Assert.Equal(1f, Time.timeScale);

        RandomParticleColors confetti = GameRoot.UI.winPanel.GetComponentInChildren<RandomParticleColors>(true);
        // Emit adds exactly 4 particles with the given color as their start color.
        confetti.Emit(4, new Color32(255, 0, 0, 255));
        Assert.Equal(4, confetti.GetComponent<ParticleSystem>().particleCount);
        Assert.Equal(Color.red, confetti.GetComponent<ParticleSystem>().startColor);

        // The tip is shown on the second of these restarts and not on the third.
        Start();
        Start();
        Assert.Contains("Tip:", Screen());
        Start();
        Assert.DoesNotContain("Tip:", Screen());
    }

    // J28
    [Fact]
    public void J28_PlatformAndVersionSelection()
    {
        Assert.False(Named("AndroidOnly").activeSelf);
        Assert.True(Named("FreeVersion").activeSelf);
        BundleProperty property = new BundleProperty();
        property.strings = new[]
        {
            new BundleProperty.BundleString { value = "fallback" },
            new BundleProperty.BundleString { value = "android", selector = new BundleSelector { platform = Platforms.Android } }
        };
        // The cast picks the entry whose selector matches the running platform. With no Android
        // match here, it uses the entry without a selector.
        Assert.Equal("fallback", (string)property);
        // An entry for Standalone and the selected version then wins over the fallback.
        property.strings = property.strings.Concat(new[]
        {
            new BundleProperty.BundleString { value = "desktop", selector = new BundleSelector { platform = Platforms.Standalone, versionId = BundleInfo.SelectedVersionId } }
        }).ToArray();
        Assert.Equal("desktop", (string)property);
    }

    // J29
    [Fact]
    public void J29_TypedPrefsRaiseChangesAndSurviveRestart()
    {
        List<string> changes = new List<string>();
        // The handler is removed in finally, so a failing set cannot leave it subscribed for later
        // tests.
        PlayerPrefsExt.PrefChanged record = (key, value) => changes.Add(key + "=" + value);
        PlayerPrefsExt.onPrefChanged += record;
        try
        {
            PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.RateUs, true);
            PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.RateReward, 7);
            PlayerPrefsExt.SetLong(PlayerPrefsExt.PrefKeys.PlayerProgression, 1234567890123L);
            PlayerPrefsExt.Set<string>(PlayerPrefsExt.PrefKeys.ShareReward, "#FF0000");
            PlayerPrefsExt.SetEnumArray(PlayerPrefsExt.PrefKeys.LevelProgression, new[] { KeyCode.F1, KeyCode.Escape });
        }
        finally
        {
            PlayerPrefsExt.onPrefChanged -= record;
        }
        Assert.Equal(new[] { "RateUs=True", "RateReward=7", "PlayerProgression=1234567890123", "ShareReward=#FF0000", "LevelProgression=F1\u0003Escape" }, changes);
        PlayerPrefsExt.Set("Test.color", Color.green);
        PlayerPrefsExt.Set<float>("Test.float", 0.25f);
        PlayerPrefsExt.SetArray("Test.ints", new[] { 1, 2, 3 });

        Start();
        Assert.True(PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.RateUs));
        Assert.Equal(7, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.RateReward));
        Assert.Equal(1234567890123L, PlayerPrefsExt.GetLong(PlayerPrefsExt.PrefKeys.PlayerProgression, 0L));
        // The hex string saved under ShareReward is read back as red. A Color is written and read
        // under the same key.
        Assert.Equal(Color.red, PlayerPrefsExt.Get(PlayerPrefsExt.PrefKeys.ShareReward, Color.black));
        Assert.Equal(Color.green, PlayerPrefsExt.Get("Test.color", Color.black));
        PlayerPrefsExt.Set(PlayerPrefsExt.PrefKeys.ShareReward, Color.blue);
        Assert.Equal(Color.blue, PlayerPrefsExt.Get(PlayerPrefsExt.PrefKeys.ShareReward, Color.black));
        Assert.Equal(new[] { KeyCode.F1, KeyCode.Escape }, PlayerPrefsExt.GetEnumArray<KeyCode>(PlayerPrefsExt.PrefKeys.LevelProgression));
        Assert.Equal(0.25f, PlayerPrefsExt.Get<float>("Test.float", 0f));
        Assert.Equal(new[] { 1, 2, 3 }, PlayerPrefsExt.GetArray<int>("Test.ints"));
    }

    // J30
    [Fact]
    public void J30_CarXpLevelsUpWithSoundAndIsSavedPerCar()
    {
        PlayerManager players = GameRoot.Players;
        Engine.SoundLog.Clear();
        // 4 XP leaves level 1, 5 in total gives level 2, and 17 in total gives level 3. Each level
        // gained logs one LevelUp.
        players.IncreaseXP(4);
        Assert.Equal(1, players.level);
        players.IncreaseXP(1);
        Assert.Equal(2, players.level);
        players.IncreaseXP(12);
        Assert.Equal(3, players.level);
        Assert.Equal(new[] { "LevelUp", "LevelUp" }, Engine.SoundLog);

        Do("quit");
        Start();
        Assert.Equal(3, GameRoot.Players.level);
        // XP is kept per car: the level survives a quit and restart, while another car's data
        // stays at level 1.
        Assert.Equal(1, GameRoot.Players.GetPlayerData("raceytrack.cars.car102").level);
    }

    // Rules: AdsManager frequencies and disabled ads
    [Fact]
    public void Rule_AdsFrequenciesAndDisabledAds()
    {
        AdsManager ads = GameRoot.Ads;
        // The wait gets past the start-up ad, so it is not counted.
        Do("wait 2.1"); // past the scenes' start-up ad
        AdLog log = RecordAds();
        ads.pauseGameAdFrequency = 2;
        ads.endGameFrequency = 3;
        // With a pause frequency of 2, four requests show 2 ads. With an end frequency of 3, three
        // requests add 1 more.
        for (int i = 0; i < 4; i++) ads.ShowPauseGameAds();
        Assert.Equal(2, log.calls.Count(call => call == "interstitial"));
        for (int i = 0; i < 3; i++) ads.ShowMissionEndAds();
        Assert.Equal(3, log.calls.Count(call => call == "interstitial"));

        log.calls.Clear();
        // With ads off, both callbacks still receive true, and no ad, banner or start-up call
        // reaches the handler within 4 s.
        ads.disableAds = true;
        List<bool> closed = new List<bool>();
        ads.ShowPauseGameAds(closed.Add);
        ads.ShowMissionEndAds(closed.Add);
        ads.ShowBanner();
        ads.ShowStartupAds();
        Do("wait 4");
        Assert.Equal(new[] { true, true }, closed);
        Assert.DoesNotContain(log.calls, call => call != "fetch");
    }

    // Rules: PlayerPrefsExt defaults, bad values and arrays
    [Fact]
    public void Rule_PrefsDefaultsBadBoolAndArrays()
    {
        Assert.False(PlayerPrefs.HasKey("ShareReward"));
        // When the key is absent, GetInt returns the default and also saves it as text.
        Assert.Equal(4, PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.ShareReward, 4));
        Assert.Equal("4", PlayerPrefs.GetString("ShareReward"));

        // "yes" is not read as a bool, so GetBool returns whichever default it is given, and Get
        // with a Color default returns that default.
        PlayerPrefsExt.Set<string>(PlayerPrefsExt.PrefKeys.RateUs, "yes");
        Assert.True(PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.RateUs, true));
        Assert.False(PlayerPrefsExt.GetBool(PlayerPrefsExt.PrefKeys.RateUs, false));
        Assert.Equal(Color.blue, PlayerPrefsExt.Get(PlayerPrefsExt.PrefKeys.RateUs, Color.blue));

        PlayerPrefs.SetString("Test.list", "a\u0003b");
        Assert.Equal(new[] { "a", "b" }, PlayerPrefsExt.GetArray<string>("Test.list"));
        // An empty string and a missing key both give null rather than an empty array.
        PlayerPrefs.SetString("Test.list", string.Empty);
        Assert.Null(PlayerPrefsExt.GetArray<string>("Test.list"));
        Assert.Null(PlayerPrefsExt.GetArray<int>("Test.none"));
        PlayerPrefsExt.SetEnumArray("Test.keys", new[] { KeyCode.A, KeyCode.B });
        Assert.Equal("A\u0003B", PlayerPrefs.GetString("Test.keys"));
        Assert.Equal(new[] { KeyCode.A, KeyCode.B }, PlayerPrefsExt.GetEnumArray("Test.keys", new KeyCode[0]));
        Assert.Equal(new[] { KeyCode.Z }, PlayerPrefsExt.GetEnumArray("Test.none", new[] { KeyCode.Z }));
        // For Money's key the enum array comes back empty rather than null.
        Assert.Empty(PlayerPrefsExt.GetEnumArray<KeyCode>(PlayerPrefsExt.PrefKeys.Money));
    }

    // Rules: {Key} and {0} formats, unknown keys, FormatTime
    [Fact]
    public void Rule_LocalizedFormatsAndTimes()
    {
        LanguageManager local = GameRoot.Local;
        // {Key} is replaced by its text, and the arguments then fill its {0} and {1}.
        Assert.Equal("Checkpoint 2/3", local.GetString("{Menu.Checkpoint}", 2, 3));
        // Without arguments, {0} is left as it is, and an unknown key keeps its braces.
        Assert.Equal("Level {0} {Menu.Nope}", local.GetString("{Menu.Level} {0} {Menu.Nope}"));
        Assert.Equal("Menu.Nope", local.GetText("Menu.Nope"));
        Assert.Equal("hmin", local.GetString("{Menu.Hour}{Menu.Min}"));
        // 3725 s is 1 h 2 min 5 s. The text format drops the seconds and shows 1 h 2 min. 90 s
        // shows as 2 min.
        Assert.Equal("1 h 2 min", local.GetString(UIManager.FormatTime(3725f, UIManager.TimeFormat.HourMinText)));
        Assert.Equal("2 min", local.GetString(UIManager.FormatTime(90f, UIManager.TimeFormat.HourMinText)));
        // The default format shows minutes, seconds and hundredths: 65.5 s gives 01 : 05 : 50.
        Assert.Equal("01 : 05 : 50", UIManager.FormatTime(65.5f));
        Assert.Equal("42\u203250\u2033", UIManager.FormatTime(42.5f, UIManager.TimeFormat.SecMs));
        Assert.Equal("1 : 02 : 05", UIManager.FormatTime(3725f, UIManager.TimeFormat.HourMinSec));
    }
}
