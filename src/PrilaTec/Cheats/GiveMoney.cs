/*
 * Cheat that adds PrizeMachineCost, currently 100, to the player's money on every key press and
 * always reports success.
 */
namespace PrilaTec.Cheats
{
    public class GiveMoney : GameGenieExtenstionBase
    {
        public GiveMoney()
        {
        }

        public override bool Activate()
        {
            GameRoot.Game.Gameplay.AddMoney(Config.PrizeMachineCost, true, false);
            return true;
        }
    }
}
