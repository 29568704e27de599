/*
 * Runs the race game's lifecycle on top of GameplayExtension. Initialize sets up the coin balance,
 * stats, level unlocks and last player. StartGame loads a level scene whose chunk-loaded callback
 * spawns the player and calls StartGameplay, which starts a countdown and then the polling
 * GameplayRoutine. That routine, the kill handler and mission completion end the race through
 * GameRoot.Game.EndGame, while the EndGame override stops the coroutines, pays the time bonus,
 * unlocks the next level and changes state. Shared fields such as vehicle, playerTransform,
 * activeChunk, gameStartTime and stoppedTime link these steps, and the UI entry points do their
 * work only after the loader overlay has finished showing.
 */
using System;
using System.Collections;
using UnityEngine;

using Soomla.Store;
using SmartLocalization;

public class RaceyTrackExtension : GameplayExtension
{
	const string GlobalStatsPrefix = "global";

	/// <summary>
	/// Position at the last counted distance sample; it moves only when a sample counts, so several
	/// small drifts add up until together they pass the threshold in UpdateStats.
	/// </summary>
	Vector3 lastPlayerPosition = new Vector3();
	VehicleParent vehicle;
	DestroyableObject playerDestroyable;
	PlayerData playerData;
	Transform playerTransform;

	public int coinPickupAmount = 1;

	PlayerData.Stats carStats;

	public PickupGroup[] pickups;
	public AchievementBase[] achievements;

	public float bustedTimeout = 1f;
	/// <summary>
	/// Compared with a squared speed and a squared distance, so 100 means a speed of 10 and 9 means
	/// a distance of 3.
	/// </summary>
	public float bustedVelocityThresholdSq = 100f;
	public float bustedDistanceSq = 9f;

	public LevelData[] levels;

	public int levelChangeFrequency = 3;

	public CameraEffectBase endGameEffectPrefab;
	CameraEffectBase endGameEffect;

	Transform[] spawnPoints;

	LoaderChunk activeChunk;

	/// <summary>
	/// Time.time when the busted countdown started, or 0 when no countdown is running.
	/// </summary>
	float stoppedTime = 0;

	int levelAttempts = 0;

	/// <summary>
	/// Set when the countdown ends; gameplayTime, bustedProgress and timeBonus all measure from it.
	/// </summary>
	float gameStartTime;
	float updateTime;

	MobSpawner copSpawnerRef;

	float lastTimeBonus;


	#region MENU
	public PlayerData.Stats globalStats {get;private set;}

	public event MoneyChangedDelegate onMoneyChanged;
	public event MoneyChangedDelegate onAddedTimeBonus;


	public int money {get;private set;}
	public LevelData selectedLevel {get;private set;}
	public int threatLevel{get;private set;}

	#endregion


	public GameplayBonuses gameplayBonuses;
	/// <summary>
	/// Per-race hit counters that reuse the GameplayBonuses shape; ActivateObject compares them
	/// against the configured periods in gameplayBonuses.
	/// </summary>
	GameplayBonuses gameSessionCounters;

	public delegate void MoneyChangedDelegate(int change, int total);
	public delegate void SimpleEventDelegate();

	public delegate void PrizeDelegate(PlayerData prize);

	public delegate void ScoringObjectDelegate(string objectType);

	public event SimpleEventDelegate onRespawnPlayer;
	public event SimpleEventDelegate onBonusCoinAdded;
	public event PrizeDelegate onPrizeGiven;
	public event ScoringObjectDelegate onActivateObject;

	IEnumerator countdownRoutine;
	/// <summary>
	/// Non-null only while a race is running after the countdown; gameplayTime, canSpawnMobs and
	/// RespawnPlayer use it as that flag, and EndGame stops and clears it.
	/// </summary>
	IEnumerator gameplayRoutineRef;

	public override void Initialize ()
	{
		base.Initialize ();

		money = SoomlaAssets.COINS.GetBalance ();
		bool playerInitialized = PlayerPrefsExt.Get<bool>(PlayerPrefsExt.PrefKeys.PlayerInitialized, false);
		// On first run the store balance is set to 0 and one car item is given and equipped, and
		// the flag is saved so this branch runs once.
		if (!playerInitialized) {
			SoomlaAssets.COINS.ResetBalance(0);
			SoomlaAssets.COINS.Save(true);
			money = 0;
			StoreInventory.GiveItem("raceytrack.cars.car101",1);
			StoreInventory.EquipVirtualGood("raceytrack.cars.car101");

			StoreInfo.Save();
			PlayerPrefsExt.Set<bool>(PlayerPrefsExt.PrefKeys.PlayerInitialized, true);
		}
		globalStats = new PlayerData.Stats ();
		globalStats.Load (GlobalStatsPrefix);

		LoadLanguageData ();
		GameRoot.Local.onLanguageChanged += delegate(string languageCode) {			
			LoadLanguageData();
		};

		UpdateLevels ();

		// Read again so money matches the store balance after the first-run reset above.
		money = SoomlaAssets.COINS.GetBalance ();
		
		GameRoot.Players.LoadLastPlayer ();

	}
	

	public override void PostInitialize ()
	{
		base.PostInitialize ();
		LoadAchievements ();
		StartCoroutine (UpdateStats ());
		StartCoroutine (UpdateLeaderboards ());
		GameRoot.Quality.onQualityAdjusted += HandleonQualityAdjusted;
		MissionManager.instance.onMissionComplete += HandleonMissionComplete;
	}
	void HandleonQualityAdjusted (QualityManager.QualitySetting settings)
	{
		ProcessQuality (settings);
	}
	/// <summary>
	/// lastTime is taken before EndGame because gameplayTime falls to 0 once EndGame clears
	/// gameplayRoutineRef; a lost mission does nothing here.
	/// </summary>
	void HandleonMissionComplete (IngameMission mission, bool win, int reward)
	{
		if (win) {
			selectedLevel.lastTime = gameplayTime;
			GameRoot.Game.EndGame(GameManager.EndGameType.Win);
		} else 
		{
			//level failed
		}
	}
	public override void StartMenu ()
	{
		base.StartMenu ();
		SelectBestLevel ();

		// Restores each group's progress from the "<group name>_progress" key that SaveAll and
		// Pickup write.
		Array.ForEach (pickups, delegate(PickupGroup pickup) {
			pickup.progress = PlayerPrefsExt.Get<int>(Enum.GetName(typeof(PickupGroupType), pickup.pickupGroup)+"_progress",0);
		});
	}

	public override void StartGame ()
	{
		base.StartGame ();
		LoadGameplayLevel ();
	}

	void StartGameplay()
	{
		threatLevel = selectedLevel.threatLevel;

		// threatLevel is 1-based: level 2 enables the spawners of threatSetup[1] and points them
		// at the player's transform.
		if (threatLevel<=activeChunk.threatSetup.Length && activeChunk.threatSetup [threatLevel-1] != null) {
			LoaderChunk.ThreatSetup threatSetup = activeChunk.threatSetup [threatLevel-1];
			Array.ForEach(threatSetup.spawners, delegate(MobSpawner spawner) {
				spawner.enabled = true;			
				spawner.activatorTransform = playerTransform;
			});
		}
		// Only the first mission is set up, and the same missions[0] is started when the countdown
		// ends.
		if (activeChunk.missions.Length > 0 && activeChunk.missions[0]!=null) {
			IngameMission mission = activeChunk.missions[0];
			mission.AdjustCheckpointLength(selectedLevel.checkpointCount);
			mission.resetCarOnStart = false;
		}
		lastPlayerPosition = playerTransform.position;

		playerDestroyable.onObjectDestroyed += HandlePlayerKilled;
		// A fresh object's fields are zeroed because the GameplayBonuses defaults are nonzero (3
		// for traffic, for example), and leftover counts would shift when bonus coins fall.
		gameSessionCounters = new GameplayBonuses ();
		gameSessionCounters.copCarsPeriod = 0;
		gameSessionCounters.pedestriansPeriod = 0;
		gameSessionCounters.propsHitPeriod = 0;
		gameSessionCounters.timePeriod = 0;
		gameSessionCounters.trafficCarsPeriod = 0;

		countdownRoutine = CountdownRoutine ();
		StartCoroutine (countdownRoutine);
	}

	public override void EndGame (GameManager.EndGameType endType)
	{
		// Read before the coroutine is stopped: once gameplayRoutineRef is null, gameplayTime
		// returns 0 and any race would pass the time-bonus check.
		float raceTime = gameplayTime;
		base.EndGame (endType);
		if (gameplayRoutineRef != null) {
			StopCoroutine(gameplayRoutineRef);
			gameplayRoutineRef = null;
		}
		if (countdownRoutine != null) {
			StopCoroutine(countdownRoutine);
			countdownRoutine = null;
		}
		vehicle.Lock (true);
		GameRoot.Game.LockControls (true);

		playerDestroyable.onObjectDestroyed -= HandlePlayerKilled;
		// With vehicle null, UpdateStats stops sampling distance until the next spawn.
		vehicle = null;
		if (endType != GameManager.EndGameType.Reset) {
			if (endGameEffectPrefab != null) {
				endGameEffect = Instantiate(endGameEffectPrefab);
				endGameEffect.Activate();
			}

			if (endType == GameManager.EndGameType.Win) {
				if(raceTime < Config.MaxTimeForBonus){
					AddMoney(Config.TimeBonus, false, false);
					if(onAddedTimeBonus!=null) onAddedTimeBonus.Invoke(Config.TimeBonus, money);
				}
				GameRoot.States.ChangeState(GameRoot.States.End);

				int idx = GetLevelIndex(selectedLevel.uid);

				// Unlocks the next level only in memory; after a restart, UpdateLevels unlocks it
				// from this level's saved bestTime.
				if(idx<levels.Length-1){
					levels[idx+1].isLocked = false;
				}

				// A bestTime of 0 means never finished and counts as Config.MaxGameplayTime, so
				// bestTime 0 and lastTime 42 give 42, while bestTime 40 and lastTime 42 keep 40.
				selectedLevel.bestTime = Mathf.Min(selectedLevel.lastTime, (selectedLevel.bestTime==0?Config.MaxGameplayTime:selectedLevel.bestTime));

				selectedLevel.Save();
			} else {
				GameRoot.States.ChangeState(GameRoot.States.End);
			}
		} else {
			// A Reset goes straight to the menu, with no end effect, bonus or level update.
			GameRoot.States.ChangeState(GameRoot.States.Menu);
		}
	}

	public override void SaveAll ()
	{
		base.SaveAll ();
		if (GameRoot.Players.selectedPlayer != null)
			GameRoot.Players.selectedPlayer.SaveData ();
		globalStats.Save (GlobalStatsPrefix);

		Array.ForEach (pickups, delegate(PickupGroup pickup) {
			PlayerPrefsExt.Set<int>(Enum.GetName(typeof(PickupGroupType), pickup.pickupGroup)+"_progress",pickup.progress);
		});
	}

	#region Level handling

	void LoadLanguageData(){
	}

	/// <summary>
	/// Selecting the current level again does nothing, and an unknown id keeps the current
	/// selection.
	/// </summary>
	public void SelectLevel(string levelId){
		if (selectedLevel != null && selectedLevel.uid == levelId) {
			return;
		}
		LevelData data = GetLevelById (levelId);
		if (data == null) {
			return;
		}
		selectedLevel = data;
	}

	/// <summary>
	/// Picks the level just before the first locked one, so unlocked, unlocked, locked selects
	/// index 1; index 0 is never tested, and with nothing locked the last level is chosen.
	/// </summary>
	public void SelectBestLevel(){
		for (int i = 0; i < levels.Length; i++) {		
			if(levels[i].isLocked && i > 0){
				selectedLevel = levels[i-1];
				return;
			}
		}
		selectedLevel = levels [levels.Length - 1];
	}

	/// <summary>
	/// Level 0 is always unlocked, and every other level is unlocked when the level before it has a
	/// saved bestTime above 0; levels load in order, so levels[i-1] is already loaded when it is
	/// checked.
	/// </summary>
	void UpdateLevels(){		
		int l = levels.Length;
		for (int i = 0; i < l; i++) {
			LevelData level = levels[i];
			level.Load();
			if(i == 0){
				level.isLocked = false;
			}else if (levels[i-1].bestTime > 0){
				level.isLocked = false;
			}else{
				level.isLocked = true;
			}
		}
	}

	public LevelData GetLevelById(string levelId){
		
		return Array.Find<LevelData>(levels, delegate(LevelData where) {
			return where.uid == levelId;
		}); 
	}

	/// <summary>
	/// An unknown id returns 0, the same as the first level.
	/// </summary>
	public int GetLevelIndex(string levelId){
		for (int i = 0; i < levels.Length; i++) {
			if(levels[i].uid == levelId){
				return i;
			}
		}
		return 0;
	}
	#endregion

	#region achievements
	/// <summary>
	/// Each achievement is loaded before Init runs.
	/// </summary>
	void LoadAchievements(){
		int achievementsLength = achievements.Length;
		for (int i = 0; i < achievementsLength; i++) {
			AchievementBase achievement = achievements[i];
			achievement.Load();
			achievement.Init();
		}
	}
	#endregion

	/// <summary>
	/// Expects a FlareLayer on the main camera; sun shadows apply only once a chunk is active,
	/// which is why HandleChunkLoaded calls this again.
	/// </summary>
	void ProcessQuality (QualityManager.QualitySetting settings)
	{
		Camera cam = Camera.main;
		if (cam != null) {
			FlareLayer fLayer = cam.GetComponent<FlareLayer> ();
			fLayer.enabled = settings.showFlare;
		}
		if (activeChunk != null) {
			activeChunk.sun.shadows = (settings.showShadows ? LightShadows.Hard : LightShadows.None);		
		}
	}

	#region Ingame code
	public void ProcessAchievement(AchievementBase achievement, int steps){
		if(steps <=0 ) return;

		// Clamps steps to what is left: progress 8 of 10 with 5 steps gives 2.
		steps = (achievement.progress + steps <= achievement.totalSteps ?steps : achievement.totalSteps - achievement.progress);
		achievement.Step(steps);
		if (achievement.complete) { //achievement is complete
			GameRoot.Scores.ApplyAchievement(achievement.achievementId);
		} else {//progress
			GameRoot.Scores.ReportAchievementProgress(achievement.achievementId, achievement.progress, achievement.totalSteps, steps);
		}
	}

	/// <summary>
	/// Rebuilds local state from a reported percentage: totalSteps 20 at 37.5 percent gives
	/// floor(7.5) = 7 steps after a reset.
	/// </summary>
	public void SyncAchievement(string achivementId, float progress, bool isComplete){
		AchievementBase ac = Array.Find<AchievementBase>(achievements, delegate(AchievementBase match) {
			return match.achievementId == achivementId;
		});

		if (ac == null) {
			return;
		}

		ac.Reset ();
		if (isComplete) {
			ac.DoComplete();
		} else {
			ac.Step(Mathf.FloorToInt( ac.totalSteps * progress / 100.0f));
		}
	}

	/// <summary>
	/// Samples once a second during a race; moves of 0.1 or less are not counted yet, so
	/// lastPlayerPosition stays put until the car has moved further.
	/// </summary>
	IEnumerator UpdateStats(){
		while (true) {
			yield return new WaitForSeconds(1f);
			if(GameRoot.Game.gameState == GameManager.GameplayStates.Started && (vehicle!=null) && (playerTransform != null)){
				float travelled = Vector3.Distance(playerTransform.position, lastPlayerPosition);
				if( travelled > 0.1f){
					carStats.distanceTravelled +=travelled;
					globalStats.distanceTravelled +=travelled;
					lastPlayerPosition = playerTransform.position;
				}
				Array.ForEach (achievements, delegate(AchievementBase achievement) { achievement.UpdateRoutine (); });
			}
		}
	}

	/// <summary>
	/// Reports the floor of the global distance to every highscore board once a second while a race
	/// runs.
	/// </summary>
	IEnumerator UpdateLeaderboards(){
		ScoreManager scores = GameRoot.Scores;

		while (true) {
			yield return new WaitForSeconds(1f);
			if(GameRoot.Game.gameState == GameManager.GameplayStates.Started){
				Array.ForEach (scores.highscoreBoards, delegate(ScoreManager.HighscoreBoard board) { scores.ReportBoardScore (board, Mathf.FloorToInt (distance)); });
			}
		}
	}
	#endregion

	#region GamePlay
	/// <summary>
	/// Waits one physics step plus 3.5 seconds, during which the controls and vehicle stay locked.
	/// </summary>
	IEnumerator CountdownRoutine(){
		yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(3.5f);

		GameRoot.Game.LockControls(false);

		vehicle.Lock (false);

		stoppedTime = 0;
		gameStartTime = Time.time;
		updateTime = Time.time;
		lastTimeBonus = gameStartTime;

		// Expects the chunk to have a mission at index 0.
		MissionManager.instance.StartMission (activeChunk.missions [0]);

		// gameplayRoutineRef is set last, so gameplayTime reads 0 and canSpawnMobs reads false
		// throughout the countdown.
		gameplayRoutineRef = GameplayRoutine ();
		StartCoroutine (gameplayRoutineRef);
	}

	/// <summary>
	/// Polls every 0.3 seconds and stops when the game state leaves Started.
	/// </summary>
	IEnumerator GameplayRoutine(){
		while(GameRoot.Game.gameState == GameManager.GameplayStates.Started) {

			updateTime = Time.time;

			// Falling below a height of -10 counts as being killed.
			if (GameRoot.Player.transform.position.y < -10f) {
				Wasted ();
				yield break;
			}

			// The busted clock starts only when the car is slow and a cop is within
			// bustedDistanceSq; speeding up clears it, but a cop moving away does not.
			if(vehicle.sqrVelMag <= bustedVelocityThresholdSq){
				if(stoppedTime == 0 && (copSpawnerRef.NearestMobDistanceSq (playerDestroyable.transform.position) <= bustedDistanceSq))
					stoppedTime = Time.time;
			}else{
				stoppedTime = 0;			
			}

			// Cleared before Busted so the next poll cannot trigger it again.
			if (bustedProgress >= 1f) {
				stoppedTime = 0;
				Busted ();
			}
			
			// The mission is ended as lost before the game ends with Timeout.
			if (gameplayTime >= Config.MaxGameplayTime) {
				MissionManager.instance.EndMission (false);
				GameRoot.Game.EndGame (GameManager.EndGameType.Timeout);
				//Timed Out
			}

			yield return new WaitForSeconds(0.3f);
		}
	}

	void Wasted(){
		GameRoot.Game.EndGame (GameManager.EndGameType.Killed);
	}

	void Busted(){
		GameRoot.Game.EndGame (GameManager.EndGameType.Busted);
	}


	void HandlePlayerKilled (DestroyableObject obj, GameObject source)
	{
		Wasted ();
	}

	/// <summary>
	/// A positive amount gives coins and adds to cashEarned (and to the car's stats when set); zero
	/// or a negative amount takes coins and adds the magnitude to cashSpent.
	/// </summary>
	public void AddMoney(int amount, bool withSound = true, bool withPopup = false){
		if (amount > 0) {
			SoomlaAssets.COINS.Give (amount);
			money += amount;
			globalStats.cashEarned += amount;
			if (carStats != null) {
				carStats.cashEarned += amount;
			}
		} else {
			SoomlaAssets.COINS.Take (-amount);
			
			money += amount;
			globalStats.cashSpent -= amount;
		}

		if (onMoneyChanged != null)
			onMoneyChanged (amount, money);

		if (withSound) {
			GameRoot.Sound.Play2DSound(SoundManager.SoundClipTypes.CoinPickups);
		}
		if (withPopup) {			
			GameRoot.UI.ShowGiftOverlay (amount);
		}
	}

	/// <summary>
	/// Checks the cached money, then spends through AddMoney with a negative amount.
	/// </summary>
	public bool TryToBuy(int price, bool withSound = true){
		if (money >= price) {
			AddMoney(-price, withSound, false);
			return true;
		}
		return false;
	}

	public void Pickup(PickupGroupType group, string uid){
		PickupGroup pickup = Array.Find<PickupGroup> (pickups, delegate(PickupGroup match) {
			return match.pickupGroup == group;
		});
		if (pickup != null) {
			// Progress is saved at once, and the message shows found/total until the group is
			// complete.
			pickup.progress ++;
			PlayerPrefsExt.Set<int>(Enum.GetName(typeof(PickupGroupType), pickup.pickupGroup)+"_progress",pickup.progress);
			if (pickup.progress < pickup.total) {
				GameRoot.UI.ShowMessage (GameRoot.Local.GetText ("Menu.PackagesFound") + " " + pickup.progress +"/"+pickup.total);
			} else {
				GameRoot.UI.ShowMessage (GameRoot.Local.GetText ("Menu.AllPackages"));
			}
		}
		// These counters go up even when no group matches.
		globalStats.packetsFound ++;
		carStats.packetsFound ++;
	}

	/// <summary>
	/// True only when the group exists and its progress has reached its total.
	/// </summary>
	public bool ValidatePickup(PickupGroupType pickupType){
		PickupGroup pickup = Array.Find<PickupGroup> (pickups, delegate(PickupGroup match) {
			return match.pickupGroup == pickupType;
		});
		if (pickup != null) { 

			return pickup.progress >= pickup.total;
		}
		return false;
	}

	public PickupGroup GetPickupByType(PickupGroupType pickupType){
		return Array.Find<PickupGroup> (pickups, delegate(PickupGroup match) {
			return match.pickupGroup == pickupType;
		});
	}


	/// <summary>
	/// Destroys any current player object and spawns a new one from the selected player's prefab.
	/// </summary>
	public void RespawnPlayer(){
		//pickup our previus player if exist
		if (GameRoot.Player != null) {
			DespawnPlayer ();
		}
		//spawn next
		SpawnPlayer ();
		if (gameplayRoutineRef != null) {
			//respawned during a race: drive on, a kill still ends it, and the mobs spawn around the new car
			vehicle.Lock (false);
			playerDestroyable.onObjectDestroyed += HandlePlayerKilled;
			Array.ForEach(activeChunk.allSpawners, delegate(MobSpawner spawner) {
				if (spawner.enabled) spawner.activatorTransform = playerTransform;
			});
		}
		if (onRespawnPlayer != null)
			onRespawnPlayer ();
	}

	/// <summary>
	/// The scene index is mapIdx + 2, so mapIdx 0 loads scene 2; both handlers remove themselves,
	/// so each fires once per load.
	/// </summary>
	void LoadGameplayLevel(bool withOverlay = true)
	{
		GameRoot.Loader.onLevelLoadingDone += HandleLevelLoadingDone;
		GameRoot.Loader.onChunckLoaded += HandleChunkLoaded;

		GameRoot.Loader.LoadLevel (selectedLevel.mapIdx + 2, false, true, withOverlay);
	}

	/// <summary>
	/// Despawns every spawner's mobs and unloads the chunk before removing the player.
	/// </summary>
	void UnloadCurrentLevel(){
		if (activeChunk != null) {
			Array.ForEach(activeChunk.allSpawners, delegate(MobSpawner spawner) {
				spawner.DespawnAll();
			});
			GameRoot.Loader.UnloadChunk(activeChunk);
			DespawnPlayer();
		}

	}

	void HandleLevelLoadingDone (int levelIdx)
	{
		GameRoot.Loader.onLevelLoadingDone -= HandleLevelLoadingDone;
	}

	/// <summary>
	/// activeChunk and spawnPoints must be set before RespawnPlayer picks a spawn point, and
	/// StartGameplay runs last because it uses playerTransform.
	/// </summary>
	void HandleChunkLoaded (LoaderChunk chunk)
	{
		GameRoot.Loader.onChunckLoaded -= HandleChunkLoaded;

		activeChunk = chunk;
		spawnPoints = chunk.spawnPoints;
		copSpawnerRef = chunk.copSpawner;

		ProcessQuality (GameRoot.Quality.currentQualitySettings);
		RespawnPlayer ();

		StartGameplay ();
	}

	void SpawnPlayer(){
		PlayerData playerData = GameRoot.Players.selectedPlayer;
		GameObject prefab = playerData.playerPrefab.gameObject;
		GameObject playerObject = Instantiate (prefab);
		Player player = playerObject.GetComponent<Player> ();
		GameRoot.Players.SetPlayer (player);

		player.gameObject.AddComponent<DalleTorInput>();
		
		// Random.Range with ints excludes the upper bound, so any spawn point may be chosen.
		Transform tr = spawnPoints [UnityEngine.Random.Range (0, spawnPoints.Length)];

		// Placed 0.8 above the spawn point.
		player.transform.position = tr.transform.position + Vector3.up * 0.8f;
		player.transform.rotation = tr.transform.rotation;
		
		CameraFollow.mainCamera.player = player.transform;
		CameraFollow.mainCamera.Reset ();

		vehicle = playerObject.GetComponent<VehicleParent> ();
		carStats = GameRoot.Players.selectedPlayer.currentStats;
		playerTransform = vehicle.GetComponent<Transform>();
		playerDestroyable = playerTransform.GetComponent<DestroyableObject> ();


		
		// Stays locked until the countdown ends or until RespawnPlayer unlocks it during a race.
		vehicle.Lock (true);
		GameRoot.Sound.audioFollower.SetTarget (playerTransform, Vector3.up);
	}

	void DespawnPlayer(){
		Destroy (GameRoot.Player.gameObject);
	}

	#endregion

	#region UI events

	/// <summary>
	/// Each overlay handler removes itself on completion, so one call does its work once.
	/// </summary>
	public void Replay(){
		GameRoot.Loader.loaderOverlay.onShowComplete += ReplayAfterOverlayShown;
		GameRoot.Loader.loaderOverlay.Show();
	}

	public void PlayNextLevel(){
		GameRoot.Loader.loaderOverlay.onShowComplete += NextLevelAfterOverlayShown;
		GameRoot.Loader.loaderOverlay.Show();
	}

	public void ReturnToMenu(){
		GameRoot.Loader.loaderOverlay.onShowComplete += ReturnToMenuAfterOverlayShown;
		// Game time is halted while the overlay shows.
		Time.timeScale = 0f;
		GameRoot.Loader.loaderOverlay.Show();
	}

	void ReplayAfterOverlayShown(MenuPanel panel){
		GameRoot.Loader.loaderOverlay.onShowComplete -= ReplayAfterOverlayShown;

		UnloadCurrentLevel ();
		if (endGameEffect != null) {
			endGameEffect.Deactivate();
		}

		GameRoot.States.ChangeState(GameRoot.States.Game);
	}

	void ReturnToMenuAfterOverlayShown(MenuPanel panel){
		GameRoot.Loader.loaderOverlay.onShowComplete -= ReturnToMenuAfterOverlayShown;
		UnloadCurrentLevel ();
		
		if (endGameEffect != null) {
			endGameEffect.Deactivate();
		}
		// Ends the game as Reset only when it has not ended yet.
		if (!GameRoot.Game.gameEnded) {
			GameRoot.Game.EndGame(GameManager.EndGameType.Reset);
		}
		GameRoot.States.ChangeState(GameRoot.States.Menu);
	}

	void NextLevelAfterOverlayShown(MenuPanel panel){
		GameRoot.Loader.loaderOverlay.onShowComplete -= NextLevelAfterOverlayShown;

		UnloadCurrentLevel ();

		if (endGameEffect != null) {
			endGameEffect.Deactivate();
		}

		// Moves to the next level when it is unlocked and otherwise replays the current one;
		// finishing the last level wraps to level 0.
		for (int i = 0; i < levels.Length; i++) {
			LevelData level = levels[i];
			if(level.uid == selectedLevel.uid) {
				if (i < levels.Length - 1) {
					level = levels[i+1];
					if(level.isLocked){
						level = levels[i];
					}
					SelectLevel(level.uid);
					break;
				} else if(i == levels.Length - 1){
					level =  levels[0];
					SelectLevel(level.uid);
				}
			}
		}

		GameRoot.States.ChangeState(GameRoot.States.Game);
	}

	public void Play(){
		GameRoot.UI.ClearAllMessages ();
		GameRoot.States.ChangeState(GameRoot.States.Game);
	}

	public void ActivateObject(ScoringObject obj){
		if (GameRoot.Game.gameState != GameManager.GameplayStates.Started) {
			return;
		}
		// Object types not listed here give nothing, but listeners are still notified.
		switch (obj.objectType) {
		case "coins":			
			AddMoney(coinPickupAmount);
			break;

		case "cops":
			gameSessionCounters.copCarsPeriod ++;
			// A bonus coin falls on every Nth hit, so with a period of 3 it comes on the 3rd, 6th
			// and 9th hits.
			if(gameSessionCounters.copCarsPeriod % gameplayBonuses.copCarsPeriod == 0){
				AddBonusCoin();
			}
			break;

		case "pedestrians":
			gameSessionCounters.pedestriansPeriod ++;
			if(gameSessionCounters.pedestriansPeriod % gameplayBonuses.pedestriansPeriod == 0){
				AddBonusCoin();
			}
			break;

		case "traffic":
			Debug.Log("Traffic: "+gameSessionCounters.trafficCarsPeriod +"/"+gameplayBonuses.trafficCarsPeriod);
			gameSessionCounters.trafficCarsPeriod ++;
			if(gameSessionCounters.trafficCarsPeriod % gameplayBonuses.trafficCarsPeriod == 0){
				AddBonusCoin();
			}
			break;

		case "props":
			gameSessionCounters.propsHitPeriod += 1;
			if(gameSessionCounters.propsHitPeriod % gameplayBonuses.propsHitPeriod  == 0){
				AddBonusCoin();
			}
			break;
		// Lamps and traffic lights share the props counter and period.
		case "lamps":
			gameSessionCounters.propsHitPeriod += 1;
			if(gameSessionCounters.propsHitPeriod % gameplayBonuses.propsHitPeriod == 0){
				AddBonusCoin();
			}
			break;
		case "trafficLights":
			gameSessionCounters.propsHitPeriod += 1;
			if(gameSessionCounters.propsHitPeriod % gameplayBonuses.propsHitPeriod == 0){
				AddBonusCoin();
			}
			break;
		}

		if (onActivateObject != null)
			onActivateObject (obj.objectType);
	}

	/// <summary>
	/// When no car of that class exists, an error is shown and the menu opens, and onPrizeGiven
	/// then receives null.
	/// </summary>
	public void GivePrize(PlayerData.CarClass carType){
		PlayerData prize = GenerateRandomCarOfType (carType);
		if (prize == null) {
			GameRoot.UI.ShowMessage("Error > not found any cars for type: "+ carType);
			GameRoot.States.ChangeState(GameRoot.States.Menu);
		} else {
		
			if (!prize.unlocked) {
				GameRoot.Players.UnlockCar(prize.playerId);
				GameRoot.Players.EquipCar(prize.playerId);
				GameRoot.UI.winPanel.Show (prize.playerId);
			} else {
				GameRoot.Players.EquipCar(prize.playerId);
				GameRoot.UI.winPanel.Show (prize.playerId);
			}

		}

		if (onPrizeGiven != null) {
			onPrizeGiven (prize);
		}


	}

	/// <summary>
	/// Prefers a random locked car of the class, falls back to any car of that class, and returns
	/// null when the class has none.
	/// </summary>
	PlayerData GenerateRandomCarOfType(PlayerData.CarClass carType){
		PlayerData[] foundPlayers = Array.FindAll<PlayerData>(GameRoot.Players.players, delegate(PlayerData match) {
			return match.carClass ==  carType;
		});
		if (foundPlayers != null && foundPlayers.Length > 0) {
			PlayerData[] lockedFoundedPlayers = Array.FindAll<PlayerData>(foundPlayers, delegate(PlayerData match) {
				return !match.unlocked;
			});
			if(lockedFoundedPlayers == null || lockedFoundedPlayers.Length == 0){
				//all found cars is unlocked? get random
				return foundPlayers[UnityEngine.Random.Range(0, foundPlayers.Length)];
			}else{
				//return random from locked cars
				return lockedFoundedPlayers[UnityEngine.Random.Range(0, lockedFoundedPlayers.Length)];
			}

		}
		return null;
	}


	public void AddVideoReward(){
		AddMoney (GameRoot.Ads.currentVideoBonus);
	}

	public override void PauseGame ()
	{
		base.PauseGame ();
		if (GameRoot.Game.gameState == GameManager.GameplayStates.Started) {
			GameRoot.UI.pauseUI.Show();
		}
	}

	public override void UnpauseGame ()
	{
		base.UnpauseGame ();
		if (GameRoot.Game.gameState == GameManager.GameplayStates.Started) {
			GameRoot.UI.pauseUI.Hide();
		}
	}

	void AddBonusCoin(){
		AddMoney (1);
		if (onBonusCoinAdded != null)
			onBonusCoinAdded ();
	}
	#endregion

	#region UI bindings
	public float hp{
		get{
			// The player's hp as a share of totalHp.
			return playerDestroyable.hp / playerDestroyable.totalHp;
		}
	}

	public float speed{
		get{
			return vehicle.velMag;
		}
	}

	public string speedFormatted{
		get{
			// Speed doubled and shown with no decimals and grouping.
			return (vehicle.velMag * 2.0f).ToString("N0");
		}
	}

	public string distanceFormatted{
		get{
			// The global distance divided by 1000 to one decimal, so 12345 shows as "12.3".
			return (globalStats.distanceTravelled/1000).ToString("F1");
		}
	}

	public float distance{
		get{
			return globalStats.distanceTravelled;
		}
	}

	public string moneyFormatted{
		get{
			return money.ToString("N0");
		}
	}

	public float gameplayTime{
		get{
			// Zero outside a running race, otherwise the seconds since the countdown ended.
			if(gameplayRoutineRef == null) return 0f;
			return Time.time - gameStartTime;
		}
	}

	public float bustedProgress{
		get{
			// Nonzero only after the first 10 seconds of a race: with bustedTimeout 1 and the
			// clock started at 30, it reads 0.5 at 30.5 and 1 at 31, which busts the player.
			if (stoppedTime != 0 && Time.time - gameStartTime > 10) {
				return (Time.time - stoppedTime) / bustedTimeout;
			}
			return 0f;
		}
	}


	public int timeBonus{
		get{
			// Config.TimeBonus while the elapsed race time is below Config.MaxTimeForBonus,
			// otherwise 0.
			return ((Time.time - gameStartTime) < Config.MaxTimeForBonus?Config.TimeBonus:0);
		}
	}
	public bool canSpawnMobs {
		get {
			return gameplayRoutineRef != null;
		}
	}
	#endregion

	[Serializable]
	public class PickupGroup{
		public PickupGroupType pickupGroup;
		public int total;
		public int progress;
	}

	public enum PickupGroupType{None}

	/// <summary>
	/// Only bestTime is saved, under "RaceyTrack.LevelBest." plus uid; isLocked is worked out again
	/// by UpdateLevels and lastTime is kept only in memory.
	/// </summary>
	[Serializable]
	public class LevelData
	{
		public string uid;
		public int mapIdx;
		public int threatLevel;
		public int checkpointCount;

		[HideInInspector]
		public float bestTime;
		[HideInInspector]
		public float lastTime;
		[HideInInspector]
		public bool isLocked;

		public void Load(){			
			bestTime = PlayerPrefsExt.Get<float>("RaceyTrack.LevelBest."+uid, 0);
		}
		public void Save(){			
			PlayerPrefsExt.Set<float>("RaceyTrack.LevelBest."+uid, bestTime);
		}
	}

	/// <summary>
	/// How many hits of each kind earn one bonus coin in ActivateObject.
	/// </summary>
	[Serializable]
	public class GameplayBonuses{
		public int timePeriod = 5;
		public int pedestriansPeriod = 5;
		public int trafficCarsPeriod = 3;
		public int copCarsPeriod = 1;
		public int propsHitPeriod = 5;
	}

	/// <summary>
	/// True only when every level is unlocked and has a saved bestTime.
	/// </summary>
	public bool AllLevelsComplete(){
		for (int i = 0; i < levels.Length; i++) {
			var level = levels[i];
			if(level.isLocked || (!level.isLocked && level.bestTime == 0))
				return false;
		}
		return true;
	}
}
