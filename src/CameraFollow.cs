using UnityEngine;

// On the main camera's rig: the rig follows the player's position and heading; the camera, its child, keeps the view offset (see CameraControl).
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow mainCamera;

	public Transform player;
	public float followSpeed = 8f;

	private static bool locked;

	public static Plane[] FrustrumPlanes
	{
		get { return GeometryUtility.CalculateFrustumPlanes(Camera.main); }
	}

	void Awake()
	{
		mainCamera = this;
	}

	public static void Lock(bool flag)
	{
		locked = flag;
	}

	// Snaps to the player at once.
	public void Reset()
	{
		if (player == null)
		{
			return;
		}

		transform.position = player.position;
		transform.rotation = Heading();
	}

	void LateUpdate()
	{
		if (locked || player == null)
		{
			return;
		}

		transform.position = Vector3.Lerp(transform.position, player.position, followSpeed * Time.deltaTime);
		transform.rotation = Quaternion.Slerp(transform.rotation, Heading(), followSpeed * Time.deltaTime);
	}

	private Quaternion Heading()
	{
		return Quaternion.Euler(0f, player.eulerAngles.y, 0f);
	}
}
