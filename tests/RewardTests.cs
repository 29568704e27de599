// Tests of pause, the end screen and its rewards: gift, prize machine, video, rate us, gift timing
// and reminders, side missions (jobs J11 to J18 and the rules they rest on).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LocalNotifications;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class RewardTests : GameTest
{
    static EndUI End { get { return (EndUI)GameRoot.States.End.stateUI; } }
    static GiftExtension Gifts { get { return GameRoot.Game.GetExtension<GiftExtension>(); } }

    /// <summary>Drives the race to its finish from the end of the countdown.</summary>
    void Win()
    {
        Do("hold UpArrow", "wait 6", "release UpArrow");
        Assert.Contains("EndTitle: You win!", Screen());
    }

    /// <summary>Restarts the player as one who installed that long ago; with lastGift, one who has
    /// claimed the free gift and a gift at that play time.</summary>
    void Played(long seconds, long lastGift = -1)
    {
        PlayerPrefs.SetString("Time.InstallTime", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds).ToString());
        PlayerPrefs.DeleteKey("Gift.FreeGift");
        PlayerPrefs.DeleteKey("Gift.LastGiftTime");
        if (lastGift >= 0)
        {
            PlayerPrefs.SetString("Gift.FreeGift", "False");
            PlayerPrefs.SetString("Gift.LastGiftTime", lastGift.ToString());
        }
        PlayerPrefs.Save();
        Start();
    }

    /// <summary>Pins the end screen's random pick with that seed and refreshes it.</summary>
    static void Pick(int seed)
    {
        Random.InitState(seed);
        End.UpdateState();
    }

    /// <summary>The names of the reward buttons and prompts the end screen shows.</summary>
    static string Offer()
    {
        EndUI end = End;
        GameObject[] all = { end.giftButton, end.prizeButton, end.disabledGiftButton, end.videoAdButton, end.disabledSpinButton, end.ratePanel };
        return string.Join(" ", all.Where(go => go.activeSelf).Select(go => go.name));
    }

    static ScoringObject Scoring(string type)
    {
        return Engine.Objects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<ScoringObject>())
            .First(s => s != null && s.objectType == type);
    }

    static void CancelNotifications()
    {
        foreach (ScheduledNotification n in LocalNotificationService.Scheduled.ToArray()) LocalNotificationService.Cancel(n.id);
    }

    // J11
    [Fact]
    public void J11_PauseResumeSettingsAndReset()
    {
        StartRace();
        Do("click PauseButton");
        float time = Time.time;
        Do("wait 1");
        Assert.Contains("[ResumeButton]", Screen());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Time.time);
        Do("click ResumeButton", "wait 1");
        Assert.DoesNotContain("[ResumeButton]", Screen());
        Assert.True(Time.time > time);
        Do("click PauseButton", "pause", "resume"); // the pause screen keeps the scale it first found
        Assert.Equal(1f, Time.timeScale);

        Do("pause");
        Assert.Contains("[ResumeButton]", Screen());
        Assert.Equal(0f, Time.timeScale);
        Do("click PauseSettingsButton");
        Assert.Contains("[SettingsBackButton]", Screen());
        Do("key Escape"); // heard while the time scale is 0
        Assert.DoesNotContain("[SettingsBackButton]", Screen());
        Do("click PauseSettingsButton", "click SettingsBackButton", "click ResetButton", "wait 2");
        string screen = Screen();
        Assert.Contains("[PlayButton]", screen);
        Assert.DoesNotContain("[PauseButton]", screen);
        Assert.Equal(GameManager.EndGameType.Reset, GameRoot.Game.gameEndType);
        Assert.Equal(GameManager.GameplayStates.Menu, GameRoot.Game.gameState);
        Assert.Equal(1f, Time.timeScale);
    }

    // J12
    [Fact]
    public void J12_EndScreenReplayNextLevelAndMenu()
    {
        FieldInfo missionEndAds = typeof(AdsManager).GetField("endGameCounter", BindingFlags.NonPublic | BindingFlags.Instance);
        StartRace();
        Win();
        Do("click ReplayButton", "wait 6");
        Assert.Equal(1f, Time.timeScale);
        Assert.Matches("Timer: 5\\d′\\d\\d″", Screen());
        Assert.Contains("LevelLabel: Level 1", Screen());
        Assert.Equal(1, missionEndAds.GetValue(GameRoot.Ads));
        Win();
        Do("click NextLevelButton", "wait 6");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("LevelLabel: Level 2", Screen());
        Assert.Equal("2", Gameplay.selectedLevel.uid);
        Win();
        Do("click MenuButton", "wait 2");
        Assert.Contains("[PlayButton]", Screen());
        Assert.Equal(GameManager.GameplayStates.Menu, GameRoot.Game.gameState);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, missionEndAds.GetValue(GameRoot.Ads));
    }

    // J13
    [Fact]
    public void J13_FreeGiftFirstThenPrizeButton()
    {
        StartRace();
        Win();
        Assert.Equal("GiftButton", Offer());
        Do("click GiftButton", "wait 1");
        string screen = Screen();
        Assert.Contains("GiftAmount: 100", screen);
        Assert.Contains("EndCoins: 110", screen);
        Assert.Equal("PrizeButton", Offer());
    }

    // J14
    [Fact]
    public void J14_PrizeMachineLoseGivesFreeSpinThenWinsCar()
    {
        StartRace();
        Win();
        Do("click GiftButton", "click GiftCloseButton", "click PrizeButton");
        Random.InitState(14); // the wheel stops on a loss
        Do("click SpinButton", "wait 4");
        Assert.Equal(10, Gameplay.money);
        Assert.True(Host.Find<Button>("SpinButton").interactable);
        Assert.True(GameRoot.UI.prizeMachine.freeSpin);

        int unlocked = GameRoot.Players.players.Count(p => p.unlocked);
        Random.InitState(11); // the wheel stops on class 2
        Do("click SpinButton", "wait 4");
        Assert.Equal(10, Gameplay.money);
        PlayerData car = GameRoot.Players.selectedPlayer;
        Assert.Equal(PlayerData.CarClass.Class2, car.carClass);
        Assert.Equal(unlocked + 1, GameRoot.Players.players.Count(p => p.unlocked));
        Assert.True(car.unlocked);
        Assert.Contains("WonCarName: " + car.labelLong, Screen());

        Do("click ContinueButton", "wait 6");
        Assert.Contains("LevelLabel: Level 2", Screen());
        Assert.Equal(car.playerId, GameRoot.Players.selectedPlayerId);
        Start(); // the won car stays equipped, and the coins stay, after a restart
        Assert.Equal(car.playerId, GameRoot.Players.selectedPlayerId);
        Assert.Equal(10, Gameplay.money);
    }

    // J15
    [Fact]
    public void J15_VideoRewardPaysBonusAndShowsGift()
    {
        Played(700, 650);
        Do("wait 115"); // a video is offered 120 s of game time after the last offer at the earliest
        StartRace();
        Win();
        Assert.Equal("VideoButton", Offer()); // the video beats the due rate prompt
        Assert.Contains("VideoReward: 25", Screen());
        PlayerPrefsExt.SetBool(PlayerPrefsExt.PrefKeys.RateUs, true);
        Do("click VideoButton", "wait 1");
        Assert.Equal(35, Gameplay.money);
        Assert.Contains("GiftAmount: 25", Screen());
        Assert.Equal("NeedCoins", Offer()); // the spin prompt follows the video at once
    }

    // J16, and the rate prompt rule: due after 10 min of play time, never again once rated
    [Fact]
    public void J16_RateUsSavesAndOpensStore_MoreGamesShowsAd()
    {
        Played(700, 650);
        StartRace();
        Win();
        Pick(14); // a pick of the gift countdown: the due rate prompt overrides it
        Assert.Equal("RatePanel", Offer());

        bool adClosed = false;
        GameRoot.Ads.ShowPauseGameAds(ok => adClosed = ok); // waits for the next ad's close
        Do("click MoreGamesButton");
        Assert.True(adClosed);

        StringWriter console = new StringWriter();
        TextWriter output = Console.Out;
        Console.SetOut(console);
        try { Do("click RateButton"); }
        finally { Console.SetOut(output); }
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.racey.track.game", console.ToString());
        Assert.Equal("True", PlayerPrefs.GetString("RateUs"));
        Pick(4); // the pick of the rate prompt
        Assert.Equal(string.Empty, Offer());
        Pick(14);
        Assert.Equal("GiftCountdown", Offer());
    }

    // J17
    [Fact]
    public void J17_ReminderScheduledOnPauseAndQuit()
    {
        CancelNotifications();
        Do("pause", "resume");
        Assert.Empty(LocalNotificationService.Scheduled); // the free gift is pending

        StartRace();
        Win();
        Do("click GiftButton", "click GiftCloseButton");
        float left = Gifts.giftTimeLeft;
        Assert.InRange(left, 150f, 180f);
        Do("pause");
        ScheduledNotification reminder = Assert.Single(LocalNotificationService.Scheduled);
        Assert.Equal("Free gift", reminder.title);
        Assert.StartsWith("Your free gift is ready.", reminder.text);
        Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, left - 3, left + 1);

        // a device's clock runs on with the session, this test's does not: the install time moves back by the session's seconds
        PlayerPrefs.SetString("Time.InstallTime", (long.Parse(PlayerPrefs.GetString("Time.InstallTime")) - (long)Time.realtimeSinceStartup).ToString());
        Do("resume");
        CancelNotifications();
        Do("quit");
        reminder = Assert.Single(LocalNotificationService.Scheduled);
        Assert.InRange((reminder.fireDate - DateTime.Now).TotalSeconds, left - 3, left + 1);
        CancelNotifications();
    }

    // J18
    [Fact]
    public void J18_SideMissionGeneratedSteppedAndShown()
    {
        MissionsExtension missions = GameRoot.Game.GetExtension<MissionsExtension>();
        StartRace();
        Win();
        Assert.Null(missions.activeMission); // none while the free gift is pending
        Assert.DoesNotContain("MissionLabel", Screen());
        Do("click GiftButton", "click GiftCloseButton", "click ReplayButton", "wait 6");
        Win();
        MissionsExtension.Mission mission = missions.activeMission;
        Assert.NotNull(mission);
        string label = new[] { "traffic:Hit traffic cars", "props:Knock over props", "pedestrians:Scare pedestrians" }
            .First(l => l.StartsWith(mission.missionData.scoringObjectType + ":")).Split(':')[1];
        Assert.Contains("MissionLabel: " + label + " / 0/" + mission.total, Screen());

        Random.InitState(1); // the race's mobs, one of the mission's type among them, from the same draws each run
        Do("click ReplayButton", "wait 6");
        ScoringObject lamp = Scoring("lamps"), hit = Scoring(mission.missionData.scoringObjectType);
        lamp.ActivateScoringObject(GameRoot.Player.gameObject, lamp.transform.position);
        Assert.Equal(0, mission.progress);
        hit.ActivateScoringObject(GameRoot.Player.gameObject, hit.transform.position);
        Assert.Equal(1, mission.progress);

        MissionPanel panel = Engine.Objects().Select(go => go.GetComponent<MissionPanel>()).First(p => p != null);
        panel.UpdateState(mission);
        Assert.Equal(label + "\n1/" + mission.total, panel.missionLabel.text);
        Assert.True(panel.disabledGift.activeSelf);
        Assert.False(panel.enabledGift.activeSelf);

        for (int i = 1; i < mission.total; i++) Gameplay.ActivateObject(hit);
        panel.UpdateState(mission);
        Assert.Equal(label + "\n" + mission.total + "/" + mission.total, panel.missionLabel.text);
        Assert.False(panel.disabledGift.activeSelf);
        Assert.True(panel.enabledGift.activeSelf);
    }

    // J13: a due gift beats the pick, a claimed one forces the spin prompt, then the random pick
    [Fact]
    public void EndUI_RewardChoice_GiftForcedSpinAndRandomPick()
    {
        Played(200, 0); // the gift after 3 min of play is due
        StartRace();
        Win();
        Assert.Equal("GiftButton", Offer());
        Do("click GiftButton", "click GiftCloseButton");
        int money = Gameplay.money;
        Assert.InRange(money, 60, 89); // 10 won and a periodic gift
        Assert.Equal("NeedCoins", Offer()); // the refresh right after a claim shows the spin prompt whatever the pick
        Assert.Contains("NeedCoinsLabel: " + (100 - money), Screen());

        Pick(14); // picks 0 and 1: the countdown to the 10 min gift
        Assert.Equal("GiftCountdown", Offer());
        Assert.Contains("GiftTimer: 7 min", Screen());
        Pick(1);
        Assert.Equal("GiftCountdown", Offer());
        Pick(9);
        Assert.Equal("VideoButton", Offer());
        Assert.Contains("VideoReward: 25", Screen());
        Pick(0);
        Assert.Equal("NeedCoins", Offer());
        Pick(4);
        Assert.Equal("RatePanel", Offer());
    }

    // J14: a class whose cars are all unlocked still gives one of them, unlocking none
    [Fact]
    public void PrizeOutcome_AllUnlockedClassStillGivesACar()
    {
        foreach (PlayerData p in GameRoot.Players.players.Where(p => p.carClass == PlayerData.CarClass.Class5 && !p.unlocked)) StoreInventory.GiveItem(p.playerId, 1);
        int unlocked = GameRoot.Players.players.Count(p => p.unlocked);
        StartRace();
        Win();
        Do("click GiftButton", "click GiftCloseButton", "click PrizeButton");
        Random.InitState(12); // the wheel stops on class 5
        Do("click SpinButton", "wait 4");
        PlayerData car = GameRoot.Players.selectedPlayer;
        Assert.Equal(PlayerData.CarClass.Class5, car.carClass);
        Assert.Equal(unlocked, GameRoot.Players.players.Count(p => p.unlocked));
        Assert.Contains("WonCarName: " + car.labelLong, Screen());
    }

    // J17: the next gift after a claim is the first period above the claim's play time, past 12 h
    // 12 h later; the free gift is 100, a periodic one 50..79
    [Fact]
    public void GiftSchedule_PeriodsAndAmounts()
    {
        long[,] schedule = { { 400, 600 }, { 50000, 93200 } };
        for (int i = 0; i < schedule.GetLength(0); i++)
        {
            long played = schedule[i, 0], next = schedule[i, 1];
            Played(played);
            Assert.Equal(0f, Gifts.giftTimeLeft);
            Assert.Equal(100, Gifts.GenerateGift());
            int money = Gameplay.money;
            Gifts.ClaimGift();
            Assert.Equal(money + 100, Gameplay.money);
            Assert.InRange(Gifts.giftTimeLeft, next - played - 3, next - played);
        }

        Random.InitState(1);
        int[] amounts = Enumerable.Range(0, 300).Select(i => Gifts.GenerateGift()).ToArray();
        Assert.Equal(50, amounts.Min());
        Assert.Equal(79, amounts.Max());
    }
}
