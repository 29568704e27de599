/*
 * Keeps a child piece frozen and kinematic until its group activates it. Then it gets gravity,
 * plus a push and spin when a player caused the activation. Any player contact, or an impact
 * faster than the group's threshold, activates the whole group.
 */
using UnityEngine;

public class DestructiblePart : MonoBehaviour {
	[HideInInspector]
	public DestructibleGroup parent;
	bool activated = false;

	void OnEnable(){
		activated = false;
		Rigidbody myBody = GetComponent<Rigidbody>();
		myBody.isKinematic = true;
		myBody.useGravity = false;
		myBody.Sleep();
	}
	
	public void Activate(GameObject source){
		if(activated) return;
		activated = true;
		
		Rigidbody myBody = GetComponent<Rigidbody>();
		if(myBody != null){
			myBody.isKinematic = false;
			myBody.useGravity = true;
			
			if(source.tag == "Player"){
				// The push points away from the player and is tilted upward, then normalized so
				// only playerPushPower sets its strength.
				myBody.AddForce((transform.position - source.transform.position + Vector3.up).normalized * parent.playerPushPower, ForceMode.VelocityChange);
				myBody.AddTorque(Vector3.left * parent.playerTorquePower);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision){
		if(!enabled || activated || parent == null) return;
		
		if(collision.gameObject.tag == "Player" || collision.relativeVelocity.magnitude > parent.minForceForDestruct){
			parent.ActivateParent(collision.gameObject);
		}
	}
	
}
