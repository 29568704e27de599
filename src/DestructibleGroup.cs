/*
 * Groups the DestructiblePart children under one trigger. The first activation releases every part
 * once and plays an optional collision sound. Each enable collects the parts again, links them
 * back and re-arms the group.
 */
using UnityEngine;

public class DestructibleGroup : MonoBehaviour {
	public float minForceForDestruct = 5;
	public float playerPushPower = 10;
	public float playerTorquePower = 10;
	bool activated = false;
	DestructiblePart[] parts;

	public void ActivateParent(GameObject source){
		if(activated) return;
		activated = true;
		
		foreach(var p in parts){
			p.Activate(source);
		}
		
		var colSound = GetComponent<CollisionSound>();
		if(colSound != null){
			colSound.TriggerSound(transform.position);
		}
	}
	
	void OnEnable(){
		activated = false;
		parts = GetComponentsInChildren<DestructiblePart>();
		foreach(var p in parts){
			p.parent = this;
		}
	}
}
