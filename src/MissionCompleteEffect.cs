/*
 * Camera effect for a completed mission. It puts the camera into overhead mode with a look offset,
 * then drives Time.timeScale from timeCurve over length seconds of real time. Cleanup restores
 * normal time and camera settings.
 */
using UnityEngine;

public class MissionCompleteEffect : CameraEffectBase {

	private CameraControl cameraControl;

	public Vector2 lookOffset;
	public float distanceOffset = 1.5f;

	public float length = 10.0f;
	public AnimationCurve timeCurve = AnimationCurve.EaseInOut(0.0f, 1.0f, 1.0f, 0.1f);

	/// <summary>
	/// -1 marks the effect as inactive; Initialize starts it at 0 and Cleanup sets it back.
	/// </summary>
	private float progress = -1.0f;

	void Update () {
		if (progress == -1f) {
			return;
		}

		// Unscaled time is used because this method changes timeScale. With length 10, five real
		// seconds give a curve input of 0.5.
		progress += Time.unscaledDeltaTime;
		float lerpValue = progress / length;
		// The default curve eases from 1 down to 0.1.
		Time.timeScale = timeCurve.Evaluate(lerpValue);
	}
	
	protected override void Initialize() {
		cameraControl = cameraTransform.GetComponent<CameraControl>();
		cameraControl.SwitchMode(CameraControl.CameraModes.Overhead);
		cameraControl.timeControl = CameraControl.TimeControl.Normal;
		cameraControl.SetLookOffset(lookOffset.x, lookOffset.y, distanceOffset);

		progress = 0.0f;

		GameRoot.UI.ClearAllMessages();
	}
	
	protected override void Cleanup() {
		progress = -1.0f;
		Time.timeScale = 1.0f;
		cameraControl.timeControl = CameraControl.TimeControl.FrameIndependant;
		cameraControl.SwitchMode(CameraControl.CameraModes.Overhead);
		cameraControl.SetLookOffset(0, 0, 1);
	}
}
