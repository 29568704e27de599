using UnityEngine;

/// <summary>
/// Runs one IngameMission at a time and reports its end with the reward.
/// </summary>
public class MissionManager : MonoBehaviour
{
	public delegate void MissionCompleteDelegate(IngameMission mission, bool win, int reward);
	public event MissionCompleteDelegate onMissionComplete;

	public static MissionManager instance { get; private set; }

	public IngameMission activeMission { get; private set; }

	void OnEnable()
	{
		instance = this;
	}

	public void StartMission(IngameMission mission)
	{
		activeMission = mission;
		mission.StartMission();
	}

	/// <summary>
	/// Ends the active mission through its own EndMission, which reports back below.
	/// </summary>
	public void EndMission(bool success)
	{
		if(activeMission != null)
			activeMission.EndMission(success);
	}

	public void EndMission(IngameMission mission, bool success)
	{
		activeMission = null;

		if(onMissionComplete != null)
			onMissionComplete(mission, success, success ? mission.GetReward() : 0);
	}

	/// <summary>
	/// The HUD reads the progress from the mission itself.
	/// </summary>
	public void TriggerCheckpoint(IngameMission mission, int index, bool valid)
	{
	}

	public void CanStartMission(IngameMission mission, bool canStart)
	{
		if(canStart && mission.instantStart && activeMission == null)
			StartMission(mission);
	}
}
