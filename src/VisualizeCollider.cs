/*
 * Draws a BoxCollider in the editor as a translucent red cube with a solid red wireframe, using a
 * cube mesh that is built once and reused. Other collider types draw nothing.
 */
using UnityEngine;

public class VisualizeCollider: MonoBehaviour {
    Mesh meshCache;
    Mesh cubeMesh {
        get {
            if(meshCache == null)
            {
                // A half-extent of 0.5 gives a unit cube, so scaling it by the box size draws the
                // box at its real dimensions.
                meshCache = GenerateMesh(0.5f);
            }
            return meshCache;
        }
    }

    Mesh GenerateMesh(float size=1.0f) {
        Vector3[] vertices = {
            new Vector3(-size, -size, -size),
            new Vector3(-size, size, -size),
            new Vector3(size, size, -size),
            new Vector3(size, -size, -size),
            new Vector3(size, -size, size),
            new Vector3(size, size, size),
            new Vector3(-size, size, size),
            new Vector3(-size, -size, size)
        };
        
        // Twelve triangles, two per face, index the eight shared corners.
        int[] cubeTriangles = {
            0, 1, 2, 0, 2, 3,
            3, 2, 5, 3, 5, 4,
            5, 2, 1, 5, 1, 6,
            3, 4, 7, 3, 7, 0,
            0, 7, 6, 0, 6, 1,
            4, 5, 6, 4, 6, 7,
            };

        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = cubeTriangles;
        mesh.RecalculateNormals();

        return mesh;
    }

    Color lineColor = new Color(1, 0, 0, 1);
    Color fillColor = new Color(1, 0, 0, 0.6f);

    void OnDrawGizmos() {
        var collider = this.GetComponent<Collider>();
        if(collider != null) {
            if(collider is BoxCollider) {
                var c = collider as BoxCollider;
                var center = c.transform.TransformPoint(c.center);
                var size = c.size;
                // Only localScale is applied, so a size of (2,1,1) on a scale of (3,1,1) draws as
                // 6 by 1 by 1; parent scale is ignored.
                size.Scale(c.transform.localScale);
                var bounds = new Bounds(center, size);

                Gizmos.color = fillColor;
                Gizmos.DrawMesh(cubeMesh, bounds.center, c.transform.rotation, bounds.size);
                Gizmos.color = lineColor;
                Gizmos.DrawWireMesh(cubeMesh, bounds.center, c.transform.rotation, bounds.size);
            }
        }
    }
}
