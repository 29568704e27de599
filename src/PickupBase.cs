/*
 * Base for trigger pickups: on player contact it spawns an effect, plays a sound, raises onPickup
 * and deactivates. Subclasses override Initialize, shouldBeShown and Pickup.
 */
using UnityEngine;

public class PickupBase : MonoBehaviour {

    public delegate void PickupDelegate(PickupBase pickup);
    public event PickupDelegate onPickup;

    public GameObject pickupEffectPrefab;
    protected bool wasPickedUp;
    public AudioClip pickupSound;
    public Vector3 effectOffset = Vector3.zero;

    private void OnEnable() {
        // Setup and visibility only run once the game root is ready; earlier enables do nothing.
        if (GameRoot.isInitalized) {
            Initialize();
            if (!shouldBeShown) {
                gameObject.SetActive(false);
            }
        }
    }

    protected virtual void Initialize() {

    }

    /// <summary>
    /// Checked after Initialize on each enable; false makes the object deactivate itself at once.
    /// </summary>
    public virtual bool shouldBeShown { get { return !wasPickedUp; } }

    protected virtual void Pickup() {
        if (pickupEffectPrefab != null) {
            // Uses the prefab's own rotation, not this object's.
            Instantiate(pickupEffectPrefab, transform.position + effectOffset, pickupEffectPrefab.transform.rotation);
        }
        if (pickupSound != null) {
            AudioSource.PlayClipAtPoint(pickupSound, transform.position);
        }
        if (onPickup != null) {
            onPickup(this);
        }
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other) {
        if (!wasPickedUp && other.CompareTag("Player")) {
            // Set before Pickup so a second trigger contact in the same frame can't pick it up
            // twice.
            wasPickedUp = true;
            Pickup();
        }
    }

}
