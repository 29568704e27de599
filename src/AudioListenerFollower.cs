/*
 * Moves an object holding an AudioSource toward a target's position plus an offset, easing each
 * physics step, and plays 2D one-shot clips at the current sfx volume.
 */
using UnityEngine;

public class AudioListenerFollower : MonoBehaviour {

	public Transform target = null;
	public Vector3 offset = Vector3.zero;
	public float followSpeed = 2;
	AudioSource cachedAudio = null;
	AudioSource audioComp{ get{ if(cachedAudio==null){ cachedAudio = GetComponent<AudioSource>(); } return cachedAudio; } }

	public void SetTarget(Transform targetTransform, Vector3 targetOffset){
		SetTarget(targetTransform, targetOffset, followSpeed);
	}
	
	public void SetTarget(Transform targetTransform, Vector3 targetOffset, float targetFollowSpeed){
		target = targetTransform;
		offset = targetOffset;
		followSpeed = targetFollowSpeed;
	}
	
	void FixedUpdate () {
		Vector3 targetPos = Vector3.zero;
		if(target != null){
			targetPos = target.position;
		}
		
		// A followSpeed of 0 snaps straight to the goal. Otherwise the object eases toward it:
		// with smoothDeltaTime 0.02 and speed 2, it moves 4% of the gap per step. With no target,
		// it follows the offset from the world origin.
		transform.position = Vector3.Lerp(transform.position, targetPos + offset, followSpeed == 0 ? 1 : Time.smoothDeltaTime * followSpeed);
	}
	
	public void Play2DSound(AudioClip clip){
		audioComp.volume = GameRoot.Sound.sfxVolume;
		audioComp.PlayOneShot(clip);
	}
}
