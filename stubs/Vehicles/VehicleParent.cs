// Stand-in for the vehicle physics library: a plain car that turns by its steer input and drives
// its Rigidbody along its forward from the accelerate and brake inputs, up to a top speed.
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class VehicleParent : MonoBehaviour
{
    public float accelInput;
    public float brakeInput;
    public float steerInput;
    public AudioClip[] crashClips;

    public float topSpeed = 30f;
    public float acceleration = 10f;
    public float steerRate = 90f;

    Rigidbody body;
    bool locked;

    public float velMag { get { return body.velocity.magnitude; } }
    public float sqrVelMag { get { return body.velocity.sqrMagnitude; } }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    /// <summary>While locked the car stands still.</summary>
    public void Lock(bool flag)
    {
        locked = flag;
        if (flag) body.velocity = Vector3.zero;
    }

    void FixedUpdate()
    {
        if (locked)
        {
            body.velocity = Vector3.zero;
            return;
        }
        // Accelerate drives toward top speed forward, brake toward top speed backward; no input coasts to a stop.
        float speed = Vector3.Dot(body.velocity, transform.forward);
        speed = Mathf.MoveTowards(speed, (accelInput - brakeInput) * topSpeed, acceleration * Time.deltaTime);
        // Turning needs motion: full rate from 5 m/s, reversed when backing up.
        float turn = steerInput * steerRate * Time.deltaTime * Mathf.Clamp(speed / 5f, -1f, 1f);
        transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
        body.velocity = transform.forward * speed;
    }
}
