/*
 * Coordinates the game's lifecycle by passing each phase to registered GameplayExtension objects,
 * in the order they were added. Callers move it through Idle, Menu, Started and Ended with
 * Initialize, StartMenu, StartGame and EndGame, and each of these sets gameState before forwarding
 * the call. Pausing, whether requested directly or through Unity's application pause, first saves
 * every extension and the preference store and then raises onGamePauseChanged. Typed accessors
 * look extensions up by exact type and cache what they find.
 */
using UnityEngine;
using System;
using PathologicalGames;

public class GameManager : MonoBehaviour
{
	public delegate void ControlLockChanged(bool locked);
	public event ControlLockChanged onControlsLocked;
	
	public delegate void PauseGameChanged(bool paused);
	public event PauseGameChanged onGamePauseChanged;
	
	public bool controlsLocked 	{ get; 				private set; }
	private bool gameStarted;
	public GameplayStates gameState { get; private set; }
	public EndGameType gameEndType 	{ get; private set; }

	public SpawnPool defaultSpawnPool;

	private RaceyTrackExtension gameplay;
	private TimeExtension 		time;
	
	public enum GameplayStates
	{
		Idle, Menu, Started, Ended, Uninitialized
	}

	public enum EndGameType
	{
		Default, Killed, Reset, Busted, Win, Timeout
	}

	void Awake()
	{
		gameState = GameplayStates.Idle;
	}
		
	
	public void Initialize()
	{
		gameState = GameplayStates.Idle;
		// Every extension finishes Initialize before any gets PostInitialize, so PostInitialize
		// can rely on the others being set up.
		Array.ForEach(extensions, extension => extension.Initialize());
		Array.ForEach(extensions, extension => extension.PostInitialize());
	}
	
	public void StartMenu()
	{
		gameState = GameplayStates.Menu;
		gameStarted = false;
		Array.ForEach(extensions, extension => extension.StartMenu());
	}

	public void StartGame()
	{
		gameState = GameplayStates.Started;
		gameStarted = true;
		Array.ForEach(extensions, extension => extension.StartGame());
	}
	
	public void PauseGame()
	{
		Array.ForEach(extensions, extension => extension.PauseGame());
		SaveAll();
		
		if(onGamePauseChanged != null)
			onGamePauseChanged(true);
	}
	
	public void UnpauseGame()
	{
		Array.ForEach(extensions, extension => extension.UnpauseGame());
		
		if(onGamePauseChanged != null)
			onGamePauseChanged(false);
	}
	
	public void EndGame(EndGameType endType)
	{
		// controlsLocked is cleared directly here, so onControlsLocked listeners are not told of
		// the change.
		controlsLocked = false;
		gameState = GameplayStates.Ended;
		gameStarted = false;
		gameEndType = endType;
		Array.ForEach(extensions, extension => extension.EndGame(endType));
	}
	
	private void SaveAll()
	{
		Array.ForEach(extensions, extension => extension.SaveAll());
		PlayerPrefsExt.SavePrefs();
	}
	
	public void AddExtension(GameplayExtension extension)
	{
		// Grows the array by one per call and keeps registration order, which is the order every
		// phase is forwarded in.
		int pos = extensions.Length;
		Array.Resize(ref extensions, pos + 1);
		extensions[pos] = extension;
	}

	private GameplayExtension[] extensions = new GameplayExtension[0];

	public T GetExtension<T>() where T : GameplayExtension
	{
		// Matches the exact runtime type, so a subclass of T is not returned; gives null when none
		// is registered.
		return (T)Array.Find(extensions, match => match.GetType() == typeof(T));
	}

	public void LockControls(bool flag = true)
	{
		controlsLocked = flag;
		
		if(onControlsLocked != null)
			onControlsLocked(controlsLocked);
	}

	public bool gameEnded { get{ return gameState == GameplayStates.Ended; } }
	
	private void OnApplicationQuit()
	{
		SaveAll();
	}
	
	private void OnApplicationPause(bool paused)
	{
		if(paused)
		    PauseGame();
		else
			UnpauseGame();
	}
	
	public RaceyTrackExtension Gameplay
	{
		get
		{
			// A null lookup is not cached, so the search repeats until the extension has been
			// added.
			if(gameplay != null)
				return gameplay;
	
			gameplay = GetExtension<RaceyTrackExtension>();
			return gameplay;
		}
	}
	
	public TimeExtension Time
	{
		get
		{
			if(time != null)
				return time;
			
			time = GetExtension<TimeExtension>();
			return time;
		}
	}
}
