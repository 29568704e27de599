/*
 * Randomly spawns one camera effect at a time. After an initial wait of minEffectTimeout, a
 * coroutine checks once a second and rolls effectChance while no effect is alive. After each spawn
 * it adds one extra minEffectTimeout pause once that effect is gone.
 */
using UnityEngine;
using System.Collections;

public class EffectGenerator : MonoBehaviour {

	public CameraEffectBase[] effectPrefabs;

	public float effectChance = 0.1f;
	public float minEffectTimeout = 6.0f;

	CameraEffectBase spawnedEffect;
	bool shouldDelay;

	void Start () {
		StartCoroutine(CheckProbability());
	}

	IEnumerator CheckProbability () {
		yield return new WaitForSeconds(minEffectTimeout);
		shouldDelay = false;

		while(true) {
			yield return new WaitForSeconds(1.0f);

			// A destroyed effect compares equal to null under Unity's rules, so a finished effect
			// frees the slot.
			if (spawnedEffect == null) {
				if (shouldDelay) {
					shouldDelay = false;
					yield return new WaitForSeconds(minEffectTimeout);
				} else if (Random.value < effectChance) {
					GenerateNow();
					shouldDelay = true;
				}
			}
		}
	}
	
	public void StopAll() {
		if (spawnedEffect != null) {
			spawnedEffect.Deactivate();
		}
	}

	public void GenerateNow() {
		// Picks a prefab uniformly and needs at least one entry in effectPrefabs.
		spawnedEffect = Instantiate(effectPrefabs[Random.Range(0, effectPrefabs.Length)]);
		spawnedEffect.Activate ();
	}
}
