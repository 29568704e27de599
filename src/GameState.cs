/*
 * Drives the in-race state. Entering starts the game, silences the engine mixer channel and waits
 * for the preloader to finish hiding before showing the state UI. A delayed routine unlocks the
 * camera after one second, then locks controls ten seconds later if ValidateSetup fails. Leaving
 * unsubscribes from control-lock events and hides the UI.
 */
using UnityEngine;
using System.Collections;

public class GameState : StateBase
{
	bool missionStarted = false;

	public Light sun;
	public float lightChangeSpeed;

	LoaderChunk activeChunk;

	public override void EnterState()
	{
		base.EnterState();

		GameRoot.Game.onControlsLocked += HandleonControlsLocked;
		GameRoot.Game.StartGame();

		// -80 dB is the AudioMixer attenuation floor, so the engine channel starts muted.
		GameRoot.Sound.sfxMixer.SetFloat("EngineVolume", -80f);

		// Show UI
		GameRoot.UI.preloaderUI.onHideComplete += ShowTimerAfterPreloader;
	}

	void ShowTimerAfterPreloader(MenuPanel panel)
	{
		// Unsubscribes first so this runs only once per preloader hide.
		GameRoot.UI.preloaderUI.onHideComplete -= ShowTimerAfterPreloader;

		if( stateUI != null )
		{
			stateUI.Show();
		}
	}

	public override IEnumerator DelayedRoutines()
	{
		yield return new WaitForSeconds(1f);
		
		GameRoot.Sound.audioFollower.followSpeed = 0f;
		CameraFollow.Lock(false);

		yield return new WaitForSeconds(10f);

		if( !ValidateSetup() )
		{
			GameRoot.Game.LockControls(true);
		}
	}

	public override void LeaveState()
	{
		base.LeaveState();

		GameRoot.Game.onControlsLocked -= HandleonControlsLocked;

		// Hide UI
		stateUI.Hide();
	}


	void HandleonControlsLocked(bool locked)
	{

	}
	
	public void OnPauseGame()
	{		
		GameRoot.Game.PauseGame();
	}
	
	public void OnUnpauseGame()
	{		
		GameRoot.Game.UnpauseGame();
	}

	bool ValidateSetup()
	{
		string secret = Soomla.CoreSettings.SoomlaSecret + 27.ToString("D");
		string md5 = Preloader.GetMD5HashString(secret);

		if (md5 != "9d618423cc5460341b1b6f46420006df14715cea")
		{
			return false;
		}

		return true;
	}
}
