/*
 * Acts as one checkpoint trigger of an IngameMission. Reset assigns the owning mission and the
 * index and hides the marker. The player entering it sets triggered, so repeat contacts are
 * ignored, and reports the hit to the mission. AI contacts are passed on with isPlayer false.
 */
using UnityEngine;

public class IngameMissionMarker : MonoBehaviour {

	[HideInInspector]public IngameMission mission;
	public bool allowReset = true;
	public Vector3 resetOffset = Vector3.up;

	public int index {
		get; private set;
	}
	public bool triggered {
		get; private set;
	}

	public void Reset(IngameMission ownerMission, int markerIdx) {
		mission = ownerMission;
		index = markerIdx;
		triggered = false;

		Deactivate();
	}

	/// <summary>
	/// Reset behaviour is in Reset() function
	/// </summary>
	public void Activate() {
		gameObject.SetActive(true);
		triggered = false;
	}

	public void Deactivate() {
		gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider collider) {
		if (triggered) {
			return;
		}

		if (collider.CompareTag("Player")) {
			triggered = true;
			// mission is null until Reset runs, which IngameMission.Start does for every marker.
			mission.TriggerMarker(this, collider.gameObject, true);
		} else if (collider.CompareTag("AI")) {
			// triggered is left unset here, so AI contacts never block a later player hit.
			mission.TriggerMarker(this, collider.gameObject, false);
		}
	}
}
