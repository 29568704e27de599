/*
 * Shared enums and delegate types for the pathfinding library: debug view modes, graph-update
 * threading, heuristics, path states and log levels, plus callbacks for nodes, graphs, paths,
 * scans and scan progress.
 */
using UnityEngine;
using Pathfinding;
public enum GraphDebugMode
{
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}
public enum GraphUpdateThreading
{
    UnityThread,
    SeparateThread,
    SeparateAndUnityInit
}
public enum Heuristic
{
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}
public enum ConnectionType
{
    Connection,
    ModifyNode
}
public delegate Vector3[] GetNextTargetDelegate(Path p, Vector3 currentPosition);
public delegate void NodeDelegate(GraphNode node);
public delegate void OnGraphDelegate(NavGraph graph);
public delegate void OnPathDelegate(Path p);
public delegate void OnScanDelegate(AstarPath script);
public delegate void OnScanStatus(Progress progress);
/// <summary>
/// NotCalculated is the first member and so the default value of PathCompleteState.
/// </summary>
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial
}
public enum PathLog
{
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors
}
public enum PathState
{
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}
