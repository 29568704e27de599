using UnityEngine;

// On the main camera, a child of the CameraFollow rig: keeps the camera at its mode's offset from the rig, looking at the rig.
public class CameraControl : MonoBehaviour
{
	public enum CameraModes
	{
		Overhead
	}

	public enum TimeControl
	{
		Normal,
		FrameIndependant
	}

	public TimeControl timeControl = TimeControl.FrameIndependant;
	public float easeSpeed = 2f;

	private Vector3 overheadOffset;
	private Vector2 lookOffset;
	private float distance = 1f;

	void Awake()
	{
		// The overhead offset is where the scene placed the camera.
		overheadOffset = transform.localPosition;
	}

	public void SwitchMode(CameraModes newMode)
	{
		// Overhead is the only mode.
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

		Vector3 target = overheadOffset * distance + new Vector3(lookOffset.x, lookOffset.y, 0f);

		transform.localPosition = Vector3.Lerp(transform.localPosition, target, easeSpeed * dt);
		transform.localRotation = Quaternion.LookRotation(-transform.localPosition);
	}
}
