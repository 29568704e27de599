/*
 * Sets maxMobs to mobsPerThreat times the threat level before each spawn check.
 */
using UnityEngine;

public class ThreatBasedSpawner : MobSpawner
{
	public int mobsPerThreat = 2;

	protected override bool CanSpawn()
	{
		maxMobs = mobsPerThreat * GameRoot.Game.Gameplay.threatLevel;

		return base.CanSpawn();
	}
}
