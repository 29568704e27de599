/*
 * Shows or hides its GameObject when enabled, depending on whether any of its selectors matches
 * the running platform and the selected version.
 */
using UnityEngine;
namespace brisaVik.BundleEditor
{
    [AddComponentMenu("brisaVik/Bundle Editor/Platform+Version Game Object")]
    public class BundleGameObject : MonoBehaviour
    {
        private void OnEnable()
        {
            this.UpdateState();
        }

        private void UpdateState()
        {
            bool matched = false;
            foreach (BundleSelector bundleSelector in this.versions)
            {
                if (bundleSelector.MatchActiveBundle())
                {
                    matched = true;
                    break;
                }
            }
            // With enableMatch, a match keeps the object active; without it, a match hides the
            // object. An empty list never matches.
            base.gameObject.SetActive((!matched) ? (!this.enableMatch) : this.enableMatch);
        }

        public BundleSelector[] versions = new BundleSelector[1];

        public bool enableMatch = true;
    }
}
