/*
 * After timer seconds from each enable, returns the object to the default spawn pool if it was
 * spawned there, and otherwise destroys it.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class DespawnAfterTimeout : MonoBehaviour {
	public float timer = 1;

	void OnEnable(){
		StartCoroutine(DoDespawn());
	}

	IEnumerator DoDespawn(){
		yield return new WaitForSeconds(timer);
		if(GameRoot.isInitalized){
			var sPool = GameRoot.Game.defaultSpawnPool;
			if(sPool != null && sPool.IsSpawned(transform)){
				sPool.Despawn(transform);
			}else{
				Destroy(gameObject);
			}
		}else{
			Destroy(gameObject);
		}
	}
}
