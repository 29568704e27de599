/// <summary>
/// Cheat that ends the running mission as successful, but only once the game has started and mobs
/// may spawn; it returns whether it acted.
/// </summary>
public class CompleteCurrentMission : GameGenieExtenstionBase
{
    public override bool Activate()
    {
        if (GameRoot.Game.gameState == GameManager.GameplayStates.Started &&
            GameRoot.Game.Gameplay.canSpawnMobs)
        {
            MissionManager.instance.EndMission(true);
            return true;
        }
        return false;
    }
}
