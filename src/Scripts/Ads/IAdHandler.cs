using System;

namespace Scripts.Ads
{
    /// <summary>
    /// An ad service as AdsManager drives it.
    /// </summary>
    public interface IAdHandler
    {
        void Initialize(AdsManager manager);
        void ShowInterstitial();
        void ShowBanner();
        void HideBanner();
        void ShowRewardVideo(Action watchCallback);
        void ShowVideo();
        void FetchVideo();
    }
}
