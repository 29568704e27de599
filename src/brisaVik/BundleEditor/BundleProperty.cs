/*
 * A string with per-platform and per-version variants, where the first entry is the default.
 */
using System;
using UnityEngine;
namespace brisaVik.BundleEditor
{
    [Serializable]
    public class BundleProperty
    {
        public string stringValue
        {
            get
            {
                int count = this.strings.Length;
                // With one entry, or a runtime platform of Any, entry 0 is returned without
                // checking any selector.
                if (count == 1)
                {
                    return this.strings[0].value;
                }
                Platforms runtimePlatform = BundleEditorTools.GetRuntimePlatform();
                if (runtimePlatform == Platforms.Any)
                {
                    return this.strings[0].value;
                }
                // Scanning starts at 1, so entry 0's selector is never consulted. The first later
                // match wins, and if none matches, entry 0 is returned. The array needs at least
                // one entry.
                for (int i = 1; i < count; i++)
                {
                    BundleProperty.BundleString bundleString = this.strings[i];
                    if (bundleString.selector.MatchBundle(runtimePlatform, BundleInfo.SelectedVersionId))
                    {
                        return bundleString.value;
                    }
                }
                return this.strings[0].value;
            }
        }

        /// <summary>
        /// Lets a property be used wherever a string is expected, resolving the variant at that
        /// moment.
        /// </summary>
        public static implicit operator string(BundleProperty property)
        {
            return property.stringValue;
        }

        [SerializeField]
        public BundleProperty.BundleString[] strings = new BundleProperty.BundleString[1];
        [Serializable]
        public class BundleString
        {
            public BundleSelector selector = new BundleSelector();

            public string value = string.Empty;
        }
    }
}
