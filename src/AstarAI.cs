using UnityEngine;

using Pathfinding;

public class AstarAI : MonoBehaviour
{
	public int graphMask = -1;
	public float speed = 1.5f;
	public float turnSpeed = 360f;
	public float nextWaypointDistance = 0.2f;

	private Path path;
	private int currentWaypoint;

	public bool isSeeking { get; private set; }
	public bool isPathValid { get; private set; }
	public bool pathfindComplete { get; private set; }

	// Searches a path from here to the target on the first graph that graphMask selects.
	public void CalculatePathToTarget(Vector3 target)
	{
		isSeeking = true;
		ClearPath();

		NavGraph[] graphs = AstarPath.active.graphs;
		for (int i = 0; i < graphs.Length; i++)
		{
			if ((graphMask & (1 << i)) != 0)
			{
				path = new Path(graphs[i], transform.position, target);
				break;
			}
		}

		isPathValid = path != null && !path.error;
		isSeeking = false;
	}

	// Turns toward the next waypoint without moving.
	public void UpdateTurn(float dt)
	{
		if (!isPathValid || pathfindComplete)
		{
			return;
		}

		Vector3 look = path.vectorPath[currentWaypoint] - transform.position;
		look.y = 0f;
		if (look.sqrMagnitude > 0f)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(look), turnSpeed * dt);
		}
	}

	// Turns toward the next waypoint and walks to it; pathfindComplete once the last one is reached.
	public void UpdateManual(float dt)
	{
		if (!isPathValid || pathfindComplete)
		{
			return;
		}

		UpdateTurn(dt);

		Vector3 waypoint = path.vectorPath[currentWaypoint];
		transform.position = Vector3.MoveTowards(transform.position, waypoint, speed * dt);

		if ((waypoint - transform.position).magnitude <= nextWaypointDistance)
		{
			currentWaypoint++;
			pathfindComplete = currentWaypoint >= path.vectorPath.Count;
		}
	}

	public void ClearPath()
	{
		path = null;
		currentWaypoint = 0;
		isPathValid = false;
		pathfindComplete = false;
	}
}
