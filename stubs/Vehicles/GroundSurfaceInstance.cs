// Stand-in for the vehicle physics library: a ground object that tells the grip and surface type at a point.
using UnityEngine;

public class GroundSurfaceInstance : MonoBehaviour
{
    public virtual void SamplePoint(Vector3 point, out float friction, out int surfaceType)
    {
        friction = 1f;
        surfaceType = 0;
    }
}
