/*
 * Spawns mobs on a pathfinding graph. Initialize binds the graph at graphIndex and deactivates the
 * spawner if the lookup throws; Spawn snaps a random point near the activator to the nearest
 * walkable node and spawns there if validation passes. CanSpawn stays false while no graph is
 * bound.
 */
using System;

using UnityEngine;

using Pathfinding;

public class NavPointSpawner : MobSpawner
{
	public int graphIndex;
	private NavGraph linkedGraph = null;

	protected override void Initialize()
	{
		try
		{
			linkedGraph = AstarPath.active.graphs[graphIndex];
		}
		catch (Exception exc)
		{
			gameObject.SetActive(false);
			Debug.LogError("NavAISpawner > can't find nav graph #" + graphIndex + ": " + exc.Message);
		}

		base.Initialize();

	}

	protected override void Spawn()
	{
		Vector3 point = GetRandomPoint(activatorTransform.position, activatorTransform.forward);

		//check spawn node 
		NNInfo info = linkedGraph.GetNearestForce(point, NNConstraint.Default);

		if (info.node != null && info.node.Walkable)
		{
			Vector3 spawnPoint = (Vector3)info.node.position;

			Vector3 validPoint = spawnPoint;
			if (ValidateSpawnPoint(spawnPoint, out validPoint))
			{
				SpawnSingle(validPoint);
			}
		}
	}

	protected override bool CanSpawn()
	{
		return base.CanSpawn() && linkedGraph != null;
	}

}
