// Stand-in for the pathfinding library: the scene's pathfinding object, holding the node graphs
// that the host builds in code.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public PathLog logPathResults;
    public NavGraph[] graphs = new NavGraph[0];

    void Awake()
    {
        active = this;
    }
}
