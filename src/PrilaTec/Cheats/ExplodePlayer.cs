/*
 * Cheat whose key starts an uninitialized game, or kills the player once the game is running. In
 * any other state it does nothing and returns false.
 */
namespace PrilaTec.Cheats
{
    public class ExplodePlayer : GameGenieExtenstionBase
    {
        public ExplodePlayer()
        {
        }

        public override bool Activate()
        {
            Player player = GameRoot.Player;
            if (GameRoot.Game.gameState == GameManager.GameplayStates.Uninitialized)
            {
                GameRoot.Game.StartGame();
                return true;
            }
            else if (GameRoot.Game.gameState == GameManager.GameplayStates.Started)
            {
                // Deals damage equal to the player's total hit points, with the player's own
                // object as the source.
                player.destroyable.ApplyDamage(player.destroyable.totalHp, player.gameObject, DestroyableObject.DamageType.Default);
                return true;
            }
            return false;
        }
    }
}
