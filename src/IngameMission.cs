/*
 * Runs a checkpoint mission: an ordered array of markers that the player drives through. Start
 * resets every marker and loads the saved record. The player entering this object's trigger while
 * no mission is running reports to MissionManager that the mission can start. StartMission shows
 * the first markers. Each marker hit goes through TriggerMarker, which moves currentMarkerIdx
 * forward and ends the mission at the last marker. EndMission restores the start marker and saves
 * completion and best time through MissionData.
 */
using UnityEngine;
using System.Collections;

public class IngameMission : MonoBehaviour {

	public IngameMissionMarker[] markers;
	public GameObject additionalObjectGroup;

	public string missionName = "Mission";
	public int showExtraMarkers = 2;
	public bool consecutiveMarkerTrigger;

	public Sprite minimapIcon;

	public MissionData data;

	protected float missionStartTime;
	protected string rewardText;

	private string checkpointText = string.Empty;

	/// <summary>
	/// -1 means not running; otherwise this is the index of the marker the player must reach next.
	/// </summary>
	private int currentMarkerIdx = -1;
	/// <summary>
	/// Index of the checkpoint to respawn after, or -1 to respawn at the mission start.
	/// </summary>
	private int resetMarkerIdx = -1;

	public bool resetCarOnStart = true;

	public IngameMission() {
		instantStart = true;
	}

	public bool isNew {
		get {
			return !data.complete;
		}
	}
	public bool instantStart {
		get; protected set;
	}
	public int totalCheckpoints {
		get {
			return markers.Length;
		}
	}
	public int currentCheckpoint {
		get {
			return currentMarkerIdx;
		}
	}
	public Transform hintCheckpoint {
		get {
			// Valid only while the mission is running; at -1 the array index is out of range.
			return markers[currentMarkerIdx].transform;
		}
	}

	public bool isStarted {
		get {
			return currentMarkerIdx > -1;
		}
	}
	public virtual float missionTimer {
		get {
			return 0.0f;
		}
	}
	void Start() {
		// Without a game root the markers are never reset and the data is never loaded.
		if (GameRoot.instance == null) {
			return;
		}

		// Initializing all markers
		for (int i = 0, l = markers.Length; i < l; i++) {
			markers[i].Reset(this, i);
		}

		if (additionalObjectGroup != null) {
			additionalObjectGroup.SetActive(false);
		}

		checkpointText = GameRoot.Local.GetText("Menu.Checkpoint");

		data.Load();
		Init();
	}

	protected virtual void Init() {
	}

	private void ActivateStartMarker(bool activate = true) {
		// Activate starting collider & mesh renderer
		GetComponent<Collider>().enabled = activate;
		GetComponent<MeshRenderer>().enabled = activate;
	}

	public virtual void StartMission() {
		ResetAllMarkers();
		ActivateMarker(0); // First marker

		currentMarkerIdx = 0;
		resetMarkerIdx = -1;

		ActivateStartMarker(false);
		missionStartTime = Time.time;


		if (additionalObjectGroup != null) {
			additionalObjectGroup.SetActive(true);
		}
	}

	public virtual void DelayedStart() {
		// Mostly for timeout when UI pans to a different panel. Empty by default.
	}

	public virtual void EndMission(bool success = true) {
		ResetAllMarkers();
		ActivateStartMarker(true);

		currentMarkerIdx = -1;
		resetMarkerIdx = -1;

		StartCoroutine(HideAdditionalLater());

		// data.complete is set only after this call, so anything MissionManager reads during it
		// still sees the state from before this run.
		MissionManager.instance.EndMission(this, success);

		if (success) {
			data.complete = true;
			// A stored bestTime of 0 means no record yet. For example, a first run of 42.5 s gives
			// Min(42.5, MaxValue) = 42.5.
			data.bestTime = Mathf.Min(Time.time - missionStartTime,
					data.bestTime == 0.0f ? float.MaxValue : data.bestTime);
			data.Save();
		}
	}

	IEnumerator HideAdditionalLater() {
		yield return new WaitForSeconds(3.0f); // a bit delay so that early finish can still be seen

		if (additionalObjectGroup != null) {
			additionalObjectGroup.SetActive(false);
		}
	}

	public virtual void GetResetPointAndRotation(ref Vector3 position, ref Quaternion rotation) {
		if (resetMarkerIdx == -1) {
			position = transform.position;
			rotation = transform.rotation;
		} else {
			// reset position and rotation is always a checkpoint
			IngameMissionMarker m = markers[resetMarkerIdx];
			// Marker-based respawns use resetOffset, by default one unit up.
			position = m.transform.position + m.resetOffset;
			rotation = m.transform.rotation;
		}
	}

	public virtual void ResetProgress() {
		// Deactivate current one
		DeactivateMarker(currentMarkerIdx);

		// Activate next one
		currentMarkerIdx = resetMarkerIdx + 1;
		ActivateMarker(currentMarkerIdx);
	}

	/// <summary>
	/// Activates a marker and the extra ones
	/// </summary>
	/// <param name="markerIdx">Index.</param>
	protected virtual void ActivateMarker(int markerIdx) {
		int last = markers.Length - 1;

		// Indices are clamped to the array. With 5 markers and showExtraMarkers 2, markerIdx 4
		// touches 4 and 5, and both resolve to marker 4.
		for (int i = markerIdx; i < markerIdx + showExtraMarkers; i++) {
			markers[i < 0 ? 0 : i > last ? last : i].Activate();
		}
	}

	/// <summary>
	/// Deactivates a marker and the extra ones
	/// </summary>
	/// <param name="markerIdx">Index.</param>
	protected virtual void DeactivateMarker(int markerIdx) {
		int last = markers.Length - 1;

		for (int i = markerIdx; i < markerIdx + showExtraMarkers; i++) {
			markers[i < 0 ? 0 : i > last ? last : i].Deactivate();
		}
	}

	void ResetAllMarkers() {
		for (int i = 0; i < markers.Length; i++) {
			markers[i].Reset(this, i);
		}
	}

	public virtual bool TriggerMarker(IngameMissionMarker marker, GameObject source, bool isPlayer) {
		if (isPlayer) {
			// The marker already set its own triggered flag, so Activate clears it to let the
			// player hit it again later.
			if (consecutiveMarkerTrigger && marker.index != currentMarkerIdx) {
				marker.Activate();
				GameRoot.UI.ShowMessageLimited(GameRoot.Local.GetText("Menu.InvalidCheckpoint"), 1.0f);
				MissionManager.instance.TriggerCheckpoint(this, marker.index, false);
				return false;
			} else {
				DeactivateMarker(currentMarkerIdx);

				if (marker.allowReset) {
					// Stores the marker that was current, which can differ from the one hit when
					// markers need not be taken in order.
					resetMarkerIdx = currentMarkerIdx;
				}

				if (marker.index == totalCheckpoints - 1) {
					// End of game
					EndMission();
				} else {
					currentMarkerIdx = marker.index + 1;
					ActivateMarker(currentMarkerIdx);
					// currentMarkerIdx - 1 equals marker.index, the checkpoint just passed.
					MissionManager.instance.TriggerCheckpoint(this, currentMarkerIdx - 1, true);
				}
				return true;
			}
		}
		return false;
	}

	public virtual string GetProgressText() {
		// currentCheckpoint is the next marker's index, which equals the number passed; after one
		// of five markers this reads "1/5".
		return checkpointText + " " + currentCheckpoint + "/" + totalCheckpoints;
	}

	public virtual string GetTimerText() {
		return UIManager.FormatTime(Time.time - missionStartTime, UIManager.TimeFormat.SecMs);
	}

	void OnTriggerEnter(Collider collider) {
		if (currentMarkerIdx > -1) {
			return;
		}

		if (collider.CompareTag("Player")) {
			MissionManager.instance.CanStartMission(this, true);
		}
	}

	void OnTriggerExit(Collider collider) {
		if (currentMarkerIdx > -1) {
			return;
		}

		if (collider.CompareTag("Player")) {
			MissionManager.instance.CanStartMission(this, false);
		}
	}

	public virtual int GetReward() {
		return data.complete ? data.secondaryReward : data.primaryReward;
	}

	public virtual string GetRewardText() {
		return rewardText;
	}

	public void AdjustCheckpointLength(int newLength) {
		// newLength is the index of the new final marker, so it must lie between 1 and
		// markers.Length - 2. Moved markers keep their old index until the next ResetAllMarkers.
		if (newLength == (markers.Length - 1)) {
			return;
		} else if (newLength > markers.Length - 1 || newLength < 1) {
			return;
		} else {
			IngameMissionMarker[] newMarkers = new IngameMissionMarker[newLength + 1];
			int last = markers.Length;

			// Swap last with new length, and delete newly swapped position because it is the "stop" variant of the last one
			IngameMissionMarker lastMarker = markers[last - 1];
			IngameMissionMarker newLastMarker = markers[newLength];
			lastMarker.transform.position = newLastMarker.transform.position;
			lastMarker.transform.rotation = newLastMarker.transform.rotation;
			Destroy(newLastMarker.gameObject);
			// Example with 6 markers and newLength 3: marker 5 takes marker 3's pose and slot,
			// marker 3 is destroyed, and the loop keeps slots 0 to 3 and destroys marker 4.
			markers[newLength] = lastMarker;
			markers[last - 1] = null; // Add a null here for checking later

			for (int i = 0; i < last; i++) {
				IngameMissionMarker marker = markers[i];

				if (i <= newLength) {
					newMarkers[i] = marker;
				} else if (marker != null) {
					Destroy(marker.gameObject);
				}
			}

			markers = newMarkers;
		}
	}

	[System.Serializable]
	public class MissionData {
		public float bestTime;
		public bool complete;
		public string uniqueId = string.Empty;

		public int primaryReward = 500;
		public int secondaryReward = 250;

		public void Load() {
			// Records are stored under keys built from uniqueId, so missions that share a uniqueId
			// share their records.
			bestTime = PlayerPrefsExt.Get<float>("M_" + uniqueId + "_bestTime", 0.0f);
			complete = PlayerPrefsExt.Get<bool>("M_" + uniqueId + "_complete", false);
		}

		public void Save() {
			PlayerPrefsExt.Set("M_" + uniqueId + "_bestTime", bestTime);
			PlayerPrefsExt.Set("M_" + uniqueId + "_complete", complete);
		}

		public static bool IsComplete(string uniqueId) {
			return PlayerPrefsExt.Get<bool>("M_" + uniqueId + "_complete", false);
		}

		public static float GetBestTime(string uniqueId) {
			return PlayerPrefsExt.Get<float>("M_" + uniqueId + "_bestTime", 0.0f);
		}
	}
}
