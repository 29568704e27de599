/*
 * Counts an achievement's progress in steps up to totalSteps and stores it under a key made from
 * uniqueId. Subclasses set up in Init and may poll in UpdateRoutine. The distance variant reads
 * shared gameplay stats and reports each extra 1000 units of distance as steps.
 */
using UnityEngine;

public abstract class AchievementBase : MonoBehaviour {
	public string uniqueId;
	public string displayName;
	public int totalSteps;
	public string iOSID = string.Empty;
	public string androidID = string.Empty;
	
	public string achievementId{ get{ return androidID; } }
	
	public int progress{ get; private set; }

	public void Step(){
		// This only runs while progress is below totalSteps, so one increment can reach totalSteps
		// but never pass it.
		if(!complete){ progress++; Save(); }
	}
	
	public void Step(int steps){
		// Excess is clamped. For example, progress 8, totalSteps 10 and steps 5 gives 13, which is
		// stored as 10.
		if(!complete){ progress += steps; progress = progress > totalSteps ? totalSteps : progress; Save(); }
	}
	
	public void Reset(){
		progress = 0; Save();
	}
	
	public void DoComplete(){
		progress = totalSteps; Save();
	}
	
	public bool complete{ get{ return progress >= totalSteps; } }
	
	string prefKey{ get{ return "Achievement." + uniqueId; } }
	
	public void Load(){
		progress = PlayerPrefsExt.Get<int>(prefKey, 0);
	}
	
	public void Save(){
		PlayerPrefsExt.Set<int>(prefKey, progress);
	}

	public abstract void Init();
	
	public virtual void UpdateRoutine(){}
}

public class DistanceAchievement : AchievementBase {
	
	PlayerData.Stats globalStats;
	
	public override void Init(){
		if(GameRoot.isInitalized && !complete){
			globalStats = GameRoot.Game.Gameplay.globalStats;
		}
	}
	
	public override void UpdateRoutine(){
		if(!complete && GameRoot.Game.gameState == GameManager.GameplayStates.Started){
			// Each step stands for 1000 units already counted. For example, progress 2 with
			// distanceTravelled 3500 gives (3500 - 2000) / 1000 = 1.5, floored to 1 new step.
			int dp = Mathf.FloorToInt((globalStats.distanceTravelled - (progress * 1000)) / 1000f);
			
			if(dp > 0){
				GameRoot.Game.Gameplay.ProcessAchievement(this, dp);
			}
		}
	}
}
