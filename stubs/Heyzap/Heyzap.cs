// Stand-in for the Heyzap ad service: a fetch makes an ad available at once and a shown ad is
// closed at once ("show" then "hide"); no ad is ever displayed, interstitials and banners are printed.
namespace Heyzap
{
    public static class HeyzapAds
    {
        /// <summary>
        /// This stub does nothing here, while the real SDK starts its ad service with this
        /// publisher id and options.
        /// </summary>
        public static void Start(string publisherId, int options)
        {
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            UnityEngine.Debug.Log("Heyzap > interstitial");
            if (listener != null)
            {
                // Both events fire at once inside Show here, whereas the real SDK raises them
                // later as the ad opens and closes.
                listener("show", "default");
                listener("hide", "default");
            }
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;
        private static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            // A fetch succeeds at once here, while the real SDK loads over the network and can
            // report a failure.
            available = true;
            if (listener != null)
            {
                listener("available", "default");
            }
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            available = false;
            if (listener != null)
            {
                listener("show", "default");
                listener("hide", "default");
            }
        }
    }

    public static class HZVideoAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (listener != null)
            {
                listener("show", "default");
                listener("hide", "default");
            }
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions showOptions)
        {
            UnityEngine.Debug.Log("Heyzap > banner at " + showOptions.Position);
        }

        public static void Destroy()
        {
            UnityEngine.Debug.Log("Heyzap > banner removed");
        }
    }
}
