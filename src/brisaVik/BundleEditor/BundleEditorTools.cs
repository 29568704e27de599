/*
 * Maps the running Unity platform onto the Platforms flags that bundle selectors compare against,
 * and reports the version id fixed in BundleInfo. It also makes random hexadecimal version labels.
 * The two key strings, the default platform set and the list of selectable platforms are static
 * values shared from here.
 */
using UnityEngine;
namespace brisaVik.BundleEditor
{
    public class BundleEditorTools
    {
        public static Platforms GetRuntimePlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.LinuxPlayer:
                    return Platforms.Standalone;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return Platforms.Web;
                case RuntimePlatform.IPhonePlayer:
                    return Platforms.iPhone;
                case RuntimePlatform.Android:
                    return Platforms.Android;
                case RuntimePlatform.WP8Player:
                    return Platforms.WP8;
                // The editor and any unlisted player map to Any, which every selector matches.
                default:
                    return Platforms.Any;
            }
        }

        /// <summary>
        /// Returns BundleInfo's fixed id, so the result is the same on every platform.
        /// </summary>
        public static string GetRuntimeVersionId()
        {
            return BundleInfo.SelectedVersionId;
        }

        public static string GenerateRandomVersionLabel()
        {
            // The int Range excludes its maximum, so this gives 0..999998 in hex. For example, 255
            // gives "FF version".
            return UnityEngine.Random.Range(0, 999999).ToString("X") + " version";
        }

        public const string PlatformsKey = "BundleEditor.Platforms";

        public const string DebugModeKey = "BundleEditor.DebugMode";

        /// <summary>
        /// Standalone, iPhone and Android combined as flags, which gives 1 | 4 | 8 = 13.
        /// </summary>
        public static Platforms DefaultPlatforms = Platforms.Standalone | Platforms.iPhone | Platforms.Android;

        /// <summary>
        /// Lists each nonzero flag once; Any is left out because it is zero and stands for every
        /// platform.
        /// </summary>
        public static Platforms[] AvailablePlatforms = new Platforms[]
        {
            Platforms.Standalone,
            Platforms.Web,
            Platforms.iPhone,
            Platforms.Android,
            Platforms.WP8
        };
    }
}
