/*
 * Runs the end-of-mission screen: entering clears pending messages and shows its UI, leaving hides
 * it and requests mission-end ads, and the buttons hand control to gameplay.
 */
using UnityEngine;

public class EndState : StateBase
{	
	public override void EnterState()
	{
		base.EnterState();

		GameRoot.UI.ClearAllMessages();

		// Show UI
		stateUI.Show();
	}

	public override void LeaveState()
	{
		base.LeaveState();

		// Hide UI
		stateUI.Hide();
		
		GameRoot.Ads.ShowMissionEndAds(null);
	}
	
	public void OnNextLevel()
	{
		GameRoot.Game.Gameplay.PlayNextLevel();
	}

	public void OnReplay()
	{
		GameRoot.Game.Gameplay.Replay();
	}

	public void OnSelectCar()
	{
		GameRoot.Game.Gameplay.ReturnToMenu();
	}
}
