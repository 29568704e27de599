/*
 * Routes damage to a DestroyableObject, scaled by power, and spawns a hit effect where a ray from
 * the source meets the collider. The Push damage type also shoves the target's rigidbody.
 * Collisions and triggers feed the same path when damageByForce is set. Tagged sources use the
 * gameplay damage factor, while other contacts must pass a small threshold. Start registers the
 * listener with its destroyable so weapons can range-check it.
 */
using UnityEngine;

public class DamageListener : MonoBehaviour {
	public float power = 1;
	public DestroyableObject destroyable;
	public bool damageByForce = false;
	public bool useTagFilter = false;
	public string[] tagFilter = { "Player", "Enemy", "Projectile" };
	public GameObject hitEffectPrefab;
	public Vector3 hitEffectOffset;
	
	Rigidbody cachedRigidbody = null;
	public Rigidbody rigidbody { 
		get {
			if(cachedRigidbody == null){
				cachedRigidbody = GetComponent<Rigidbody>();
			}
			return cachedRigidbody;
		}
	}
	
	Transform cachedTransform = null;
	/// <summary>
	/// This hides Component.transform with a cached lookup.
	/// </summary>
	public new Transform transform{ 
		get {
			if(cachedTransform == null){
				cachedTransform = GetComponent<Transform>();
			}
			return cachedTransform;
		}
	}
	
	[SerializeField]
	protected Collider primaryCollider;
	/// <summary>
	/// When no collider is set in the inspector, the first one found on this object or its children
	/// is cached.
	/// </summary>
	public new Collider collider{ 
		get {
			if(primaryCollider == null){
				primaryCollider = GetComponentInChildren<Collider>();
			}
			return primaryCollider;
		}
	}

	public void ApplyDamage(float amount, GameObject source, DestroyableObject.DamageType damageType = DestroyableObject.DamageType.Default){
		// A disabled collider makes this listener ignore every kind of damage.
		if(!collider.enabled) return;
		
		// Damage whose source is the listener's own destroyable is ignored.
		if(source != destroyable.gameObject){
			destroyable.ApplyDamage(amount * power, source, damageType);
			if(hitEffectPrefab != null){
				// The shared spawn pool is used when GameRoot exists; otherwise the effect is
				// instantiated directly.
				var sPool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;
				Vector3 bestHit = GetBestHitPointFor(source.transform.position);
				if(sPool != null){
					sPool.Spawn(hitEffectPrefab.transform, bestHit, hitEffectPrefab.transform.rotation);
				}else{
					Instantiate(hitEffectPrefab, bestHit, hitEffectPrefab.transform.rotation);
				}
			}
			
			float forceMagnitude = 0;
			// Only Push produces a force, with a factor of 3; every other type leaves the body
			// unmoved.
			switch(damageType){
			case DestroyableObject.DamageType.Default:
				forceMagnitude = 0;
				break;
			case DestroyableObject.DamageType.Push:
				forceMagnitude = 3;
				break;
			default:
				forceMagnitude = 0;
				break;
			}
			
			if(forceMagnitude != 0 && destroyable.rigidbodyRef != null){
				// VelocityChange ignores mass. For example, amount 2 gives a velocity change of 6
				// directed away from the source.
				destroyable.rigidbodyRef.AddForce((transform.position - source.transform.position).normalized * amount * forceMagnitude, ForceMode.VelocityChange);
			}
		}
	}
	
	void Start () {
		if(destroyable == null){
			destroyable = GetComponent<DestroyableObject>();
		}
		if(destroyable != null){
			destroyable.AddDamageListener(this);
		}
	}
	
	void OnCollisionEnter(Collision collision){
		if(!collider.enabled) return;
		if(!damageByForce) return;

		// The damage magnitude is the relative impact speed. The contact point falls back to this
		// object's position when no contacts are reported.
		ProcessCollision(collision.collider, collision.contacts.Length > 0 ? collision.contacts[0].point : transform.position, collision.relativeVelocity.magnitude);
	}
	
	void OnTriggerEnter(Collider other){
		if(!collider.enabled) return;
		if(!damageByForce) return;
		
		// Triggers carry no velocity, so the magnitude defaults to 1.
		ProcessCollision(other, other.ClosestPointOnBounds(transform.position));
	}
	
	void ProcessCollision(Collider fromCollider, Vector3 contactPoint, float magnitude = 1){
		// Sources that pass the filter (all sources when the filter is off) always deal damage.
		// Other contacts deal damage only when the natural factor times the magnitude exceeds 0.1.
		if(ProcessTagFilter(fromCollider.gameObject.tag)){
			ApplyDamage(magnitude * Config.GameplayCollisionDamageFactor, fromCollider.gameObject, DestroyableObject.DamageType.Default);
			if(GameRoot.instance != null)
				GameRoot.Sound.GenerateSoundForCollider(fromCollider, contactPoint, true);
		}else if(magnitude * Config.NaturalCollisionDamageFactor > 0.1f){
			ApplyDamage(magnitude * Config.NaturalCollisionDamageFactor, fromCollider.gameObject, DestroyableObject.DamageType.Default);
			if(GameRoot.instance != null)
				GameRoot.Sound.GenerateSoundForCollider(fromCollider, contactPoint, false);
		}
	}
	
	bool ProcessTagFilter(string targetTag){
		if(!useTagFilter) return true;
		for(int i = 0, j = tagFilter.Length; i < j; i++){
			if(tagFilter[i] == targetTag) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Casts from the given point toward the collider's bounds center. It returns the surface hit
	/// point, or the center itself when the ray misses within maxRange.
	/// </summary>
	public Vector3 GetBestHitPointFor(Vector3 from, float maxRange = float.MaxValue){
		Vector3 bestHit = collider.bounds.center;
		RaycastHit rcHit;
		Ray ray = new Ray(from, (bestHit - from).normalized);
		if(collider.Raycast(ray, out rcHit, maxRange)){
			return rcHit.point;
		}
		return bestHit;
	}
}
