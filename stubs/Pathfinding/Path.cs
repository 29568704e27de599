// Stand-in for the pathfinding library: an A* search over a graph's connections, from the node
// nearest the start to the node nearest the end, through walkable nodes.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        /// <summary>The positions of the path's nodes, start first; empty when error.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error = true;

        /// <summary>
        /// The whole search runs synchronously in this constructor, while in the real library a
        /// path is computed by the pathfinding system and reported through a callback.
        /// </summary>
        public Path(NavGraph graph, Vector3 start, Vector3 end)
        {
            GraphNode from = graph.GetNearestForce(start, NNConstraint.Default).node;
            GraphNode to = graph.GetNearestForce(end, NNConstraint.Default).node;
            if (from == null || to == null) return;

            Dictionary<GraphNode, float> cost = new Dictionary<GraphNode, float> { { from, 0f } };
            Dictionary<GraphNode, GraphNode> parent = new Dictionary<GraphNode, GraphNode>();
            PriorityQueue<GraphNode, float> open = new PriorityQueue<GraphNode, float>();
            open.Enqueue(from, Distance(from, to));

            GraphNode node;
            float priority;
            while (open.TryDequeue(out node, out priority))
            {
                if (node == to)
                {
                    for (GraphNode n = to; n != from; n = parent[n]) vectorPath.Add((Vector3)n.position);
                    vectorPath.Add((Vector3)from.position);
                    vectorPath.Reverse();
                    error = false;
                    return;
                }
                foreach (GraphNode next in node.connections)
                {
                    float c = cost[node] + Distance(node, next);
                    float old;
                    if (!next.Walkable || cost.TryGetValue(next, out old) && old <= c) continue;
                    cost[next] = c;
                    parent[next] = node;
                    open.Enqueue(next, c + Distance(next, to));
                }
            }
        }

        static float Distance(GraphNode a, GraphNode b)
        {
            return ((Vector3)(a.position - b.position)).magnitude;
        }
    }
}
