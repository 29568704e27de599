/*
 * Cheat that finds an EffectGenerator in the scene and triggers it immediately, or shows an
 * on-screen message when none exists.
 */
using UnityEngine;

namespace PrilaTec.Cheats
{
    public class GenerateEffect : GameGenieExtenstionBase
    {
        public GenerateEffect()
        {
        }

        public override bool Activate()
        {
            EffectGenerator gen = FindObjectOfType<EffectGenerator>();
            if (gen != null)
            {
                gen.GenerateNow();
                return true;
            }
            else
                GameRoot.UI.ShowMessage("GenerateEffect > generator not found");
            // Reached only when no generator was found.
            return false;
        }
    }
}
