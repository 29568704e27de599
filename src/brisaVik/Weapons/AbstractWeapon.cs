/*
 * Base weapon with a timed state machine. Attack starts a warm-up, Update fires after delayTime,
 * Firing lasts repeatTime, and Cooldown returns to Idle after cooldownTime, calling End. With
 * repeatTime above 0, an Attack during Cooldown fires again at once. Subclasses override Fire, End
 * and DoUpdate, and range checks use the target's damage listeners.
 */
using System;
using UnityEngine;

namespace brisaVik.Weapons{
	public class AbstractWeapon : MonoBehaviour {
		protected enum WeaponState{
			Idle,
			WarmingUp,
			Firing,
			Cooldown,
		}

		public float range = 100;
		public float delayTime = 0.1f;
		public AudioClip[] fireSounds;
		public AudioClip emptyClipSound;
		public float cooldownTime = 0.1f;
		public float repeatTime = 0;
		public float powerScale = 1;
		
		/// <summary>
		/// A maxAmmo of 0 turns off the empty check in Attack.
		/// </summary>
		public int maxAmmo = 0;
		public int ammo = 0;
		
		public GameObject weaponOwner = null;
		
		/// <summary>
		/// Starting at MinValue lets the first empty click play at once.
		/// </summary>
		protected float lastUseTime = float.MinValue;
		
		protected WeaponState weaponState = WeaponState.Idle;
		
		public enum RangeCheckTransform{
			Self,
			Owner
		}
		
		public RangeCheckTransform rangeCheck = RangeCheckTransform.Self;

		AudioSource cachedAudio = null;
		
		AudioSource audioComp{ get{ if(cachedAudio==null){ cachedAudio = GetComponent<AudioSource>(); } return cachedAudio; } }

		public virtual bool Attack(){
			if(maxAmmo > 0 && ammo == 0){
				// Empty clicks are throttled. For example, delay 0.1 and repeat 0.5 allow one
				// click every 0.6 seconds.
				if(Time.time - lastUseTime >= delayTime + repeatTime && emptyClipSound != null){
					if(audioComp != null){
						audioComp.PlayOneShot(emptyClipSound);
					}else{
						AudioSource.PlayClipAtPoint(emptyClipSound, transform.position);
					}
					lastUseTime = Time.time;
				}
				return false;
			}
			else if(weaponState == WeaponState.Idle){
				lastUseTime = Time.time;
				weaponState = WeaponState.WarmingUp;
				return true;
			}
			// Refiring from Cooldown skips the warm-up.
			if(repeatTime > 0){
				if(weaponState == WeaponState.Cooldown){
					lastUseTime = Time.time;
					weaponState = WeaponState.Firing;
					Fire();
					return true;
				}
			}
			return false;
		}
		
		void Update () {
			switch(weaponState){
			case WeaponState.WarmingUp:
				if(Time.time - lastUseTime >= delayTime){
					weaponState = WeaponState.Firing;
					lastUseTime = Time.time;
					Fire();
				}
				break;
				
			case WeaponState.Firing:
				// With repeatTime 0, Firing moves to Cooldown on the next frame.
				if(Time.time - lastUseTime >= repeatTime){
					lastUseTime = Time.time;
					weaponState = WeaponState.Cooldown;
				}
				break;
				
			case WeaponState.Cooldown:
				if(Time.time - lastUseTime >= cooldownTime){
					weaponState = WeaponState.Idle;
					End();
				}
				break;
			}
			DoUpdate();
		}
		
		protected virtual void DoUpdate(){
			
		}
		
		protected virtual void Fire(){
			ammo--;
			
			if(fireSounds.Length > 0){
				if(audioComp != null){
					audioComp.PlayOneShot(fireSounds[UnityEngine.Random.Range(0, fireSounds.Length)]);
				}else{
					AudioSource.PlayClipAtPoint(fireSounds[UnityEngine.Random.Range(0, fireSounds.Length)], transform.position);
				}
			}
		}
		
		protected virtual void End(){
			
		}
		
		public virtual bool isReady{
			// This is true exactly when Attack would start or refire.
			get{ return weaponState == WeaponState.Idle || (repeatTime > 0 && weaponState == WeaponState.Cooldown); }
		}
		
		public virtual bool isAttacking{
			get{ return weaponState == WeaponState.Firing || weaponState == WeaponState.WarmingUp; }
		}

		public virtual bool continueAttack{
			get{ return weaponState != WeaponState.Idle; }
		}

		public virtual void Stop(){
			// Restarting the timer gives Stop a full cooldownTime before Idle.
			lastUseTime = Time.time;
			weaponState = WeaponState.Cooldown;
		}
		
		public virtual bool ValidateTarget(DestroyableObject destroyable){
			return Array.Exists<DamageListener>(destroyable.listeners, ValidateTargetListener);
		}
		
		public virtual bool ValidateTargetListener(DamageListener listener){
			// Owner mode needs weaponOwner to be set.
			Transform sourceObj = (rangeCheck == RangeCheckTransform.Self ? transform : weaponOwner.transform);
			// Comparing squared lengths avoids a square root: range 100 compares against 10000.
			return (listener.GetBestHitPointFor(sourceObj.position, float.MaxValue) - sourceObj.position).sqrMagnitude <= (range * range);
		}
		
		public void Reload(){
			ammo = maxAmmo;
		}
	}
}
