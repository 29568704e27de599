/*
 * Each frame casts a ray down through the object and sets its height to the ground hit, plus
 * offset.
 */
using UnityEngine;

public class DropToGround : MonoBehaviour
{

    public LayerMask raycastMask;
    public Vector3 offset;

    private Ray ray;
    private RaycastHit hit;
    private Transform transform;

    public DropToGround() { }

    private void Start() {
        ray = new Ray(Vector3.zero, Vector3.down);
        transform = base.transform;
    }

    private void Update() {
        // Starts 1000 units above and casts 2000 down, so ground within 1000 units above or below
        // is found.
        ray.origin = transform.position + Vector3.up * 1000;
        if (Physics.Raycast(ray, out hit, 2000f, raycastMask.value)) {
            Vector3 pos = transform.position;
            // Height comes from the hit, so offset.y sets a fixed clearance above the ground.
            pos.y = hit.point.y;
            transform.position = pos + offset;
        }
    }

}
