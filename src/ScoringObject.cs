/*
 * Turns an object into something that scores when it is touched, hit, destroyed through its
 * DestroyableObject, or activated by other code. Activation raises onObjectActivated and reports
 * player, vehicle or projectile hits to Gameplay. It also spawns an effect with a cooldown, then
 * disables, despawns or destroys the object if set to. Rigidbodies are held asleep until the first
 * collision. Objects that are reset can return to their recorded pose once neither their current
 * place nor their original place is in camera view.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ScoringObject : MonoBehaviour {

	public delegate void SimpleEventDelegate(ScoringObject self);
	public event SimpleEventDelegate onObjectActivated;

	/// <summary>
	/// After the first collision, a reset waits 15 s, then checks every second.
	/// </summary>
	static float resetUpdateStart = 15.0f;
	static float resetUpdateInterval = 1.0f;

	public string objectType;
	public bool useTagFilter;
	public string[] tagFilter = { "Player", "Projectile", "Vehicle" };
	public bool oneTimeActivation = true;
	public bool destroyOnActivate;
	public bool disableOnActivate;
	public bool activateOnTouch = true;
	/// <summary>
	/// The inspector value, saved in Awake so that OnEnable can restore it after OnDisable or
	/// activateByPlayerAction switch touching off.
	/// </summary>
	private bool activateOnTouchSetting;
	[HideInInspector]public bool activated;
	public bool activateByPlayerAction; // when this is true and activateOnTouch is false can trigger via HandleObject function from inputprocessor
	public bool resetTransform;
	public bool immobilizePhysics = true;

	public GameObject activateEffect;
	public Vector3 effectOffset = Vector3.zero;
	public float hitEffectCooldown = 1.0f;
	private float effectCooldownTimer;
	
	private Vector3 originalPosition;
	private Quaternion originalRotation;
	private Bounds originalBounds;
	
	private bool resetting;
	
	Rigidbody cachedRigidbody;
	[SerializeField]protected Collider primaryCollider;
	DestroyableObject cachedDestroyable;
	/// <summary>
	/// Can stay null; every use of rendererRef is null-checked.
	/// </summary>
	[SerializeField]Renderer cachedRenderer; // Renderer is not required

	public Rigidbody rigidbodyComp {
		get {
			if (cachedRigidbody == null) {
				cachedRigidbody = GetComponent<Rigidbody>();
			}

			return cachedRigidbody;
		}
	}

	public Collider colliderComp {
		get {
			if (primaryCollider == null) {
				primaryCollider = GetComponentInChildren<Collider>();
			}

			return primaryCollider;
		}
	}
	public DestroyableObject destroyable {
		get {
			if (cachedDestroyable == null) {
				cachedDestroyable = GetComponent<DestroyableObject>();
			}
			return cachedDestroyable;
		}
	}
	public Renderer rendererRef {
		get {
			if (cachedRenderer == null) {
				cachedRenderer = GetComponent<Renderer>();
			}
			return cachedRenderer;
		}
	}

	public Vector3 position {
		get {
			return colliderComp.bounds.center;
		}
	}

	void OnEnable() {
		activated = false;
		// Each enable starts a fresh, touchable activation cycle, which matters for pooled objects
		// that are spawned again.
		activateOnTouch = activateOnTouchSetting;

		if (destroyable != null) {
			destroyable.onObjectDestroyed += HandleonObjectDestroyed;
		}

		if (activateByPlayerAction) {
			// while this activation, forcefully disable this simple way
			activateOnTouch = false;
		}

		if (resetTransform) {
			// The home pose is taken at each enable, so it follows wherever a pool places the
			// object.
			originalPosition = transform.position;
			originalRotation = transform.rotation;
		}

		if (rendererRef != null && resetTransform) {
			originalBounds = rendererRef.bounds;
		}
	}

	void Awake () {
		activateOnTouchSetting = activateOnTouch;
		// Without gravity and put to sleep, the non-kinematic body stays in place until something
		// hits it.
		if (immobilizePhysics && rigidbodyComp != null) {
			rigidbodyComp.useGravity = false;
			rigidbodyComp.isKinematic = false;
			rigidbodyComp.Sleep();
		}
	}

	void OnDisable() {
		if (destroyable != null) {
			activateOnTouch = false;
			destroyable.onObjectDestroyed -= HandleonObjectDestroyed;
		}
	}

	void HandleonObjectDestroyed (DestroyableObject obj, GameObject source) {
		ActivateScoringObject(source, transform.position);
	}

	void OnTriggerEnter(Collider other) {
		if (!activateOnTouch) {
			return;
		}
		ActivateScoringObject(other.gameObject, transform.position);
	}

	// For scorable with rigidbody, always OnCollisionEnter
	void OnCollisionEnter (Collision collision) {
		if (immobilizePhysics && rigidbodyComp != null) {
			rigidbodyComp.isKinematic = false;
			// The first hit releases the object so it can fall.
			rigidbodyComp.useGravity = true;
		}
		// Started by name so that DeactivateScoringObject can stop it by name; the resetting flag
		// keeps a second copy from starting.
		if (!disableOnActivate && !destroyOnActivate && resetTransform && !resetting) {
			StartCoroutine("ResetIfAllowed");
		}
		if (!activateOnTouch) {
			return;
		}
		// Zero count, meaning it's not targeted by mouse or finger, it just simple hits.
		ActivateScoringObject(collision.gameObject, collision.contacts.Length == 0 ? transform.position : collision.contacts[0].point);
	}

	public void ActivateScoringObject(GameObject other, Vector3 position) {
		if (oneTimeActivation && activated) {
			return;
		}

		// Only tags in tagFilter pass when the filter is on. Reporting to Gameplay below checks
		// its three tags separately.
		if (!useTagFilter || (useTagFilter && ProcessTagFilter(other.tag))) {

			if (GameRoot.isInitalized) {
				GameRoot.Sound.GenerateSoundForCollider(colliderComp, position, false); // bounds.center
			}
			
			if (onObjectActivated != null) {
				onObjectActivated(this);
			}

			if (other.tag == "Player" || other.tag == "Vehicle" || other.tag == "Projectile") {
				// notify player game manager, player or bot hits this object
				if (GameRoot.instance != null) {
					GameRoot.Game.Gameplay.ActivateObject(this);
				}
			}

			activated = true;

			// effectCooldownTimer starts at 0, so with a 1 s cooldown no effect appears during the
			// first second of play.
			if (activateEffect != null && Time.time - effectCooldownTimer >= hitEffectCooldown) {
				SpawnPool spawnPool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;
				if (spawnPool != null) {
					var t = spawnPool.Spawn(activateEffect.transform);
					t.position = position + effectOffset;
					t.rotation = activateEffect.transform.rotation;
				} else {
					GameObject instance = Instantiate(activateEffect);
					instance.transform.position = position + effectOffset;
					instance.transform.rotation = activateEffect.transform.rotation;
				}
				effectCooldownTimer = Time.time;
			}

			if (disableOnActivate) {
				// Deactivate
				gameObject.SetActive(false);
			}

			if (destroyOnActivate) {
				// Destroy
				SpawnPool spawnPool = GameRoot.instance != null ? GameRoot.Game.defaultSpawnPool : null;
				// Pooled instances go back to the pool; anything else is destroyed.
				if (spawnPool != null && spawnPool.IsSpawned(transform)) {
					spawnPool.Despawn(transform);
				} else {
					Destroy(gameObject);
				}
			}
		}
	}

	public void DeactivateScoringObject() {
		// Objects that activate once or destroy themselves are left as they are.
		if (oneTimeActivation || destroyOnActivate) {
			return; // no need to deactivate them
		}

		activated = false;

		if (disableOnActivate) {
			gameObject.SetActive(true);
		}

		StopCoroutine("ResetIfAllowed");
	}

	public bool ProcessTagFilter (string targetTag) {
		for (int i = 0, l = tagFilter.Length; i < l; i++) {
			if (tagFilter[i] == targetTag) {
				return true;
			}
		}
		return false;
	}

	IEnumerator ResetIfAllowed() {
		if (rendererRef == null) {
			yield return null;
		}

		resetting = true;
		
		yield return new WaitForSeconds(resetUpdateStart);
		while (true) {
			if (rendererRef != null) {
				// Resets only when neither the current bounds nor the bounds recorded at enable
				// are inside the camera frustum, so the jump back is never seen.
				bool isVisible = GeometryUtility.TestPlanesAABB(CameraFollow.FrustrumPlanes, rendererRef.bounds);
				if (!isVisible && ! GeometryUtility.TestPlanesAABB(CameraFollow.FrustrumPlanes, originalBounds)) {
					DoResetPlacement();
					break;
				}
			}
			
			yield return new WaitForSeconds(resetUpdateInterval);
		}
	}

	void DoResetPlacement () {
		transform.position = originalPosition;
		transform.rotation = originalRotation;
		if (rigidbodyComp != null) {
			rigidbodyComp.isKinematic = false;
			// Puts the body back into the same resting state that Awake sets.
			rigidbodyComp.useGravity = false;
			rigidbodyComp.Sleep();
		}
		
		// Clearing both flags lets a later collision start another reset and lets the object score
		// again.
		resetting = false;
		activated = false;
	}
}
