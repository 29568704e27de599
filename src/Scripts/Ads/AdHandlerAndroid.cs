/*
 * Heyzap-backed ad handler. Initialize starts the SDK and registers one display listener each for
 * interstitial, incentivized and plain video ads, turning their state strings into AdsManager
 * calls. An interstitial hide or failure reports completion or error. Incentivized events drive
 * video readiness through VideoStateChanged and run the stored reward callback on hide. The
 * fetching flag is set when a rewarded fetch starts and cleared by any terminal listener event.
 */
using System;
using UnityEngine;

namespace Scripts.Ads
{
    public class AdHandlerAndroid : IAdHandler
    {
        /// <summary>
        /// True from a rewarded fetch request until a listener reports available, hide, failure or
        /// fetch failure; it is set only within this class.
        /// </summary>
        public bool fetching
        {
            get;
            private set;
        }

        /// <summary>
        /// Reward action for the pending rewarded video; it runs on hide and is then dropped.
        /// </summary>
        private Action videoWatchCallback;

        public AdHandlerAndroid()
        {
        }

        public void Initialize(AdsManager manager)
        {
            fetching = false;

            // Initialize with your publisher id, if you have one.
            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

            // Set listeners to register events.
            Heyzap.HZInterstitialAd.AdDisplayListener interstitialListener = (string adState, string adTag) => {

                // The SDK reports states as exact strings, so at most one branch matches.
                if (adState.Equals("show"))
                {
                }
                if (adState.Equals("hide"))
                {
                    manager.OnAdClosed();
                }
                if (adState.Equals("click"))
                {
                }
                if (adState.Equals("failed"))
                {
                    manager.OnAdError();
                }
                if (adState.Equals("available"))
                {
                }
                if (adState.Equals("fetched_failed"))
                {
                }
                if (adState.Equals("audio_starting"))
                {
                    // Game audio is muted while the ad plays sound and set back to 1 afterwards,
                    // whatever its prior value.
                    AudioListener.volume = 0;
                }
                if (adState.Equals("audio_finished"))
                {
                    AudioListener.volume = 1;
                }
            };
            
            // Set the listener for interstitials.
            Heyzap.HZInterstitialAd.SetDisplayListener(interstitialListener);
            
            Heyzap.HZIncentivizedAd.AdDisplayListener incentivizedListener = (string adState, string adTag) => {
                if( adState.Equals("show"))
                {
                }
                if( adState.Equals("hide")) 
                {
                    // The reward runs on any hide event of the incentivized ad, and the callback
                    // is cleared afterwards, so it fires at most once per ShowRewardVideo.
                    if (videoWatchCallback != null)
                    {
                        videoWatchCallback();
                    }

                    videoWatchCallback = null;
                    fetching = false;
                    // Readiness is reset because the shown ad is used up, so AdsManager's Update
                    // fetches a new one on its next poll.
                    manager.VideoStateChanged(false);
                    // Also completes any pending pause or mission-end callback as a success.
                    manager.OnAdClosed();
                }
                if( adState.Equals("click"))
                {
                }
                if( adState.Equals("failed"))
                {
                    fetching = false;
                    manager.VideoStateChanged(false);
                    // Unlike hide, failure leaves videoWatchCallback set.
                    manager.OnAdError();
                }
                if( adState.Equals("available"))
                {
                    fetching = false;
                    // Marks a rewarded video as ready; AdsManager forwards this to
                    // onVideoAdEnabled subscribers and stops its periodic fetching.
                    manager.VideoStateChanged(true);
                }
                if( adState.Equals("fetched_failed"))
                {
                    fetching = false;
                    manager.VideoStateChanged(false);
                }
                if( adState.Equals("audio_starting"))
                {
                    AudioListener.volume = 0;
                }
                if( adState.Equals("audio_finished"))
                {
                    AudioListener.volume = 1;
                }
            };

            // Set the listener for incentivized ads.
            Heyzap.HZIncentivizedAd.SetDisplayListener(incentivizedListener);
            
            // Plain video ads, which timed gameplay ads use, only update the fetching flag and
            // never report completion or readiness to AdsManager.
            Heyzap.HZVideoAd.AdDisplayListener videoListener = (string adState, string adTag) => {
                if( adState.Equals("show"))
                {
                }
                if( adState.Equals("hide")) 
                {
                    fetching = false;
                }
                if( adState.Equals("click"))
                {
                }
                if( adState.Equals("failed"))
                {
                    fetching = false;
                }
                if( adState.Equals("available"))
                {
                    Debug.Log("AdHandlerAndroid > heyzap video fetched OK");
                    fetching = false;
                }
                if( adState.Equals("fetched_failed"))
                {
                    fetching = false;
                }
                if( adState.Equals("audio_starting"))
                {
                }
                if( adState.Equals("audio_finished"))
                {
                }
            };

            // Set the listener for video ads.
            Heyzap.HZVideoAd.SetDisplayListener(videoListener);
        }

        private void HandleAdLoaded(object sender, EventArgs args)
        {
        }

        public void ShowHeyZapInterstital()
        {
            Heyzap.HZInterstitialAd.Show();
        }

        public void ShowInterstitial()
        {
            ShowHeyZapInterstital();
        }

        public void ShowBanner()
        {
            var showOptions = new Heyzap.HZBannerShowOptions();
            // The banner is anchored to the bottom of the screen.
            showOptions.Position = "bottom";
            Heyzap.HZBannerAd.ShowWithOptions(showOptions);
        }

        public void HideBanner()
        {
            // Destroys the banner rather than only hiding it, so the next ShowBanner call requests
            // a fresh one.
            Heyzap.HZBannerAd.Destroy();
        }

        public void ShowHeyZapVideo()
        {
            Heyzap.HZVideoAd.Show();
        }

        public void ShowRewardVideo(Action watchCallback)
        {
            videoWatchCallback = watchCallback;
            // Calls the private overload, which either shows the ad now or starts a fetch. In the
            // fetch case nothing is shown for this request, but the callback stays stored for the
            // next hide.
            ShowRewardVideo();
        }

        public void ShowVideo()
        {
            Heyzap.HZVideoAd.Show();
        }

        private void ShowRewardVideo()
        {
            // If no incentivized ad is cached, this request only starts a fetch; the later
            // availability event flips readiness but does not show the ad.
            if (Heyzap.HZIncentivizedAd.IsAvailable())
            {
                Heyzap.HZIncentivizedAd.Show();
            }
            else
            {
                fetching = true;
                Heyzap.HZIncentivizedAd.Fetch();
            }
        }

        public void FetchVideo()
        {
            fetching = true;
            Heyzap.HZIncentivizedAd.Fetch();
        }

    }
}
