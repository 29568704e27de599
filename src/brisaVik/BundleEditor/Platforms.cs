/*
 * Bit flags for build platforms, where Any is zero and means no restriction.
 */
using System;

namespace brisaVik.BundleEditor
{
    [Flags]
    public enum Platforms
    {
        Any = 0,
        Standalone = 1,
        Web = 2,
        iPhone = 4,
        Android = 8,
        WP8 = 16
    }
}
