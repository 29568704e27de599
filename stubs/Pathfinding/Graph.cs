// Stand-in for the pathfinding library: a graph of points joined by connections, its nodes at
// integer millimetre positions, and the nearest-node query.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        const float Precision = 1000f;

        public int x, y, z;

        public static explicit operator Int3(Vector3 v)
        {
            return new Int3 { x = Mathf.RoundToInt(v.x * Precision), y = Mathf.RoundToInt(v.y * Precision), z = Mathf.RoundToInt(v.z * Precision) };
        }

        public static explicit operator Vector3(Int3 i)
        {
            return new Vector3(i.x / Precision, i.y / Precision, i.z / Precision);
        }

        public static Int3 operator -(Int3 a, Int3 b)
        {
            return new Int3 { x = a.x - b.x, y = a.y - b.y, z = a.z - b.z };
        }
    }

    public class GraphNode
    {
        public bool Walkable = true;
        public Int3 position;
        internal List<GraphNode> connections = new List<GraphNode>();

        public void GetConnections(Action<GraphNode> action)
        {
            foreach (GraphNode node in connections) action(node);
        }
    }

    public class NNConstraint
    {
        /// <summary>Accepts walkable nodes.</summary>
        public static NNConstraint Default { get { return new NNConstraint(); } }

        internal bool Suitable(GraphNode node) { return node.Walkable; }
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 clampedPosition;
    }

    /// <summary>Not reported by this stand-in; named by the game's scan delegate.</summary>
    public struct Progress { }

    public class NavGraph
    {
        public List<GraphNode> nodes = new List<GraphNode>();

        public GraphNode AddNode(Vector3 position)
        {
            GraphNode node = new GraphNode { position = (Int3)position };
            nodes.Add(node);
            return node;
        }

        /// <summary>Joins the two nodes both ways.</summary>
        public void Connect(GraphNode a, GraphNode b)
        {
            a.connections.Add(b);
            b.connections.Add(a);
        }

        public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
        {
            return GetNearestForce(position, constraint);
        }

        /// <summary>The nearest node the constraint accepts, at any distance; no node when none does.</summary>
        public NNInfo GetNearestForce(Vector3 position, NNConstraint constraint)
        {
            NNInfo info = new NNInfo();
            float best = float.MaxValue;
            foreach (GraphNode node in nodes)
            {
                float d = ((Vector3)node.position - position).sqrMagnitude;
                if (d < best && (constraint == null || constraint.Suitable(node)))
                {
                    best = d;
                    info.node = node;
                    info.clampedPosition = (Vector3)node.position;
                }
            }
            return info;
        }
    }
}
