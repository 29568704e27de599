// Tests of the race jobs (J1-J10, J26) and the race rules, played through the host's scenes.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Soomla.Store;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Each test gets a new instance, so the base constructor has already reset the engine on a fresh
/// prefs file and run one second into the menu before the test body starts; disposal then fails the
/// test if the engine logged any error, and deletes the file.
/// </summary>
public class RaceTests : GameTest
{
    /// <summary>The mobs' spawn points are random: the same draws each run.</summary>
    public RaceTests()
    {
        // Runs after the base constructor's Start, so seed 1 replaces the seed 0 set there for
        // every random draw from here on.
        UnityEngine.Random.InitState(1);
    }

    /// <summary>Restarts the player on the same prefs, with the same random draws each run.</summary>
    void Restart()
    {
        // Start reseeds with 0 and runs a second before the next line reseeds with 1, the same
        // order as in a fresh test, so a restarted test sees the same draws.
        Start();
        UnityEngine.Random.InitState(1);
    }

    static Transform Car { get { return GameRoot.Player.transform; } }

    /// <summary>
    /// Reads the first entry of the loader's loaded chunks, so it is usable only while a race chunk
    /// is loaded.
    /// </summary>
    static ThreatBasedSpawner Cops { get { return GameRoot.Loader.loadedChunks[0].copSpawner; } }

    static GameManager.GameplayStates State { get { return GameRoot.Game.gameState; } }

    /// <summary>Puts the car at that spot on the map and lets the physics see it there.</summary>
    void MoveCar(float x, float z)
    {
        // A height of 0.8 is the same lift above the spawn point that J5 expects; the short wait
        // gives physics frames at the new spot so any trigger there can fire.
        Car.position = new Vector3(x, 0.8f, z);
        Do("wait 0.1");
    }

    /// <summary>Stops the cop spawner and takes its cops away, so nobody busts a parked car.</summary>
    static void NoCops()
    {
        // Both steps are needed: disabling stops new spawns, and DespawnAll takes away the cops
        // already out.
        Cops.enabled = false;
        Cops.DespawnAll();
    }

    static void SaveBestTimes(int levels, float time)
    {
        // Writes one best-time key per level counting from 1; for example 13 levels at 20 fill
        // keys 1 to 13 with 20 s. Callers Restart afterwards so the game reads them at start.
        for (int i = 1; i <= levels; i++) PlayerPrefsExt.Set<float>("RaceyTrack.LevelBest." + i, time);
    }

    // J1
    [Fact]
    public void J1_PreloaderStopsAtSetupCheck()
    {
        // Runs the preloader scene on its own, without the Start helper, and expects it to stay
        // there for 5 s without creating GameRoot.
        Engine.Reset(prefs);
        Scenes.Register();
        Engine.LoadScene(Scenes.Preloader);
        Engine.Run(5f);
        Assert.Equal(Scenes.Preloader, Application.loadedLevel);
        Assert.DoesNotContain(Engine.Objects(), go => go.name == "GameRoot");

        Engine.Reset(prefs);
        Scenes.Register();
        Engine.LoadScene(Scenes.Preloader);
        // The flag is changed after the scene is loaded but before any frame runs.
        Host.Find<Preloader>("PreloaderCanvas").singleBinary = false;
        Engine.Run(1f);
        Assert.Contains("PreloaderText: Use GooglePlayDownloader only on Android device!", Screen());
        Assert.Equal(Scenes.Preloader, Application.loadedLevel);
    }

    // J2
    [Fact]
    public void J2_FirstLaunchGivesCar101AndNoCoins()
    {
        Assert.Same(GameRoot.States.Menu, GameRoot.States.activeState);
        Assert.Equal("raceytrack.cars.car101", GameRoot.Players.selectedPlayerId);
        Assert.Equal("raceytrack.cars.car101", StoreInventory.GetEquippedVirtualGood(SoomlaAssets.CARS_CATEGORY.Name).ID);
        Assert.Equal(0, Gameplay.money);
        Assert.Contains("Coins: 0", Screen());
        Assert.Contains("[PlayButton]", Screen());
        // The first launch has already written its marker to the prefs file on disk, not only to
        // memory.
        Assert.Contains("PlayerInitialized", File.ReadAllText(prefs));

        // a later launch is not a first launch: the coins stay
        Gameplay.AddMoney(30, false);
        // Restart keeps the same prefs path, so this launch finds the marker and must keep the 30
        // coins rather than start again from 0.
        Restart();
        Do("wait 1");
        Assert.Equal(30, Gameplay.money);
        Assert.Contains("Coins: 30", Screen());
    }

    // J3
    [Fact]
    public void J3_LevelSelectOpensOnSelectedPageAndGoesBack()
    {
        // Thirteen best times are saved before Restart so the game reads them at start; the test
        // then expects level 14 to be the selected level.
        SaveBestTimes(13, 20f);
        Restart();
        Assert.Equal("14", Gameplay.selectedLevel.uid);
        Assert.Contains(Engine.SoundLog, clip => clip.StartsWith("Music"));

        Do("click PlayButton");
        // Level select opens on the page holding the selected level, here Page2 for level 14.
        Assert.True(Named("Page2").activeSelf);
        Assert.False(Named("Page1").activeSelf);
        Assert.Contains("Level14Name: 14", Screen());

        Do("click LevelBackButton");
        Assert.Null(Host.Find<LevelSelectUI>("LevelSelectPanel"));
        Assert.NotNull(Host.Find<MenuPanel>("CarPanel"));

        // Shows the panel again and counts its hide events only from this point on.
        Do("click PlayButton");
        int hidden = 0;
        Host.Find<LevelSelectUI>("LevelSelectPanel").onHideComplete += panel => hidden++;
        Do("click LevelBackButton");
        Assert.Equal(1, hidden); // once, however often the panel was shown

        Do("click PlayButton");
        Assert.NotNull(Host.Find<LevelSelectUI>("LevelSelectPanel"));
        // Escape must close the panel the same way the back button does.
        Do("key Escape");
        Assert.Null(Host.Find<LevelSelectUI>("LevelSelectPanel"));
    }

    // J4
    [Fact]
    public void J4_LevelButtonsShowStateAndPlay()
    {
        // Only level 1 gets a best time, so the screen must show level 2 playable without a best
        // label and level 3 disabled.
        SaveBestTimes(1, 12.3f);
        Restart();
        Do("click PlayButton");
        string screen = Screen();
        Assert.Contains("Level1Name: 1", screen);
        // 12.3 s is checked only up to the ′ mark that follows the whole seconds.
        Assert.Contains("Level1Best: 12′", screen);
        Assert.Contains("[Level1] ", screen);
        Assert.Contains("[Level2] ", screen);
        Assert.DoesNotContain("Level2Best", screen);
        Assert.Contains("[Level3] (disabled)", screen);

        // 2.5 s covers the 2 s level load seen in J5 and leaves the race in its countdown.
        Do("click Level1", "wait 2.5");
        Assert.Equal("1", Gameplay.selectedLevel.uid);
        Assert.Same(GameRoot.States.Game, GameRoot.States.activeState);
        Assert.Contains("LevelLabel: Level 1", Screen());
    }

    // J5
    [Fact]
    public void J5_RaceStartsAfterLoadAndCountdown()
    {
        // Starts at -1 so that an event that never fires cannot pass the check below.
        int started = -1;
        GameRoot.Loader.onLevelLoadingStarted += level => started = level;
        Do("click PlayButton", "click Level1");
        Assert.NotNull(Host.Find<MenuPanel>("LoaderOverlay"));
        // The event has already fired by the time the click returns.
        Assert.Equal(Scenes.FirstMap, started);

        Do("wait 2");
        LoaderChunk chunk = GameRoot.Loader.loadedChunks.Single();
        Assert.Equal(Scenes.FirstMap, GameRoot.Loader.loadedChunkId);
        Assert.Null(Host.Find<MenuPanel>("LoaderOverlay"));
        // The car stands 0.8 above the chunk's first spawn point, the same height MoveCar uses.
        Assert.Equal(chunk.spawnPoints[0].position + Vector3.up * 0.8f, Car.position);
        Assert.NotNull(Car.GetComponent<DalleTorInput>());
        Assert.Same(Car, CameraFollow.mainCamera.player);
        // Through the countdown, controls stay locked and no mission is active yet.
        Assert.True(GameRoot.Game.controlsLocked);
        Assert.Null(MissionManager.instance.activeMission);

        // Three more seconds end the countdown: load and countdown together take 5 s from the
        // click, which is why StartRace waits 6.
        Do("wait 3");
        Assert.False(GameRoot.Game.controlsLocked);
        Assert.Same(chunk.missions[0], MissionManager.instance.activeMission);
        // Only the spawners of the first threat level come on; at least one other spawner in the
        // chunk stays off.
        Assert.All(chunk.threatSetup[0].spawners, spawner => Assert.True(spawner.enabled));
        Assert.Contains(chunk.allSpawners, spawner => !spawner.enabled);
    }

    // J6
    [Fact]
    public void J6_KeyboardAndTouchDriveUntilSetupLock()
    {
        StartRace();
        // At full throttle and VehicleParent's default acceleration of 10 m/s², 0.5 s reaches 5
        // m/s over about 1.25 m, and coasting back to rest covers about as much again, near 2.5 m,
        // inside the 1 to 5 m range checked.
        Do("hold UpArrow", "wait 0.5", "release UpArrow", "wait 0.6");
        Assert.InRange(Car.position.z, 1f, 5f);
        // No steering key was held, so x must stay 0 to three decimal places.
        Assert.Equal(0f, Car.position.x, 3);

        GameObject touch = Named("TouchControls");
        // The touch controls are inactive here, so the test calls their pointer handlers directly.
        Assert.False(touch.activeInHierarchy);
        VirtualButton accelerate = touch.GetComponentInChildren<VirtualButton>(true);
        VirtualAxisButton left = Named("LeftButton").GetComponent<VirtualAxisButton>();
        PointerEventData pointer = new PointerEventData(null);
        accelerate.OnPointerDown(pointer);
        left.OnPointerDown(pointer);
        Do("wait 0.8");
        accelerate.OnPointerUp(pointer);
        left.OnPointerUp(pointer);
        Do("wait 0.8");
        // Accelerate together with the left axis button must have moved the car further forward
        // and towards negative x.
        Assert.True(Car.position.z > 5f);
        Assert.True(Car.position.x < -0.1f);

        // By now controls are locked again; holding the throttle must then leave the car exactly
        // where it stood, so positions are compared exactly.
        Do("wait 3");
        Vector3 stopped = Car.position;
        Assert.True(GameRoot.Game.controlsLocked);
        Do("hold UpArrow", "wait 1", "release UpArrow");
        Assert.Equal(stopped, Car.position);
    }

    // J7
    [Fact]
    public void J7_CheckpointsInOrderWin()
    {
        StartRace();
        // Z 30 is the second marker, so reaching it first must show the invalid-checkpoint text
        // and leave the count at 0.
        MoveCar(0f, 30f);
        Assert.Contains(GameRoot.Local.GetText("Menu.InvalidCheckpoint"), Screen());
        Assert.Equal(0, MissionManager.instance.activeMission.currentCheckpoint);

        MoveCar(0f, 0f);
        // Driving forward from the start passes the markers at z 15, 30 and 45: after 2 s the
        // first has counted, and after 4 s the race is won.
        Do("hold UpArrow", "wait 2");
        Assert.Contains("CheckpointLabel: Checkpoint 1/3", Screen());
        Do("wait 2", "release UpArrow");

        string screen = Screen();
        Assert.Contains("EndTitle: You win!", screen);
        Assert.Matches("RaceTime: Time: 0[3-6]′\\d\\d″", screen);
        Assert.Contains("NewBestLabel: New best time!", screen);
        // A quick win pays a 10-coin time bonus, which is all the money after a start from 0.
        Assert.Contains("TimeBonusLabel:  +10", screen);
        Assert.Equal(10, Gameplay.money);
        // Winning level 1 unlocks level 2 only.
        Assert.False(Gameplay.levels[1].isLocked);
        Assert.True(Gameplay.levels[2].isLocked);
        float best = Gameplay.levels[0].bestTime;
        Assert.Equal(Gameplay.levels[0].lastTime, best);
        // The best time must be kept both in the prefs and in the file on disk.
        Assert.Equal(best, PlayerPrefsExt.Get<float>("RaceyTrack.LevelBest.1", 0f));
        Assert.Contains("RaceyTrack.LevelBest.1", File.ReadAllText(prefs));
    }

    // J8
    [Theory]
    [InlineData("timeout", GameManager.EndGameType.Timeout)]
    [InlineData("explode", GameManager.EndGameType.Killed)]
    [InlineData("damage", GameManager.EndGameType.Killed)]
    [InlineData("water", GameManager.EndGameType.Killed)]
    [InlineData("fall", GameManager.EndGameType.Killed)]
    [InlineData("busted", GameManager.EndGameType.Busted)]
    public void J8_RaceLost(string how, GameManager.EndGameType end)
    {
        StartRace();
        switch (how)
        {
            case "timeout":
                // With the cops off only the 60 s timer can end the race: StartRace left about 1 s
                // of race time, so 57 s more stays short of 60, and the 2 s wait below passes it.
                NoCops();
                Do("wait 57");
                Assert.Equal(GameManager.GameplayStates.Started, State);
                break;
            // The F2 host key blows up the car.
            case "explode": Do("key F2"); break;
            case "damage":
                // 15 damage must leave the car alive and 5 more must kill it: 20 in all, the full
                // health that J9's bar implies.
                GameRoot.Player.destroyable.ApplyDamage(15f, GameRoot.Player.gameObject);
                Do("wait 0.5");
                Assert.Equal(GameManager.GameplayStates.Started, State);
                GameRoot.Player.destroyable.ApplyDamage(5f, GameRoot.Player.gameObject);
                break;
            case "water": MoveCar(-30f, 40f); break;
            // Set without a wait; the 2 s wait below lets the game see the fall.
            case "fall": Car.position = new Vector3(0f, -11f, 0f); break;
            // The cops stay on and the car stands still, so the 7 s here and the 2 s below give
            // them time to bust it.
            case "busted": Do("wait 7"); break;
        }
        Do("wait 2");
        Assert.Equal(GameManager.GameplayStates.Ended, State);
        Assert.Equal(end, GameRoot.Game.gameEndType);
        // Reads the title after "EndTitle: "; a kill may show either of two titles.
        string title = Regex.Match(Screen(), "EndTitle: (.*)").Groups[1].Value;
        Assert.Contains(title, end == GameManager.EndGameType.Killed
            ? new[] { "Wasted!", "Wrecked!" }
            : new[] { end == GameManager.EndGameType.Busted ? "Busted!" : "Time is up!" });
        // A lost race shows no race time.
        Assert.DoesNotContain("RaceTime", Screen());
    }

    // J9
    [Fact]
    public void J9_HudShowsRaceState()
    {
        // 2.5 s is after loading but inside the countdown, so the timer is full and there is no
        // pause button yet; the cops can be stopped only now that a chunk is loaded.
        Do("click PlayButton", "click Level1", "wait 2.5");
        NoCops();
        string screen = Screen();
        Assert.Contains("LevelLabel: Level 1", screen);
        Assert.Contains("Timer: 60′00″", screen);
        Assert.DoesNotContain("[PauseButton]", screen);

        // Three more seconds end the countdown and leave about half a second of race time, so the
        // timer shows 59 s.
        Do("wait 3");
        screen = Screen();
        Assert.Matches("Timer: 59′\\d\\d″", screen);
        Assert.Contains("CheckpointLabel: Checkpoint 0/3", screen);
        Assert.Contains("HealthBar = 1.00", screen);
        Assert.Contains("[PauseButton]", screen);

        // 5 damage drops the bar from 1.00 to 0.75, which puts full health at 20.
        GameRoot.Player.destroyable.ApplyDamage(5f, GameRoot.Player.gameObject);
        ScoringObject cone = Named("Cone").GetComponent<ScoringObject>();
        // Five direct activations of the cone must add 1 coin on the HUD and take a coin effect
        // from the spawn pool.
        for (int i = 0; i < 5; i++) Gameplay.ActivateObject(cone);
        Do("wait 0.2");
        screen = Screen();
        Assert.Contains("HealthBar = 0.75", screen);
        Assert.Contains("HudCoins: 1", screen);
        Assert.True(GameRoot.Game.defaultSpawnPool.IsSpawned(Named("BonusCoinEffect(Clone)").transform));

        // the busted bar fills while a cop holds the stopped car after 10 s of race
        Do("wait 10");
        Assert.DoesNotContain("BustedBar", Screen());
        // With the cops back on, frames run one at a time until busting starts; the 1000-frame
        // bound ends the loop if it never does.
        Cops.enabled = true;
        for (int i = 0; i < 1000 && Gameplay.bustedProgress == 0f; i++) Engine.Frame();
        Do("wait 0.2");
        // Parsed with the invariant culture because the screen writes a dot for decimals; a value
        // strictly between empty and full shows the bar part-way filled.
        float bar = float.Parse(Regex.Match(Screen(), "BustedBar = (\\d\\.\\d\\d)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(bar, 0.01f, 0.99f);
    }

    // J10
    [Fact]
    public void J10_PickupsAndScoringPay()
    {
        StartRace();
        NoCops();
        // Moving along x 6 meets the pickups: money goes from 0 to 10, then to 115.
        MoveCar(6f, 20f);
        MoveCar(6f, 23f);
        Assert.Equal(10, Gameplay.money);
        MoveCar(6f, 26f);
        Assert.Equal(115, Gameplay.money);

        // The package at x -6, z 25 counts as 1 of 2 and sets its flag in the prefs.
        MoveCar(-6f, 25f);
        Assert.Contains("Packages found: 1/2", Screen());
        Assert.True(PlayerPrefsExt.Get<bool>("None_package2", false));

        // Driving through x ±4 at z 35 activates the cone and the lamp; the money is checked after
        // the direct activations below.
        MoveCar(4f, 35f);
        MoveCar(-4f, 35f);
        ScoringObject cone = Named("Cone").GetComponent<ScoringObject>();
        Assert.True(cone.activated);
        Assert.True(Named("Lamp").GetComponent<ScoringObject>().activated);
        // Two more activations must pay nothing, and the third pays 1 coin.
        Gameplay.ActivateObject(cone);
        Gameplay.ActivateObject(cone);
        Assert.Equal(115, Gameplay.money);
        Gameplay.ActivateObject(cone);
        Assert.Equal(116, Gameplay.money);

        Do("key F4", "wait 0.5", "click MenuButton", "wait 2"); // the group's progress outlives the race
        // Level 13 is started from code rather than the menu, then given the same 6 s that
        // StartRace waits.
        Gameplay.SelectLevel("13");
        Gameplay.Play();
        Do("wait 6");
        // On level 13 a package at this spot completes the group.
        MoveCar(-6f, 25f);
        Assert.Contains("Messages: All packages found!", Screen());
    }

    // J26
    [Fact]
    public void J26_ReversingStreamsChunks()
    {
        StartRace();
        // Reversing for 2.5 s takes the car into the second map, where Chunk3 replaces Chunk2 as
        // the only loaded chunk.
        Do("hold DownArrow", "wait 2.5");
        Assert.Equal(Scenes.SecondMap, GameRoot.Loader.loadedChunkId);
        Assert.Equal("Chunk3", GameRoot.Loader.loadedChunks.Single().name);
        Assert.DoesNotContain(Engine.Objects(), go => go.name == "Chunk2");

        // Streaming follows the car's position one chunk at a time: past z -80 the first map is
        // loaded again as Chunk2, and Chunk3 is gone.
        Do("wait 2", "release DownArrow", "wait 2");
        Assert.True(Car.position.z < -80f);
        Assert.Equal(Scenes.FirstMap, GameRoot.Loader.loadedChunkId);
        Assert.Equal("Chunk2", GameRoot.Loader.loadedChunks.Single().name);
        Assert.DoesNotContain(Engine.Objects(), go => go.name == "Chunk3");
    }

    // J7 rule: a win after 30 s pays no time bonus (the bonus is read from the race time before it is cleared)
    [Fact]
    public void Rule_SlowWinPaysNoTimeBonus()
    {
        StartRace();
        NoCops();
        // Teleporting to the first two markers counts them at once; the 30 s wait then pushes race
        // time past 30 s before the last marker.
        MoveCar(0f, 15f);
        MoveCar(0f, 30f);
        Do("wait 30");
        // Money is read just before the finish, so any time bonus would show as a difference.
        int money = Gameplay.money;
        MoveCar(0f, 45f);
        Do("wait 0.5");
        string screen = Screen();
        Assert.Contains("EndTitle: You win!", screen);
        Assert.Matches("RaceTime: Time: 3\\d′\\d\\d″", screen);
        Assert.DoesNotContain("TimeBonusLabel", screen);
        Assert.Equal(money, Gameplay.money);
    }

    // J7 rule: the saved best time is the smaller of the old best and this race's time
    [Theory]
    [InlineData(3f, false)]
    [InlineData(50f, true)]
    public void Rule_BestTimeKeepsMinimum(float previous, bool newBest)
    {
        // 3 s beats any drive of this race, so the old best stays and no new-best label shows; 50
        // s is beaten, so this race's time replaces it.
        SaveBestTimes(1, previous);
        Restart();
        StartRace();
        // Four seconds of throttle from the start reach the finish, as in J7.
        Do("hold UpArrow", "wait 4", "release UpArrow");
        Assert.Contains("EndTitle: You win!", Screen());
        float last = Gameplay.levels[0].lastTime;
        Assert.Equal(Math.Min(previous, last), PlayerPrefsExt.Get<float>("RaceyTrack.LevelBest.1", 0f));
        Assert.Equal(newBest, Screen().Contains("NewBestLabel"));
    }

    // J11 rule (RaceyTrackExtension.EndGame): a reset from pause ends the race to the menu, without the end screen
    [Fact]
    public void Rule_ResetEndsToMenu()
    {
        StartRace();
        Do("click PauseButton", "click ResetButton", "wait 1");
        Assert.Equal(GameManager.EndGameType.Reset, GameRoot.Game.gameEndType);
        Assert.Same(GameRoot.States.Menu, GameRoot.States.activeState);
        Assert.Empty(GameRoot.Loader.loadedChunks);
        // Compares with == rather than Assert.Null: in Unity a destroyed object equals null only
        // through the overloaded ==, which Assert.Null does not use.
        Assert.True(GameRoot.Player == null);
        string screen = Screen();
        Assert.Contains("[PlayButton]", screen);
        Assert.DoesNotContain("EndTitle", screen);
        // Time must run at normal speed again after leaving from the pause menu.
        Assert.Equal(1f, Time.timeScale);

        // 2.5 s lands inside the countdown; the 5 s wait after MenuButton outlasts the rest of
        // that countdown.
        Do("click PlayButton", "click Level1", "wait 2.5", "key F2", "wait 1", "click MenuButton", "wait 5"); // ended during the countdown
        Assert.Equal(GameManager.EndGameType.Killed, GameRoot.Game.gameEndType);
        Assert.Same(GameRoot.States.Menu, GameRoot.States.activeState);
        Assert.Empty(Engine.Errors); // the countdown stopped with the race
    }

    // J8 rules: no busted before 10 s of race time, nor while the car moves fast; busted once it stands
    [Fact]
    public void Rule_BustedOnlyAfter10sWhenStopped()
    {
        StartRace();
        // At about 8.5 s of race time a cop is within busting distance, yet nothing may fill
        // before 10 s.
        Do("wait 7.5");
        Assert.InRange(Cops.NearestMobDistanceSq(Car.position), 0f, Gameplay.bustedDistanceSq);
        Assert.Equal(GameManager.GameplayStates.Started, State);
        Assert.Equal(0f, Gameplay.bustedProgress);

        // carried along a clear strip at 20 m/s past 10 s of race time
        Car.position = new Vector3(100f, 0.8f, 0f);
        Rigidbody body = Car.GetComponent<Rigidbody>();
        // The velocity is set again before each frame because the car's own fixed step slows it
        // with no input; these frames must carry race time past 11 s, as checked below.
        for (int i = 0; i < 150; i++)
        {
            body.velocity = Car.forward * 20f;
            Engine.Frame();
        }
        Assert.True(Gameplay.gameplayTime > 11f);
        Assert.Equal(GameManager.GameplayStates.Started, State);

        // Standing for 10 s then ends the race busted.
        Do("wait 10");
        Assert.Equal(GameManager.EndGameType.Busted, GameRoot.Game.gameEndType);
    }

    // J7 rules: only the next marker counts; the last one is not live before its turn, and a marker
    // refused out of order counts once reached in order
    [Fact]
    public void Rule_MarkersCountOnlyInOrder()
    {
        StartRace();
        NoCops();
        IngameMission mission = MissionManager.instance.activeMission;
        // Markers stand at z 15, 30 and 45: the last marker first, then the second, must both be
        // refused, and the second stays live.
        MoveCar(0f, 45f);
        Assert.Equal(0, mission.currentCheckpoint);
        MoveCar(0f, 30f);
        Assert.Equal(0, mission.currentCheckpoint);
        Assert.True(mission.markers[1].gameObject.activeSelf);
        // Once the first counts, the second marker refused earlier counts too, and only then does
        // the last one win the race.
        MoveCar(0f, 15f);
        Assert.Equal(1, mission.currentCheckpoint);
        MoveCar(0f, 30f);
        Assert.Equal(2, mission.currentCheckpoint);
        Assert.Equal(GameManager.GameplayStates.Started, State);
        MoveCar(0f, 45f);
        Assert.Equal(GameManager.EndGameType.Win, GameRoot.Game.gameEndType);
    }
}
