/*
 * Keeps a spawned effect object fixed relative to the main camera. Activate records the object's
 * own position as an offset, caches the transforms and then calls the subclass's Initialize. From
 * then on, each LateUpdate places the object at the camera plus that offset, rotated with the
 * camera as the two flags choose. Deactivate runs Cleanup before destroying the object.
 */
using UnityEngine;

public abstract class CameraEffectBase : MonoBehaviour {
	public bool planeRotation = true;
	public bool followRotation;
	
	protected Vector3 cameraOffset;
	protected Transform cameraTransform;
	protected Transform effectTransform;
	protected bool activated;

	public void Activate() {
		// The spawn position becomes a camera-relative offset, so a prefab placed at (0, 2, 5)
		// ends up 2 above and 5 ahead of the camera.
		cameraOffset = transform.position;
		cameraTransform = Camera.main.transform;
		effectTransform = transform;

		activated = true;
		
		// Called last so subclass setup can already use cameraTransform and effectTransform.
		Initialize();
	}

	public void Deactivate () {
		Cleanup ();
		activated = false;
		Destroy (gameObject);
	}
	
	void OnDestroy () {
		// When other code destroys the object, this still runs Cleanup; Deactivate clears the flag
		// first, so its own Destroy does not lead back here.
		if (activated) Deactivate ();
	}

	protected abstract void Initialize();
	protected abstract void Cleanup();

	void LateUpdate () {
		// effectTransform stays null until Activate, so an unactivated effect stays where it was
		// placed.
		if (effectTransform == null) {
			return;
		}
		
		if (followRotation && planeRotation) {
			// Only the camera's yaw turns the offset, so the effect stays level when the camera
			// pitches.
			effectTransform.position = cameraTransform.position + Quaternion.Euler(0f, cameraTransform.rotation.eulerAngles.y, 0f) * cameraOffset;
		} else if (followRotation && !planeRotation) {
			effectTransform.position = cameraTransform.position + cameraTransform.rotation * cameraOffset;
		} else {
			effectTransform.position = cameraTransform.position + cameraOffset;
		}
	}
}
