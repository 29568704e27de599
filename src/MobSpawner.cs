/*
 * Keeps up to maxMobs pooled mobs around an activator transform. Each Update drops entries the
 * pool no longer holds and despawns mobs that are both far away and behind the activator. It then
 * tries a spawn, at most once per spawnInterval: a random point ahead, rejected if too close, is
 * dropped to the ground and gets a mob facing the activator. The mobs list is the shared state:
 * Spawn adds to it, while Update and DespawnAll remove from it.
 */
using System.Collections.Generic;

using UnityEngine;

using PathologicalGames;

public class MobSpawner : MonoBehaviour
{
	public Transform activatorTransform;
	public Transform mobPrefab;

	public int maxMobs = 5;
	public float spawnInterval = 1f;
	public float minDistance = 30f;
	public float maxDistance = 60f;
	public float aheadAngle = 45f;
	public float safeDistance = 20f;
	public float despawnDistance = 100f;

	private List<Transform> mobs = new List<Transform>();
	private float nextSpawnTime;

	private SpawnPool pool
	{
		get { return GameRoot.Game.defaultSpawnPool; }
	}

	void Start()
	{
		Initialize();
	}

	void Update()
	{
		// Mobs destroyed or despawned by other code leave the list here, so the count CanSpawn
		// checks stays current.
		mobs.RemoveAll(mob => mob == null || !pool.IsSpawned(mob));

		if (activatorTransform != null)
		{
			// Iterates a copy because the loop removes from mobs.
			foreach (Transform mob in mobs.ToArray())
			{
				Vector3 offset = mob.position - activatorTransform.position;
				// Both tests must hold, so a far mob in front of the activator stays; squared
				// lengths avoid a square root, and with despawnDistance 100 the bound is 10000.
				if (offset.sqrMagnitude > despawnDistance * despawnDistance && Vector3.Dot(offset, activatorTransform.forward) < 0f)
				{
					mobs.Remove(mob);
					pool.Despawn(mob);
				}
			}
		}

		if (Time.time >= nextSpawnTime && CanSpawn())
		{
			// The timer restarts even when the point is then rejected, so a failed attempt still
			// waits a full interval.
			nextSpawnTime = Time.time + spawnInterval;
			Spawn();
		}
	}

	protected virtual void Initialize()
	{
	}

	protected virtual void Spawn()
	{
		Vector3 point = GetRandomPoint(activatorTransform.position, activatorTransform.forward);

		Vector3 validPoint = point;
		if (ValidateSpawnPoint(point, out validPoint))
		{
			SpawnSingle(validPoint);
		}
	}

	protected virtual bool CanSpawn()
	{
		return GameRoot.Game.Gameplay.canSpawnMobs && activatorTransform != null && mobs.Count < maxMobs;
	}

	// A point between min and max distance from center: anywhere around it, or within aheadAngle of forward.
	protected Vector3 GetRandomPoint(Vector3 center, Vector3 forward)
	{
		forward.y = 0f;

		float angle = Random.Range(0f, 360f);
		Vector3 direction = Vector3.forward;
		if (forward.sqrMagnitude > 0f)
		{
			angle = Random.Range(-aheadAngle, aheadAngle);
			direction = forward.normalized;
		}

		return center + Quaternion.AngleAxis(angle, Vector3.up) * direction * Random.Range(minDistance, maxDistance);
	}

	// False when the point is within safeDistance of the activator; otherwise the point, dropped to the ground below it when there is one.
	protected bool ValidateSpawnPoint(Vector3 point, out Vector3 validPoint)
	{
		validPoint = point;

		if (activatorTransform != null && (point - activatorTransform.position).sqrMagnitude < safeDistance * safeDistance)
		{
			return false;
		}

		RaycastHit hit;
		if (Physics.Raycast(point + Vector3.up, Vector3.down, out hit))
		{
			validPoint = hit.point;
		}

		return true;
	}

	protected GameObject SpawnSingle(Vector3 point)
	{
		Quaternion rotation = Quaternion.identity;
		if (activatorTransform != null)
		{
			Vector3 look = activatorTransform.position - point;
			look.y = 0f;
			rotation = Quaternion.LookRotation(look);
		}

		Transform mob = pool.Spawn(mobPrefab, point, rotation);
		mobs.Add(mob);

		return mob.gameObject;
	}

	public void DespawnAll()
	{
		foreach (Transform mob in mobs)
		{
			if (mob != null && pool.IsSpawned(mob))
			{
				pool.Despawn(mob);
			}
		}

		mobs.Clear();
	}

	public float NearestMobDistanceSq(Vector3 position)
	{
		float nearest = float.MaxValue;

		foreach (Transform mob in mobs)
		{
			if (mob != null)
			{
				nearest = Mathf.Min(nearest, (mob.position - position).sqrMagnitude);
			}
		}

		return nearest;
	}
}
