/*
 * Spawns traffic vehicles on a road graph. A random point near the activator is snapped to the
 * nearest walkable node, and a connected node is picked to set the heading. The point is then
 * shifted into the lane and either pulled back from an obstacle or placed somewhere along the
 * segment. Spawned CarAI components receive the lane offset and both nodes.
 */
using System;

using UnityEngine;

using Pathfinding;

public class NavTrafficSpawner : MobSpawner
{
	public int graphIndex;
	private NavGraph linkedGraph = null;

	public Vector3 roadLaneOffset;
	public float raycastHeight = 0.5f;
	public float vehicleDistance = 3f;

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
		GraphNode spawnNode = null;
		GraphNode nextNode = null;

		Vector3 point = GetTrafficPoint(activatorTransform.position, out spawnNode, out nextNode);

		Vector3 validPoint = point;
		if (spawnNode != null && ValidateSpawnPoint(point, out validPoint))
		{
			GameObject instance = SpawnSingle(validPoint);
			CarAI car = instance.GetComponent<CarAI>();
			if (car != null)
			{
				car.roadLaneOffset = roadLaneOffset;
				car.SetRideData(validPoint, spawnNode, nextNode);
			}
		}
	}

	private Vector3 GetTrafficPoint(Vector3 activatorPosition, out GraphNode outSpawnNode, out GraphNode outTargetNode)
	{
		Vector3 spawnPoint = GetRandomPoint(activatorPosition, Vector3.zero);
		GraphNode spawnNode = null;
		GraphNode targetNode = null;

		if (graphIndex > -1)
		{
			NNInfo info = linkedGraph.GetNearest(spawnPoint, NNConstraint.Default);

			if (info.node != null && info.node.Walkable)
			{
				spawnPoint = info.clampedPosition;
				spawnNode = info.node;
			}
		}

		if (spawnNode == null)
		{
			// no walkable node to ride from: Spawn skips this point
			outSpawnNode = outTargetNode = null;
			return spawnPoint;
		}

		// Get random node nearby spawn point
		float nodePickChance = 0.5f;
		spawnNode.GetConnections(node =>
		{
			// The first connection is always taken, then each later one replaces it with a 50%
			// chance; with three connections the third ends up chosen with 0.5, the second with
			// 0.25 and the first with 0.25.
			if (targetNode == null || UnityEngine.Random.value < nodePickChance)
			{
				targetNode = node;
			}

		});

		Vector3 direction = (Vector3)(targetNode.position - spawnNode.position);
		float distance = direction.magnitude;
		Vector3 dirNormal = direction / distance;

		// Rotate to right angle
		Quaternion lookRotation = Quaternion.LookRotation(dirNormal);

		// Adjust Vectors to right lane.
		Vector3 targetPoint = (Vector3)targetNode.position + (lookRotation * roadLaneOffset);

		// When the segment points more than 60 degrees away from the spawner's forward (dot below
		// 0.5), the target point gets the lane offset a second time.
		if (Vector3.Dot(transform.forward, dirNormal) < 0.5f)
		{
			targetPoint += lookRotation * roadLaneOffset;
		}

		spawnPoint += lookRotation * roadLaneOffset;
		spawnPoint.y += raycastHeight;

		RaycastHit hit;
		// Casting from lane height along the segment: a hit within the segment length places the
		// vehicle vehicleDistance units before the hit; otherwise it lands at a random 10 to 90
		// percent of the way to the target point.
		if (Physics.Raycast(spawnPoint, dirNormal, out hit, distance))
		{
			spawnPoint = hit.point - (dirNormal * vehicleDistance);

		}
		else
		{
			spawnPoint = Vector3.Lerp(spawnPoint, targetPoint, UnityEngine.Random.Range(0.1f, 0.9f));
		}


		outSpawnNode = spawnNode;
		outTargetNode = targetNode;

		return spawnPoint;
	}


	protected override bool CanSpawn()
	{
		return base.CanSpawn() && linkedGraph != null;
	}

}
