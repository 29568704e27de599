/*
 * Each physics step, maps the shared virtual input onto the VehicleParent on the same object.
 */
using UnityEngine;

public class DalleTorInput : MonoBehaviour
{
	private VehicleParent vehicle;

	void Awake()
	{
		vehicle = GetComponent<VehicleParent>();
	}

	// Steer and throttle from the virtual axes and buttons; all zero while the controls are locked.
	void FixedUpdate()
	{
		float steer = 0f;
		float throttle = 0f;

		if (!GameRoot.Game.controlsLocked)
		{
			// Movement axes, look axes and button pairs add up, so several sources together can
			// exceed 1 before the clamp.
			steer = VirtualInput.GetAxis(VirtualInput.Axis.Horizontal) + VirtualInput.GetAxis(VirtualInput.Axis.LookHorizontal);
			steer += (VirtualInput.GetButton(VirtualInput.Button.SteerRight) ? 1f : 0f) - (VirtualInput.GetButton(VirtualInput.Button.SteerLeft) ? 1f : 0f);

			throttle = VirtualInput.GetAxis(VirtualInput.Axis.Vertical) + VirtualInput.GetAxis(VirtualInput.Axis.LookVertical);
			throttle += (VirtualInput.GetButton(VirtualInput.Button.Accel) ? 1f : 0f) - (VirtualInput.GetButton(VirtualInput.Button.Brake) ? 1f : 0f);
		}

		vehicle.steerInput = Mathf.Clamp(steer, -1f, 1f);
		// One clamped throttle splits into two non-negative inputs, so accel and brake are never
		// both above zero: 0.4 gives accel 0.4 and brake 0, while -1.7 clamps to -1 and gives
		// brake 1.
		throttle = Mathf.Clamp(throttle, -1f, 1f);
		vehicle.accelInput = Mathf.Max(throttle, 0f);
		vehicle.brakeInput = Mathf.Max(-throttle, 0f);
	}
}
