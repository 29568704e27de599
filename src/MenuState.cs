/*
 * Sets up the car and level selection menu. Entering starts shuffled music, attaches the audio
 * follower to the main camera, shows the car panel, resets time scale, locks controls and camera,
 * and hides the preloader. The game's menu start is held until the first fixed update in
 * DelayedRoutines. Selecting a level opens the level panel and steps its scroll snap toward the
 * page holding the current level.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI.Extensions;
using SmartLocalization;

public class MenuState : StateBase
{
	public MenuPanel titlePanel;
	public MenuPanel selectCarPanel;
	public MenuPanel levelSelectPanel;
	public GameObject winGamePanel;

	public float ambientIntensity = 1f;

	public override void EnterState()
	{
		base.EnterState();

		GameRoot.Sound.shuffleTracks = true;
		GameRoot.Sound.PlayMusicProgression(new int[]{0, 1, 2, 3});

		// Follow the camera
		GameRoot.Sound.audioFollower.SetTarget(Camera.main.transform, Vector3.zero, 5f);

		// Show UI
		stateUI.Show();

		// Re-shows the car panel each time the win panel finishes hiding; LeaveState removes this
		// handler so repeated entries don't stack it.
		GameRoot.UI.winPanel.onHideComplete += HandleWinPanelHideComplete;
		titlePanel.HideImmediate();
		selectCarPanel.Show();
		levelSelectPanel.HideImmediate();

		Time.timeScale = 1f;

		GameRoot.Game.LockControls(true);
		CameraFollow.Lock(true);

		// On OpenGL ES 2, ES 3 and OpenGL 2 devices ambient light becomes 90% of the configured
		// value (1 gives 0.9); other graphics APIs leave it unchanged.
		if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2
			|| SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3
			|| SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGL2)
			RenderSettings.ambientIntensity = ambientIntensity * 0.9f;

		GameRoot.UI.preloaderUI.Hide();
	}
	
	void HandleWinPanelHideComplete(MenuPanel panel)
	{
		selectCarPanel.Show();
	}

	public override IEnumerator DelayedRoutines()
	{
		yield return new WaitForFixedUpdate();
		GameRoot.Game.StartMenu();

		yield return new WaitForSeconds(2f);
	}

	public override void LeaveState()
	{
		base.LeaveState();
		
		titlePanel.HideImmediate();
		stateUI.Hide();
		selectCarPanel.Hide();
		levelSelectPanel.Hide();

		GameRoot.UI.winPanel.onHideComplete -= HandleWinPanelHideComplete;
	}
	
	public void OnReturnToTitle()
	{
		selectCarPanel.Show();
		levelSelectPanel.Hide();
	}

	public void OnSelectCar()
	{
	}

	public void OnSelectLevel()
	{
		titlePanel.Hide();
		levelSelectPanel.Show(new System.Action(OnReturnToTitle));

		string selectedLevelId = GameRoot.Game.Gameplay.selectedLevel.uid;
		HorizontalScrollSnap hSnap = levelSelectPanel.GetComponentInChildren<HorizontalScrollSnap>();

		if (hSnap != null)
		{
			// Each scroll page holds 12 levels, so level index 25 maps to page 2. At most one page
			// step is taken per call.
			int selectedLevelScreen = Mathf.FloorToInt(GameRoot.Game.Gameplay.GetLevelIndex(selectedLevelId) / 12f);
			int hSnapCurrentScreen = hSnap.CurrentScreen();

			if (selectedLevelScreen > hSnapCurrentScreen)
			{
				hSnap.NextScreen();
			}
			else if (selectedLevelScreen < hSnapCurrentScreen)
			{
				hSnap.PreviousScreen();
			}
		}
	}
	
	public void DebugTestAds()
	{
		GameRoot.Ads.ShowTestSuit();
	}
}
