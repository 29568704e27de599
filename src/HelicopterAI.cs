/*
 * Flies a rigidbody toward a target in the horizontal plane. Each physics step it turns its
 * heading gradually toward the target's position at its own height, accelerates along that heading
 * and caps speed at maxSpeed. Without an assigned target it takes the player's transform on
 * enable.
 */
using UnityEngine;

public class HelicopterAI : MonoBehaviour
{
	private Rigidbody cachedRigidbody;

	public Transform target;

	public float flyForce = 1f;
	public float maxSpeed = 5f;
	public float turnSpeed = 5f;

	public Rigidbody rigidbodyRef
	{
		get
		{
			if (cachedRigidbody == null) cachedRigidbody = GetComponent<Rigidbody>();
			return cachedRigidbody;
		}
	}

	void OnEnable()
	{
		if (target == null)
		{
			target = GameRoot.Player.transform;
		}
	}

	void FixedUpdate()
	{
		Vector3 pos = target.position;
		pos.y = transform.position.y;

		Vector3 dir = (pos - transform.position).normalized;
		Vector3 currentDir = transform.forward;

		currentDir = Vector3.Slerp(currentDir, dir, Time.deltaTime * turnSpeed);

		transform.rotation = Quaternion.LookRotation(currentDir);

		rigidbodyRef.AddForce(currentDir * flyForce, ForceMode.Acceleration);

		Vector3 velocity = rigidbodyRef.velocity;
		// Comparing squared magnitudes avoids a square root each step.
		if (velocity.sqrMagnitude > (maxSpeed * maxSpeed))
		{
			velocity = velocity.normalized * maxSpeed;
			rigidbodyRef.velocity = velocity;
		}
	}
}
