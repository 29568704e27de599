/*
 * Camera effect that slows time and zooms an orthographic camera in. Over duration seconds of real
 * time it moves timeScale from 1 to minTimeScale and the size from its starting value to that
 * value divided by zoomInPower, then holds both. Cleanup restores them.
 */
using UnityEngine;

public class SlowMoAndZoomIn : CameraEffectBase {
	
	public float duration = 3f;
	public float minTimeScale = 0.1f;
	public float zoomInPower = 2f;
	
	private float startTime = -100f;
	private new Camera camera;
	private float startingZoom;
	
	protected override void Initialize() {
		Time.timeScale = 1;
		startTime = Time.realtimeSinceStartup;
		camera = Camera.main;
		startingZoom = camera.orthographicSize;
	}

	void FixedUpdate() {
		if (!activated) {
			return;
		}

		// Real time is used because timeScale is what this changes.
		if (Time.realtimeSinceStartup - startTime >= duration) {
			Time.timeScale = minTimeScale;
			camera.orthographicSize = startingZoom / zoomInPower;
		} else {
			// Example with duration 3 and minTimeScale 0.1: after 1.5 s, timeScale is 0.55, and
			// with zoomInPower 2 the size is 0.75 of the start.
			float lerpValue = (Time.realtimeSinceStartup - startTime) / duration;
			Time.timeScale = Mathf.Lerp(1f, minTimeScale, lerpValue);
			camera.orthographicSize = Mathf.Lerp(startingZoom, startingZoom / zoomInPower, lerpValue);
		}
	}

	protected override void Cleanup() {
		Time.timeScale = 1;
		if (camera != null) {
			camera.orthographicSize = startingZoom;
		}
	}
}
