/*
 * Makes a pursuing vehicle chase the player. On enable it points the required FollowAI at the
 * player's transform, or waits for the player-changed event if no player exists yet, and gives the
 * vehicle its crash sounds. When the DestroyableObject reports destruction, following stops and
 * the vehicle is halted and locked.
 */
using UnityEngine;

[RequireComponent(typeof(FollowAI))]
public class CopAI : MonoBehaviour
{
	private FollowAI followerRef;
	private DestroyableObject destroyableRef;
	private Motor motorRef;
	private VehicleParent vehicleRef;

	public Renderer mainRenderer;

	public DestroyableObject destroyable
	{
		get
		{
			if (destroyableRef == null) destroyableRef = GetComponent<DestroyableObject>();
			return destroyableRef;
		}
	}

	public Motor motor
	{
		get
		{
			// Searches below the VehicleParent's object, so this getter resolves the vehicle
			// first.
			if (motorRef == null) motorRef = vehicle.GetComponentInChildren<Motor>();
			return motorRef;
		}
	}

	public VehicleParent vehicle
	{
		get
		{
			if (vehicleRef == null) vehicleRef = GetComponent<VehicleParent>();
			return vehicleRef;
		}
	}

	void OnEnable()
	{
		followerRef = GetComponent<FollowAI>();

		if (GameRoot.Player != null)
		{
			followerRef.target = GameRoot.Player.transform;
		}
		else
		{
			GameRoot.Players.onPlayerChanged += HandleonPlayerChanged;
		}

		destroyable.onObjectDestroyed += HandleonObjectDestroyed;

		vehicle.crashClips = GameRoot.Sound.GetClipsByType(SoundManager.SoundClipTypes.CrashSounds);

	}

	void HandleonObjectDestroyed(DestroyableObject obj, GameObject source)
	{
		followerRef.enabled = false;

		GetComponent<Rigidbody>().velocity = Vector3.zero;
		vehicle.Lock(true);

	}

	void HandleonPlayerChanged()
	{
		followerRef.target = GameRoot.Player.transform;
	}

	void OnDisable()
	{
		// Removing a handler that was never added is harmless for C# events, so this is correct
		// whichever branch OnEnable took.
		GameRoot.Players.onPlayerChanged -= HandleonPlayerChanged;
		destroyable.onObjectDestroyed -= HandleonObjectDestroyed;

	}

}
