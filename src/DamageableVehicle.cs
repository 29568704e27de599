/*
 * Shows vehicle damage as DestroyableObject health falls. A damaged effect appears below half
 * health and is swapped for a critical effect below a quarter, and LateUpdate keeps whichever
 * exists on the child Motor's transform, or on this object when there is no Motor. On destruction
 * the renderer is tinted grey through a cloned material, the effects are cleared, audio stops and
 * the listed objects are deactivated. Effects come from the game's spawn pool when GameRoot was
 * initialised, otherwise from Instantiate, and OnDisable returns them and restores the original
 * material.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

using PathologicalGames;

[RequireComponent(typeof(DestroyableObject))]
public class DamageableVehicle : MonoBehaviour
{
	private DestroyableObject destroyableRef;

	public Renderer mainRenderer;

	private Material savedMaterial;

	private Transform mountPoint;
	public GameObject damagedEffectPrefab;
	public GameObject criticalEffectPrefab;

	public GameObject[] disableOnDeath;

	private Transform damagedEffect;
	private Transform criticalEffect;

	/// <summary>
	/// Stays null when GameRoot was not initialised at enable time; every spawn and despawn path
	/// then falls back to Instantiate and Destroy.
	/// </summary>
	private SpawnPool pool;

	private void OnEnable()
	{

		Motor motor = GetComponentInChildren<Motor>();
		if (motor != null)
		{
			mountPoint = motor.transform;
		}
		else
		{
			mountPoint = transform;
		}

		if (mainRenderer == null)
		{
			mainRenderer = GetComponentInChildren<Renderer>();
		}

		destroyableRef = GetComponent<DestroyableObject>();
		if (destroyableRef != null)
		{
			destroyableRef.onObjectDestroyed += HandleonObjectDestroyed;
			destroyableRef.onObjectHealthChanged += HandleonObjectHealthChanged;
		}

		if (GameRoot.isInitalized)
		{
			pool = GameRoot.Game.defaultSpawnPool;
		}
	}

	void HandleonObjectHealthChanged(DestroyableObject obj, GameObject source)
	{
		// A ratio of 0.2 takes the critical branch, 0.4 the damaged branch, and 0.6 spawns
		// nothing; effects are only added or upgraded here, so rising health does not remove them.
		if (obj.hp / obj.totalHp < 0.25f)
		{
			if (criticalEffect == null)
			{
				criticalEffect = pool != null ? pool.Spawn(criticalEffectPrefab) : Instantiate(criticalEffectPrefab).transform;
				criticalEffect.transform.position = mountPoint.position;
			}

			// Once the critical effect takes over, the damaged one is retired: pooled instances
			// are despawned after a 0.3 s delay, others are destroyed at once.
			if (damagedEffect != null)
			{
				if (pool != null && pool.IsSpawned(damagedEffect))
					pool.Despawn(damagedEffect, 0.3f);
				else
					Destroy(damagedEffect.gameObject);

				damagedEffect = null;
			}
		}
		else if (obj.hp / obj.totalHp < 0.5f)
		{
			if (damagedEffect == null)
			{
				damagedEffect = pool != null ? pool.Spawn(damagedEffectPrefab) : Instantiate(damagedEffectPrefab).transform;
				damagedEffect.transform.position = mountPoint.position;
			}
		}
	}

	private void HandleonObjectDestroyed(DestroyableObject obj, GameObject source)
	{
		if (mainRenderer != null)
		{
			// The original is kept so OnDisable can restore it and destroy the clone; assigning
			// the clone changes only this renderer, so other objects sharing the original stay
			// untinted.
			savedMaterial = mainRenderer.sharedMaterial;
			var clone = new Material(savedMaterial);
			clone.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			mainRenderer.sharedMaterial = clone;
		}

		if (damagedEffect != null)
		{
			if (pool != null && pool.IsSpawned(damagedEffect))
				pool.Despawn(damagedEffect);
			else
				Destroy(damagedEffect.gameObject);

			damagedEffect = null;
		}

		if (criticalEffect != null)
		{
			if (pool != null && pool.IsSpawned(criticalEffect))
				pool.Despawn(criticalEffect);
			else
				Destroy(criticalEffect.gameObject);

			criticalEffect = null;
		}


		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource != null)
		{
			audioSource.Stop();
		}

		Array.ForEach(disableOnDeath, item => item.SetActive(false)); 
	}

	void LateUpdate()
	{
		if (damagedEffect != null)
		{
			damagedEffect.transform.position = mountPoint.position;
		}

		if (criticalEffect != null)
		{
			criticalEffect.transform.position = mountPoint.position;
		}
	}

	void OnDisable()
	{
		if (damagedEffect != null)
		{
			if (pool != null && pool.IsSpawned(damagedEffect))
				pool.Despawn(damagedEffect);
			else
				Destroy(damagedEffect.gameObject);

			damagedEffect = null;
		}

		if (criticalEffect != null)
		{
			if (pool != null && pool.IsSpawned(criticalEffect))
				pool.Despawn(criticalEffect);
			else
				Destroy(criticalEffect.gameObject);

			criticalEffect = null;
		}

		if (destroyableRef != null)
		{
			destroyableRef.onObjectDestroyed -= HandleonObjectDestroyed;
			destroyableRef.onObjectHealthChanged -= HandleonObjectHealthChanged;
		}

		// savedMaterial is set only after a destruction, so this undoes the grey tint and a
		// re-enabled object starts from its original material.
		if (mainRenderer != null && savedMaterial != null)
		{
			Destroy(mainRenderer.sharedMaterial);
			mainRenderer.sharedMaterial = savedMaterial;
			savedMaterial = null;
		}
	}
}
