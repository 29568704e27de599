/*
 * Central ad controller that picks an ad handler in Awake, routes show requests through it, and
 * relays the handler's reports back to callers. Awake must run before Update or the banner and
 * fetch calls, since those use adHandler without a null check. The handler reports video readiness
 * through VideoStateChanged and completion through OnAdClosed or OnAdError. Update polls for a
 * rewarded video while none is ready, and fires a gameplay video every gameplayAdsRepeatInterval
 * real seconds. Pause and mission-end requests are throttled by counters, and one pending
 * completion callback is held from the request until the handler's close or error report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.Ads;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public delegate void VideoAdEnabled(bool ready);

    /// <summary>
    /// When set, startup, gameplay, return-to-menu, mission-end and pause requests skip the handler
    /// and report success through OnAdClosed, the banner is not shown, and Update fires no timed
    /// gameplay ads; ShowVideo, ShowMoreGames and HideBanner still reach the handler.
    /// </summary>
    public bool disableAds;
    /// <summary>
    /// Read only in Awake, so changing it later does not swap the handler already chosen.
    /// </summary>
    public bool useDummy;

    public static AdsManager instance
    {
        get;
        private set;
    }

    public bool isVideoAdReady
    {
        get;
        private set;
    }

    public int currentVideoBonus
    {
        get;
        private set;
    }

    public float gameplayAdsTimer
    {
        // Seconds left until Update fires the next gameplay ad; with an interval of 300, the last
        // ad at 1000 s and now 1100 s, this gives 200. While ads are disabled the timestamp is not
        // reset, so the value goes negative.
        get { return gameplayAdsRepeatInterval - (Time.realtimeSinceStartup - lastGameplayAd); }
    }

    public event VideoAdEnabled onVideoAdEnabled;
    
    private IAdHandler adHandler;
    private float lastGameplayAd;

    private int pauseAdCounter;
    private int endGameCounter;

	/// <summary>
	/// Only one callback is kept; a new pause or mission-end request overwrites an earlier one that
	/// has not yet fired.
	/// </summary>
	private Action<bool> adCompleteCallback;

    public float startupAdsTimeout = 3;
    /// <summary>
    /// Shows an interstitial on every Nth pause request; with 3, that is the 3rd, 6th and 9th.
    /// </summary>
    public int pauseGameAdFrequency = 3;
    public int endGameFrequency = 1;
    public float gameplayAdsRepeatInterval = 300;
    public float repeatVideoFetch = 2;

    private float lastVideoFetch;

    void OnEnable()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
        // Starting the timer here makes the first timed gameplay ad come one full interval after
        // enabling, not at startup.
        lastGameplayAd = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Uses scaled game time, so polling stops while Time.timeScale is zero, unlike the
        // gameplay timer below, which uses real time.
        if (Time.time - lastVideoFetch >= repeatVideoFetch)
        {
            if (!isVideoAdReady)
            {
                FetchVideo();
            }
            
            lastVideoFetch = Time.time;
        }

        // Real time keeps counting during pauses, and an interval of 0 turns timed ads off. The
        // timestamp is reset before showing, so a failed show does not retrigger on the next
        // frame.
        if (!disableAds && gameplayAdsRepeatInterval != 0 && Time.realtimeSinceStartup - lastGameplayAd >= gameplayAdsRepeatInterval)
        {
            lastGameplayAd = Time.realtimeSinceStartup;
            ShowGameplayAds();
        }
    }

    private void FetchVideo()
    {
        adHandler.FetchVideo();
    }

    public void VideoStateChanged(bool isReady)
    {
        isVideoAdReady = isReady;

        if (onVideoAdEnabled != null)
        {
            onVideoAdEnabled(isVideoAdReady);
        }
    }

    void Awake()
    {
        if (useDummy)
        {
            adHandler = new AdHandlerDummy();
        }

        else
        {
            adHandler = new AdHandlerAndroid();
        }

        adHandler.Initialize(this);

        // Loads the saved reward bonus, passing Config.VideoBonus as the fallback value.
        currentVideoBonus = PlayerPrefsExt.Get(PlayerPrefsExt.PrefKeys.VideoBonus, Config.VideoBonus);

        // Requests a rewarded video at once instead of waiting for the first Update poll.
        FetchVideo();
    }

    public void ShowTestSuit()
    {
    }

	public void ShowStartupAds()
	{
	    if (disableAds)
	    {
			OnAdClosed();
			return;
	    }

	    // The delay runs as a coroutine on this component, so deactivating the object before
	    // startupAdsTimeout elapses stops it and no interstitial shows.
	    StartCoroutine(ShowStartupAdsLater());
	}

    public IEnumerator ShowStartupAdsLater()
    {
        yield return new WaitForSeconds(startupAdsTimeout);

        if (adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }

    public void ShowGameplayAds()
    {
        if (disableAds)
        {
            OnAdClosed();
            return;
        }

        if (adHandler != null)
        {
            adHandler.ShowVideo();
        }
    }

    public void ShowReturnToMenuAds()
    {
        if (disableAds)
        {
            OnAdClosed();
            return;
        }

        if (adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }

    public void ShowMissionEndAds(Action<bool> adComplete = null)
    {
        // Stored before the disabled check so that OnAdClosed can report success to this caller
        // immediately.
        adCompleteCallback = adComplete;

        if (disableAds)
        {
            OnAdClosed();
            return;
        }

        endGameCounter++;

        // With a frequency of 1, every mission end shows an interstitial. When no ad is shown, the
        // stored callback stays pending until a later close or error report.
        if (endGameCounter % endGameFrequency == 0 && adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }

    public void ShowPauseGameAds(Action<bool> adComplete = null)
    {
		adCompleteCallback = adComplete;

		if (disableAds)
	    {
			OnAdClosed();
			return;
	    }

        pauseAdCounter ++;

		if (pauseAdCounter % pauseGameAdFrequency == 0 && adHandler != null)
		{
			adHandler.ShowInterstitial();
		}
    }

    public void ShowVideo(Action successCallback)
    {
        if (adHandler != null)
        {
            // The success callback is handed to the handler, which decides when to invoke it.
            adHandler.ShowRewardVideo(successCallback);
        }
    }

    public void OnAdClosed()
    {
		if (adCompleteCallback != null)
		{
			adCompleteCallback(true);
			// Cleared after the call so that a later close or error event cannot fire the same
			// callback twice.
			adCompleteCallback = null;
		}
    }

	public void OnAdError()
	{
		if (adCompleteCallback != null)
		{
			adCompleteCallback(false);
			adCompleteCallback = null;
		}
    }

    public void ShowBanner()
    {
		if (disableAds)
	    {
			return;
	    }

	    adHandler.ShowBanner();
    }

    public void HideBanner()
    {
        adHandler.HideBanner();
    }

    public void ProgressVideoBonus()
    {
        // Config.VideoBonusIncrease is 0, so with the current values this saves the bonus
        // unchanged.
        currentVideoBonus += Config.VideoBonusIncrease;
        PlayerPrefsExt.Set(PlayerPrefsExt.PrefKeys.VideoBonus, currentVideoBonus);
        PlayerPrefsExt.SavePrefs();
    }

    public void ShowMoreGames()
    {
        adHandler.ShowInterstitial();
    }
}
