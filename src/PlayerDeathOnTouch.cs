/*
 * Kills any DestroyableObject whose collider enters this trigger, optionally filtered by tag, and
 * can spawn an override effect at the hazard's nearest bounds point and turn the victim's
 * colliders into triggers.
 */
using UnityEngine;

/// <summary>
/// Does what it says.
/// </summary>
public class PlayerDeathOnTouch : MonoBehaviour
{
	public string[] validTags;

	public GameObject destroyEffectOverride;

	public bool fallThrough = true;

	private void OnTriggerEnter(Collider other)
	{
		bool valid = true;

		// An empty tag list accepts every collider; otherwise the touching GameObject must match
		// at least one tag.
		if (validTags.Length > 0)
		{
			valid = false;
			for (int i = 0; i < validTags.Length; ++i)
			{
				if (other.gameObject.CompareTag(validTags[i]))
				{
					valid = true;
					break;
				}
			}
		}

		if (valid)
		{
			// The search goes up from the collider, so a child collider still finds its parent's
			// DestroyableObject.
			DestroyableObject destroyable = other.gameObject.GetComponentInParent<DestroyableObject>();
			if (destroyable != null)
			{
				// The flag is true only when no override effect is set.
				destroyable.Kill(this.gameObject, destroyEffectOverride == null);

				//only spawn an effect here if there's an override
				if (destroyEffectOverride != null)
				{
					// Uses the game's default pool when a GameRoot exists, otherwise falls back to
					// plain Instantiate.
					PathologicalGames.SpawnPool pool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;

					Collider ourColl = GetComponent<Collider>();
					//find the point on the hazard that we hit
					Vector3 pos = ourColl.ClosestPointOnBounds(destroyable.transform.position);
					if (pool != null)
					{
						pool.Spawn(destroyEffectOverride.transform, pos, destroyEffectOverride.transform.rotation);
					}
					else
					{
						Instantiate(destroyEffectOverride, pos, destroyEffectOverride.transform.rotation);
					}
				}

				if (fallThrough)
				{
					// Triggers no longer collide physically, so the victim drops through the
					// floor.
					System.Array.ForEach(destroyable.GetComponentsInChildren<Collider>(), delegate (Collider each)
					{
						each.isTrigger = true;
					});
				}
			}
		}
	}
}
