/*
 * Handler that shows no ads and logs calls instead. Interstitials complete at once through
 * OnAdClosed, reward videos grant their reward immediately, and each fetch reports the video ready
 * at random.
 */
using System;
using UnityEngine;

namespace Scripts.Ads
{
    public class AdHandlerDummy : IAdHandler
    {
        private AdsManager adsManager;

        public AdHandlerDummy()
        {
        }

        public void Initialize(AdsManager manager)
        {
            Debug.LogWarning("AdHandlerDummy > Initialize");
            adsManager = manager;
        }

        public void ShowInterstitial()
        {
            Debug.LogWarning("AdHandlerDummy > ShowInterstitial");
            adsManager.OnAdClosed();
        }

        public void ShowBanner()
        {
            Debug.LogWarning("AdHandlerDummy > ShowBanner");
        }

        public void HideBanner()
        {
            Debug.LogWarning("AdHandlerDummy > HideBanner");
        }

        public void ShowRewardVideo(Action successCallback)
        {
            // The reward is granted first, then readiness is cleared, so AdsManager's Update
            // starts fetching again.
            successCallback.Invoke();
            adsManager.VideoStateChanged(false);
        }

        public void ShowVideo()
        {
            Debug.LogWarning("AdHandlerDummy > ShowVideo");
        }

        public void FetchVideo()
        {
            // Random.value lies in [0, 1], so roughly 70% of fetches report ready.
            adsManager.VideoStateChanged(UnityEngine.Random.value > 0.3f);
        }

    }
}
