/*
 * Fires once on the first Update after each enable. It pushes every non-kinematic rigidbody inside
 * the radius on the masked layers, damages damage listeners with falloff, and shakes the main
 * camera's parent.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	bool activated;
	public float radius = 3;
	public float force = 1000;
	public Vector3 torqueForce = Vector3.left;
	public float randomizePoint = 1;
	public float damage = 0;
	public LayerMask effectMask = ~0;
	public ForceMode forceMode = ForceMode.Impulse;
	
	void OnEnable(){
		activated = false;
	}

	void Update () {
		if(!activated){
			Collider[] cols = Physics.OverlapSphere(transform.position, radius);
			// The force origin is offset at random in the horizontal plane by up to
			// randomizePoint.
			Vector2 rndPoint = Random.insideUnitCircle * randomizePoint;
			Vector3 eventPoint = transform.position + new Vector3(rndPoint.x, 0, rndPoint.y);
			var pushedBodies = new System.Collections.Generic.HashSet<Rigidbody>();
			
			foreach(var c in cols){
				// Colliders on layers outside effectMask are skipped.
				if(((1 << c.gameObject.layer) & effectMask.value) == 0){ continue; }
				
				DamageListener dmgListener = c.GetComponent<DamageListener>();
				Rigidbody cBody = c.GetComponentInParent<Rigidbody>();
				if(cBody == null && dmgListener != null){
					cBody = dmgListener.destroyable.rigidbodyRef;
				}
				
				// The HashSet ensures a body with several colliders is pushed only once.
				if(cBody != null && !cBody.isKinematic && pushedBodies.Add(cBody)){
					cBody.WakeUp();
					cBody.AddExplosionForce(force, eventPoint, radius, 1, forceMode);
					cBody.AddRelativeTorque(torqueForce, forceMode);
				}
				
				if(dmgListener != null && damage != 0){
					// Damage falls off with squared distance. At half the radius the ratio is
					// 0.25, so 75% of the damage applies; Lerp clamps anything beyond the radius
					// to 0.
					dmgListener.ApplyDamage(Mathf.Lerp(damage, 0, (c.transform.position - transform.position).sqrMagnitude / (radius * radius)), gameObject, DestroyableObject.DamageType.Explosion);
				}
			}
			activated = true;
			// This needs a main camera that has a parent transform.
			iTween.ShakePosition(Camera.main.transform.parent.gameObject, UnityEngine.Random.insideUnitSphere, 1);
		}
	}
	
	void OnDrawGizmos(){
		Gizmos.color = new Color(1, 0, 0, 0.5F);
		Gizmos.DrawSphere (transform.position, radius);
	}
}
