/*
 * Matches a platform and a version against its own, treating Any and "*" as wildcards.
 */
using System;
namespace brisaVik.BundleEditor
{
    [Serializable]
    public class BundleSelector
    {
        public bool MatchActiveBundle()
        {
            return this.MatchBundle(BundleEditorTools.GetRuntimePlatform(), BundleInfo.SelectedVersionId);
        }

        public bool MatchBundle(Platforms matchPlatform, string matchVersionId)
        {
            // Any on either side matches every platform; otherwise platforms are compared for
            // equality. A versionId of "*" acts as a wildcard only on this side.
            return (this.platform == Platforms.Any || matchPlatform == Platforms.Any || this.platform == matchPlatform) && (this.versionId == "*" || this.versionId == matchVersionId);
        }

        public Platforms platform = Platforms.Any;

        public string versionId = "*";
    }
}
