/*
 * Holds health for a damageable object. ApplyDamage reduces damage by defense, plays the hit
 * effect and sound, raises hit and health events, and calls Die at zero hp. Die spawns the death
 * effect, raises the destroyed event and despawns or destroys the object unless manualDestroy is
 * set. Listeners register at runtime so weapons can measure range against them.
 */
using UnityEngine;

public class DestroyableObject : MonoBehaviour {

	public enum DamageType{
		Default = 0,
		Explosion = 1,
		Pierce = 2,
		Push = 3,
	}

	public float hp = 1;
	public float totalHp;
	public float defenseFactor = 0;
	public float minDamageForEffect = 1;
	public GameObject hitEffectPrefab;
	public GameObject dieEffectPrefab;
	public Vector3 hitEffectOffset = Vector3.zero;
	public Vector3 dieEffectOffset = Vector3.zero;
	public AudioClip[] damageSounds;
	/// <summary>
	/// Becomes true in Die and is cleared by OnEnable and Resurrect. While it is true, damage,
	/// healing and a second Die call all do nothing.
	/// </summary>
	public bool destroyed{ get; private set; }
	
	public bool manualDestroy = false;
	
	[HideInInspector]
	public DamageListener[] listeners = new DamageListener[0];
	
	public delegate void SimpleDelegate(DestroyableObject obj, GameObject source);
	public event SimpleDelegate onObjectDestroyed;
	public event SimpleDelegate onObjectHit;
	public event SimpleDelegate onObjectHealthChanged;

	Rigidbody cachedRigidbody = null;
	public Rigidbody rigidbodyRef { 
		get {
			if(cachedRigidbody == null){
				cachedRigidbody = GetComponent<Rigidbody>();
			}
			return cachedRigidbody;
		}
	}
	
	Transform cachedTransform = null;
	public new Transform transform{ 
		get {
			if(cachedTransform == null){
				cachedTransform = GetComponent<Transform>();
			}
			return cachedTransform;
		}
	}
	
	Renderer cachedRenderer = null;
	public Renderer rendererRef{ 
		get {
			if(cachedRenderer == null){
				cachedRenderer = GetComponent<Renderer>();
			}
			return cachedRenderer;
		}
	}
	
	AudioSource cachedAudio = null;
	AudioSource audioRef{ 
		get {
			if(cachedAudio == null){
				cachedAudio = GetComponent<AudioSource>();
			}
			return cachedAudio;
		}
	}
	
	[SerializeField]
	protected Collider primaryCollider;
	public Collider colliderRef{ 
		get {
			if(primaryCollider == null){
				primaryCollider = GetComponentInChildren<Collider>();
			}
			return primaryCollider;
		}
	}
	
	/// <summary>
	/// Uses the collider bounds center, then the renderer bounds center, then the transform
	/// position, whichever is found first.
	/// </summary>
	public Vector3 bestHitPoint{
		get { 
			return colliderRef != null ? colliderRef.bounds.center : rendererRef != null ? rendererRef.bounds.center : transform.position; 
		}
	}
	
	void OnEnable(){
		destroyed = false;
		// On first enable, totalHp copies the serialized hp (for example, hp 5 gives totalHp 5).
		// Later enables, such as pool reuse, restore full health.
		if(totalHp <= 0) totalHp = hp;
		hp = totalHp;
		destroyed = false;
	}

	public void Resurrect(){
		// Health and the destroyed flag reset, but a despawned or destroyed object is not brought
		// back; the event gets a null source.
		hp = totalHp;
		destroyed = false;
		
		if(onObjectHealthChanged != null){ // call event
			onObjectHealthChanged(this, null);
		}
	}

	public void Heal(float amount){
		if(destroyed) return;
		
		// Healing is capped at totalHp.
		hp = Mathf.Min(totalHp, hp + amount);
		
		if(onObjectHealthChanged != null){ // call event
			onObjectHealthChanged(this, null);
		}
	}

	public void ApplyDamage(float amount, GameObject source, DamageType damageType = DamageType.Default){
		if(destroyed) return;
		
		// Defense removes a share of the damage: 10 with defenseFactor 0.3 leaves 7. A factor of 1
		// or more leaves nothing, so the call returns early. The Max stops a negative factor from
		// adding damage.
		amount -= Mathf.Max(0, amount * defenseFactor);
		if(amount <= 0) return;

		hp -= amount;
		hp = hp < 0 ? 0 : hp; // clamp
		
		// Effects, sound and the hit event need a large enough hit, while the health event fires
		// for any damage.
		if(amount >= minDamageForEffect){
			if(hitEffectPrefab != null){
				var sPool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;
				Vector3 giPos = transform.position + transform.rotation * hitEffectOffset;
				
				if(sPool != null){
					sPool.Spawn(hitEffectPrefab.transform, giPos, hitEffectPrefab.transform.rotation);
				}else{
					Instantiate(hitEffectPrefab, giPos, hitEffectPrefab.transform.rotation);
				}
			}
			if(damageSounds.Length > 0 && audioRef != null){
				audioRef.PlayOneShot(damageSounds[Random.Range(0, damageSounds.Length)]);
			}

			if(onObjectHit != null){ // call event
				onObjectHit(this, source);
			}
		}
		
		if(onObjectHealthChanged != null){ // call event
			onObjectHealthChanged(this, source);
		}

		// The clamp above makes an exact zero test reliable.
		if(hp == 0){
			Die(source);
		}
	}
	
	/// <summary>
	/// Setting withEffect to false suppresses the death effect only for this call; the prefab is
	/// restored afterwards.
	/// </summary>
	public void Kill(GameObject source, bool withEffect = true){
		GameObject tObj = dieEffectPrefab;
		if(!withEffect){
			// null out effect to avoid playing it
			dieEffectPrefab = null;
		}
		hp = 0;
		Die(source);
		dieEffectPrefab = tObj;
	}
	
	void Die(GameObject source){
		if(destroyed){ return; }
		
		var sPool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;
		
		if(dieEffectPrefab != null){
			Vector3 giPos = transform.position + transform.rotation * dieEffectOffset;
			
			if(sPool != null){
				sPool.Spawn(dieEffectPrefab.transform, giPos, dieEffectPrefab.transform.rotation);
			}else{
				Instantiate(dieEffectPrefab, giPos, dieEffectPrefab.transform.rotation);
			}
		}
		
		// Set before the event, so handlers already see the object as destroyed.
		destroyed = true;
		if(onObjectDestroyed != null){ // call event
			onObjectDestroyed(this, source);
		}
		
		if(!manualDestroy){
			if(sPool != null && sPool.IsSpawned(transform)){
				sPool.Despawn(transform, 0.01f);
			}else{
				Destroy (gameObject, 0.01f);
			}
		}
	}
	
	/// <summary>
	/// This returns the collider center whatever from is; from is ignored.
	/// </summary>
	public Vector3 GetBestHitPoint(Vector3 from){
		if(colliderRef != null){
			return colliderRef.bounds.center;
		}
		return bestHitPoint;
	}
	
	// adding listener at run time
	public void AddDamageListener(DamageListener listener){
		// The array grows by one on each call, and a listener added twice appears twice.
		System.Array.Resize<DamageListener>(ref listeners, listeners.Length + 1);
		listeners[listeners.Length - 1] = listener;
	}
}
