/*
 * Handles timed gifts measured in play time seconds from TimeExtension. ClaimGift pays the
 * generated amount, records the claim time and computes when the next gift is due. The last claim
 * time and a one-time free gift flag are saved in PlayerPrefsExt on pause, SaveAll, quit and
 * claim, and read back on start and unpause. When pausing or quitting, a local notification is
 * scheduled for when the next gift is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GiftExtension : GameplayExtension {

    private const string LastGiftTimeKey = "Gift.LastGiftTime";
    private const string FreeGiftKey = "Gift.FreeGift";
    public bool allowFreeGift;

    /// <summary>
    /// Gift times in seconds: 3, 10 and 30 minutes, then 1, 3, 6 and 12 hours.
    /// </summary>
    private long[] GiftPeriods = new long[] { 3 * 60, 10 * 60, 30 * 60, 60 * 60, 3 * 60 * 60, 6 * 60 * 60, 12 * 60 * 60 };
    public int minPerioficGiftAmount = 50;
    public int maxPeriodicGiftAmount = 80;

    /// <summary>
    /// Reset to true on startup, then overwritten by the saved value, which defaults to true.
    /// </summary>
    private bool freeGift;

    private TimeExtension time;
    private LocalNotificationsExtension localNotify;

    private long lastGiftTime;
    private long nextGiftTime;

    private const string NotificationCaption = "Notification.Caption";
    private const string NotificationText = "Notification.Text";
    private int notificationId;

    private int lastGeneratedGift;

    public delegate void GiftClaimDelegate(int giftAmount);
    public event GiftClaimDelegate onGiftClaimed;

    public override void PostInitialize() {
        base.PostInitialize();
        freeGift = true;
        LoadGiftData();
        time = GameRoot.Game.GetExtension<TimeExtension>();
        time.OnTimeUpdated += Time_OnTimeUpdated;
        localNotify = GameRoot.Game.GetExtension<LocalNotificationsExtension>();
        notificationId = localNotify.GenerateNotificationId();
    }

    private void Time_OnTimeUpdated(long aliveTime, long pausedTime, long offlineTime) {
       
    }

    public override void StartMenu() {
        StartCoroutine(DelayedRoutines());
    }

    private IEnumerator DelayedRoutines() {
        yield return new WaitForSeconds(2.0f);
    }

    public override void PauseGame() {
        base.PauseGame();
        if (!GameRoot.isInitalized) return;
        SetupNotification();
        SaveGiftData();
    }

    public override void UnpauseGame() {
        base.UnpauseGame();
        if (!GameRoot.isInitalized) return;
        LoadGiftData();
    }

    public override void SaveAll() {
        base.SaveAll();
        SaveGiftData();
    }

    private void LoadGiftData() {
        lastGiftTime = PlayerPrefsExt.GetLong(LastGiftTimeKey, 0);
        nextGiftTime = GetNextGiftTime();
        freeGift = PlayerPrefsExt.Get<bool>(FreeGiftKey, true);
    }

    private void SaveGiftData() {
        PlayerPrefsExt.SetLong(LastGiftTimeKey, lastGiftTime);
        PlayerPrefsExt.Set(FreeGiftKey, freeGift);
    }

    private long GetNextGiftTime() {
        long result = -1;
        for (int i = 0; i < GiftPeriods.Length; i++) {
            // Picks the first period greater than the last claim time, so the early gifts come at
            // fixed play times. For example, a claim at 500 makes the next gift due at 600.
            if (lastGiftTime < GiftPeriods[i]) {
                result = GiftPeriods[i];
                break;
            }
        }
        if (result == -1) {
            // After the last fixed period, gifts repeat every 12 hours: a claim at 50000 gives
            // 93200.
            result = lastGiftTime + GiftPeriods[GiftPeriods.Length - 1];
        }
        return result;
    }

    /// <summary>
    /// Zero means ready; otherwise the seconds of play time left, which can go negative once the
    /// gift is due.
    /// </summary>
    public float giftTimeLeft { get { return freeGift && allowFreeGift ? 0 : nextGiftTime - time.playTime; } }

    public void CheckFreeGift() {
        // Only clears the flag, and needs allowFreeGift; the free amount itself comes from
        // GenerateGift.
        if (freeGift && allowFreeGift) {
            Debug.Log("GiftManager > generated free GIFT!");
            freeGift = false;
        }
    }

    /// <summary>
    /// The generated amount is kept so ClaimGift pays the same value; call this before ClaimGift.
    /// </summary>
    public int GenerateGift() {
        if (freeGift) {
            lastGeneratedGift = Config.FreeGift;
        }
        else {
            // Int Range excludes the maximum, so the defaults give 50 to 79.
            lastGeneratedGift = UnityEngine.Random.Range(minPerioficGiftAmount, maxPeriodicGiftAmount);
        }
        return lastGeneratedGift;
    }

    public void ClaimGift() {
        GameRoot.Game.Gameplay.AddMoney(lastGeneratedGift, true);
        lastGiftTime = time.playTime;
        nextGiftTime = GetNextGiftTime();
        // Any claim uses up the free gift.
        freeGift = false;
        SaveGiftData();
        if (onGiftClaimed != null) {
            onGiftClaimed.Invoke(lastGeneratedGift);
        }
    }

    private void OnApplicationQuit() {
        SetupNotification();
        SaveGiftData();
    }

    public string giftTimer { get {
            return string.Empty;
    } }

    private void SetupNotification() {
        if (localNotify == null) return;
        if (freeGift) return;
        // Turns the play-time gap into wall-clock time from now; a gift that is already due gets
        // no notification.
        long timeInterval = nextGiftTime - time.playTime;
        if (timeInterval < 0) return;
        localNotify.ScheduleNotification(notificationId, System.DateTime.Now.AddSeconds(timeInterval), GameRoot.Local.GetText(NotificationCaption), GameRoot.Local.GetText(NotificationText));
    }

}
