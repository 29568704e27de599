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
        // Full throttle from 10 m beyond the stop distance, none inside it; less while the target is to the side or behind.
        vehicle.accelInput = Mathf.Clamp01((local.magnitude - stopDistance) / 10f) * Mathf.Max(local.normalized.z, 0.3f);
        vehicle.brakeInput = 0f;
    }

    void OnDisable()
    {
        vehicle.steerInput = 0f;
        vehicle.accelInput = 0f;
    }
}
