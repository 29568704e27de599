/*
 * Shows or hides its GameObject when enabled, by testing its platform flags against the running
 * platform.
 */
using UnityEngine;
namespace brisaVik.BundleEditor
{
    [AddComponentMenu("brisaVik/Bundle Editor/Platform Game Object")]
    public class PlatformGameObject : MonoBehaviour
    {
        private void OnEnable()
        {
            this.UpdateState();
        }

        private void UpdateState()
        {
            // The bitwise test matches when the running platform shares any flag with platforms,
            // so one object can cover several platforms.
            bool matched =
                this.platforms == Platforms.Any || // Any platform
                (this.platforms & BundleEditorTools.GetRuntimePlatform()) != 0; // Match current running platform

            this.gameObject.SetActive(matched ? this.enableMatch : !this.enableMatch);
        }

        public string version;

        public Platforms platforms = Platforms.Any;

        public bool enableMatch = true;
    }
}
