using UnityEngine;

// On the main camera, a child of the CameraFollow rig: keeps the camera at its mode's offset from the rig, looking at the rig.
public class CameraControl : MonoBehaviour
{
	public enum CameraModes
	{
		Follow,
		Overhead
	}

	public enum TimeControl
	{
		Normal,
		FrameIndependant
	}

	public TimeControl timeControl = TimeControl.FrameIndependant;

	public Vector3 overheadOffset = new Vector3(0f, 12f, -4f);
	public float easeSpeed = 2f;

	private Vector3 followOffset;
	private CameraModes mode = CameraModes.Follow;
	private Vector2 lookOffset;
	private float distance = 1f;

	void Awake()
	{
		// The follow offset is where the scene placed the camera.
		followOffset = transform.localPosition;
	}

	public void SwitchMode(CameraModes newMode)
	{
		mode = newMode;
	}

	public void SetLookOffset(float x, float y, float distance)
	{
		lookOffset = new Vector2(x, y);
		this.distance = distance;
	}

	// Eases the local position toward the mode's offset, scaled by distance and shifted by the look offset.
	void LateUpdate()
	{
		float dt = (timeControl == TimeControl.Normal) ? Time.deltaTime : Time.unscaledDeltaTime;

		Vector3 target = ((mode == CameraModes.Overhead) ? overheadOffset : followOffset) * distance;
		target += new Vector3(lookOffset.x, lookOffset.y, 0f);

		transform.localPosition = Vector3.Lerp(transform.localPosition, target, easeSpeed * dt);
		transform.localRotation = Quaternion.LookRotation(-transform.localPosition);
	}
}
