/*
 * Holds the single version id and label that selectors compare against.
 */
namespace brisaVik.BundleEditor
{
    public class BundleInfo
    {
        public static readonly string SelectedVersionId = "FREE_VERSION";

        public static readonly string SelectedVersionLabel = "Free version";
    }
}
