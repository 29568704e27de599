// Stand-in for the vehicle physics library: while enabled, drives its car toward the target,
// steering at it and easing off near it.
using UnityEngine;

[RequireComponent(typeof(VehicleParent))]
public class FollowAI : MonoBehaviour
{
    public Transform target;
    public float stopDistance = 2f;

    VehicleParent vehicle;

    void Awake()
    {
        vehicle = GetComponent<VehicleParent>();
    }

    void FixedUpdate()
    {
        if (target == null) return;
        Vector3 local = transform.InverseTransformDirection(target.position - transform.position);
        local.y = 0f;
        vehicle.steerInput = Mathf.Clamp(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg / 45f, -1f, 1f);
        // Aims at the speed from which the car can still stop at the stop distance; slower while the target is to the side or behind.
        float stoppable = Mathf.Sqrt(2f * vehicle.acceleration * Mathf.Max(local.magnitude - stopDistance, 0f));
        vehicle.accelInput = Mathf.Clamp01(stoppable / vehicle.topSpeed) * Mathf.Max(local.normalized.z, 0.3f);
        vehicle.brakeInput = 0f;
    }

    void OnDisable()
    {
        vehicle.steerInput = 0f;
        vehicle.accelInput = 0f;
    }
}
