/*
 * Adds a countdown to IngameMission. The mission fails when the time runs out, and a warning
 * countdown text is shown near the end. Before the start, missionStartTime follows the clock, so
 * missionTimer always shows the full limit.
 */
using UnityEngine;

public class ParkourMission : IngameMission {

	public float totalMissionTimer; // Manual, or calculated with: totalCheckpoints * timeoutBetweenCheckpoints
	public float timeoutBetweenCheckpoints = 20.0f;
	public float missionEndWarning = 60.0f;

	public override float missionTimer {
		get {
			return totalMissionTimer - (Time.time - missionStartTime);
		}
	}

	protected override void Init() {
		missionName = GameRoot.Local.GetString(missionName);

		if (totalMissionTimer == 0.0f) {
			// Derived when left at 0; for example, 5 checkpoints at 20 s each give 100 s.
			totalMissionTimer = totalCheckpoints * timeoutBetweenCheckpoints;
		}
	}

	public override void StartMission() {
		base.StartMission();
	}

	public override void ResetProgress() {
		base.ResetProgress();
	}

	public override bool TriggerMarker(IngameMissionMarker marker, GameObject source, bool isPlayer) {
		return base.TriggerMarker(marker, source, isPlayer);
	}

	public override void EndMission(bool success) {
		if (success) {
			// rewardText changes only on success, so after a failure it keeps whatever value it
			// had before.
			rewardText = GameRoot.Local.GetText("Menu.MissionComplete");
		}

		base.EndMission(success);
	}

	public string GetEndTimerText() {
		float timeLeft = missionTimer;

		// Only the last missionEndWarning seconds are shown; with the default of 60, a value of 75
		// s left gives an empty string.
		if (missionEndWarning > timeLeft) {
			return UIManager.FormatTime(timeLeft, UIManager.TimeFormat.Sec);
		}

		return string.Empty; // Nothing to show
	}

	void Update() {
		if (isStarted) {
			if (missionTimer <= 0.0f) {
				// EndMission sets currentMarkerIdx to -1, so this fires once per run.
				EndMission(false);
			}
		} else {
			missionStartTime = Time.time; // Always reset "start timer"
		}
	}
}
