/*
 * Tells the ground surface type and friction at a world point on a terrain from the strongest
 * layer weight in the first splat texture. Start caches the texture, the terrain's XZ bounds and a
 * friction per entry of surfaceTypes. SamplePoint maps the point to texture UV and looks up both
 * values by the winning channel.
 */
using UnityEngine;

[RequireComponent (typeof(Terrain))]
public class TerrainSurface : GroundSurfaceInstance
{

    private Transform terrain;
    private TerrainData terrainData;

    public int[] surfaceTypes;
    /// <summary>
    /// Stays all zero if GameRoot was not initialized when Start ran.
    /// </summary>
    private float[] frictions;

    private Texture2D splatTexture;
    private Rect terrainBounds;
    private Vector2 pixelUV;

    void Start() {
        terrain = transform;
        terrainData = terrain.GetComponent<Terrain>().terrainData;
        frictions = new float[surfaceTypes.Length];
        if (GameRoot.isInitalized) {
            for(int i = 0; i < surfaceTypes.Length; i++) {
                // surfaceTypes entries are indexes into GroundSurfaceMaster.surfaceTypesStatic.
                frictions[i] = GroundSurfaceMaster.surfaceTypesStatic[surfaceTypes[i]].friction;
            }
        }
        // Only the first alphamap is read, so at most four layers (RGBA) can be picked.
        splatTexture = terrainData.alphamapTextures[0];
        // Rect x/y hold the terrain's world x/z, so the UV math below works in the ground plane.
        terrainBounds = new Rect(new Vector2(terrain.position.x, terrain.position.z), new Vector2(terrainData.size.x, terrainData.size.z));
        pixelUV = new Vector2();
    }

    public override void SamplePoint(Vector3 point, out float friction, out int surfaceType) {
        // UV is the fraction across the terrain: a point halfway along width gives u = 0.5.
        pixelUV.x = (point.x - terrainBounds.x) / terrainBounds.width;
        pixelUV.y = (point.z - terrainBounds.y) / terrainBounds.height;
        int maxChannel = 0;
        Color splatControl = splatTexture.GetPixelBilinear(pixelUV.x, pixelUV.y);
        // Ties go to the earlier channel: weights (0.2, 0.5, 0.5, 0.1) pick green, channel 1.
        if (splatControl.r >= splatControl.g && splatControl.r >= splatControl.b && splatControl.r >= splatControl.a) {
            maxChannel = 0;
        }
        else if (splatControl.g >= splatControl.r && splatControl.g >= splatControl.b && splatControl.g >= splatControl.a) {
            maxChannel = 1;
        }
        else if (splatControl.b >= splatControl.g && splatControl.b >= splatControl.r && splatControl.b >= splatControl.a) {
            maxChannel = 2;
        }
        else if (splatControl.a >= splatControl.g && splatControl.a >= splatControl.b && splatControl.a >= splatControl.r) {
            maxChannel = 3;
        }
        // surfaceTypes needs an entry for every channel that can win, or these lookups go out of
        // range.
        friction = frictions[maxChannel];
        surfaceType = surfaceTypes[maxChannel];
    }

}
