/*
 * Plays an impact sound when the player hits this object or anything hits it hard enough, at most
 * once every half second. With no clips assigned it asks GameRoot.Sound for a sound based on the
 * collider, otherwise it plays a random clip. TriggerSound plays a clip on demand and resets the
 * same cooldown.
 */
using System;
using UnityEngine;

public class CollisionSound : MonoBehaviour
{

    public AudioClip[] clips;

    /// <summary>
    /// Time of the last sound; shared by both entry points as the cooldown clock.
    /// </summary>
    private float lastTriggerTime;
    private Collider colliderRef;

    public CollisionSound() { }

    private void OnCollisionEnter(Collision collision) {
        // sqrMagnitude above 1 means a relative speed above 1 unit per second.
        if (collision.gameObject.CompareTag("Player") || collision.relativeVelocity.sqrMagnitude > 1f) {
            if (Time.time - lastTriggerTime > 0.5f) {
                if (clips.Length == 0) {
                    if (colliderRef == null) {
                        colliderRef = GetComponent<Collider>();
                    }
                    if (colliderRef != null) {
                        GameRoot.Sound.GenerateSoundForCollider(GetComponent<Collider>(), transform.position);
                    }
                    else {
                        GameRoot.Sound.GenerateSound(null, transform.position);
                    }
                }
                else {
                    // Random.Range with ints excludes the maximum, so any index from 0 to Length -
                    // 1 can be chosen.
                    GameRoot.Sound.GenerateSound(clips[UnityEngine.Random.Range(0, clips.Length)], transform.position);
                }
                lastTriggerTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Plays without checking the cooldown; needs at least one clip.
    /// </summary>
    public void TriggerSound(Vector3 point) {
        GameRoot.Sound.GenerateSound(clips[UnityEngine.Random.Range(0, clips.Length)], point);
        lastTriggerTime = Time.time;
    }

}
