/*
 * Drives a car from graph node to graph node. SetRideData places it and sets the current node
 * pair. Each Update then steers and moves toward toNode, shifted by roadLaneOffset. On arrival,
 * NextNode picks a connection and the pair advances one node. Until toNode is set, Update does
 * nothing.
 */
using System.Collections.Generic;

using UnityEngine;

using Pathfinding;

public class CarAI : MonoBehaviour
{
	public Vector3 roadLaneOffset;
	public float speed = 8f;
	public float turnSpeed = 180f;
	public float nodeReachDistance = 0.5f;

	private GraphNode fromNode;
	private GraphNode toNode;

	// Places the car at point facing toNode; from there it drives node to node.
	public void SetRideData(Vector3 point, GraphNode fromNode, GraphNode toNode)
	{
		this.fromNode = fromNode;
		this.toNode = toNode;

		transform.position = point;

		Vector3 look = (Vector3)toNode.position - point;
		look.y = 0f;
		transform.rotation = Quaternion.LookRotation(look);
	}

	void Update()
	{
		if (toNode == null)
		{
			return;
		}

		Vector3 direction = (Vector3)(toNode.position - fromNode.position);
		// The lane offset is rotated to face along the segment from fromNode to toNode, so the
		// same offset keeps the car on one side whatever the segment's heading.
		Vector3 target = (Vector3)toNode.position + Quaternion.LookRotation(direction) * roadLaneOffset;

		// On arrival the node pair shifts forward and this frame ends without moving; the next
		// frame steers toward the new target.
		if ((target - transform.position).magnitude <= nodeReachDistance)
		{
			GraphNode next = NextNode();
			fromNode = toNode;
			toNode = next;
			return;
		}

		Vector3 look = target - transform.position;
		look.y = 0f;
		if (look.sqrMagnitude > 0f)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(look), turnSpeed * Time.deltaTime);
		}

		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
	}

	// A random connection of toNode, turning back to fromNode only when there is no other way.
	private GraphNode NextNode()
	{
		List<GraphNode> ways = new List<GraphNode>();
		toNode.GetConnections(node =>
		{
			if (node != fromNode && node.Walkable)
			{
				ways.Add(node);
			}
		});

		if (ways.Count == 0)
		{
			return fromNode;
		}

		// Random.Range with int arguments excludes the upper bound, so the index stays within 0 to
		// Count minus 1.
		return ways[Random.Range(0, ways.Count)];
	}
}
