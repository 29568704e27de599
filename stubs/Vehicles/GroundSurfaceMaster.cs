// Stand-in for the vehicle physics library: the table of ground surface types.
using System;

public class GroundSurfaceMaster
{
    public static GroundSurface[] surfaceTypesStatic = new GroundSurface[0];
}

[Serializable]
public class GroundSurface
{
    public float friction = 1f;
}
