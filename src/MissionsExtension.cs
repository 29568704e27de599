/*
 * Offers an optional side mission at the end of a game. A mission asks for a number of activations
 * of one object type. Gameplay's onActivateObject steps the active mission when the types match.
 * Prize and gift events move lastMissionTime, which EndGame checks before generating a new
 * mission. ClearMission drops the mission and restarts the wait.
 */
using UnityEngine;

public class MissionsExtension : GameplayExtension {

	public Mission activeMission {
		get; private set;
	}
	public bool isMissionAvailable {
		get {
			return activeMission != null;
		}
	}
	public bool isMissionComplete {
		get {
			return activeMission != null && activeMission.isComplete;
		}
	}

	public MissionData[] missions;
	public int missionGenerateTimeout = 1; // at least 1 sec?
	
	long lastMissionTime;
	
	TimeExtension time;
	GiftExtension giftExt;
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		time = GameRoot.Game.Time;
		lastMissionTime = time.playTime;
		
		giftExt = GameRoot.Game.GetExtension<GiftExtension>();
		
		GameRoot.Game.Gameplay.onPrizeGiven += HandleonPrizeGiven;
		giftExt.onGiftClaimed += HandleonGiftClaimed;

		GameRoot.Game.Gameplay.onActivateObject += HandleonActivateObject;

		activeMission = null;
	}

	void HandleonActivateObject (string objectType) {
		if (activeMission != null && activeMission.missionData.scoringObjectType == objectType) {
			activeMission.Step();
		}
	}

	void HandleonGiftClaimed (int giftAmount) {
		// We had mission in store, but then end game always triggers this handler, be sure to have different time now
		lastMissionTime = time.playTime - missionGenerateTimeout;
	}

	void HandleonPrizeGiven (PlayerData prize) {
		// any source, resets timeout
		lastMissionTime = time.playTime;
	}
	
	public override void EndGame (GameManager.EndGameType endType)
	{
		base.EndGame (endType);
		
		// Needs at least missionGenerateTimeout seconds of playTime since the last prize, gift or
		// cleared mission.
		if (time.playTime - lastMissionTime >= missionGenerateTimeout) {
			// if no mission and some time spent with game, generates new
			if (activeMission == null && missionGenerateTimeout < giftExt.giftTimeLeft) {
				activeMission = GenerateMission();
			}
		}
	}
	
	public void ClearMission () {
		lastMissionTime = time.playTime;
		activeMission = null;
	}
	
	Mission GenerateMission () {
		float generateChance = Random.Range(50f, 75f);
		
		if (generateChance < 0f) {
			return null;
		} else if (generateChance == 0f) {
			generateChance = 100f;
		}
		
		MissionData missionData = missions[Random.Range(0, missions.Length)];
		// The target is the base number divided by itemRate, rounded up; for example, 61.3 with
		// itemRate 2 gives 30.65, which becomes 31.
		float totalItem = generateChance / missionData.itemRate;
		return new Mission(missionData, Mathf.CeilToInt(totalItem));
	}
	
	
	
	[System.Serializable]
	public class MissionData {
		public string scoringObjectType;
		public float itemRate = 1;
		public string label;
	}
	public class Mission {
		public MissionData missionData {
			get; private set;
		}
		public int total {
			get; private set;
		}
		public int progress {
			get; private set;
		}
		public bool isComplete {
			get {
				return (progress >= total);
			}
		}
		
		public Mission (MissionData data, int total) {
			this.missionData = data;
			this.total = total;
			this.progress = 0;
		}
		
		public void Step () {
			// Progress never goes past total, so extra activations have no effect.
			progress = Mathf.Clamp(progress + 1, 0, total);
		}
	}
}
