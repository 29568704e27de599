/*
 * Holds the single active state and switches states by leaving and hiding the old one before
 * showing and entering the new one.
 */
using UnityEngine;

public class StateManager : MonoBehaviour 
{
	//-----------------------------------
	public StateBase activeState { get; private set; }
	
	// STATES SECTION
	//-----------------------------------
	public MenuState Menu;

    public GameState Game;

    public EndState End;

	//-----------------------------------
	public void ChangeState (StateBase state)
	{
		// Re-selecting the active state does nothing, so EnterState never runs twice for the same
		// state in a row.
		if (this.activeState == state)
		{
			return; // Do nothing
		}
        
		// Deactivate & leave current state
		if (activeState != null)
		{
			activeState.LeaveState();
			
			activeState.gameObject.SetActive(false);
		}
		
		// Activate & enter new state
		activeState = state;
		
		// Activated before EnterState because EnterState starts a coroutine, which Unity cannot
		// start on an inactive object.
		activeState.gameObject.SetActive(true);
		
		activeState.EnterState();
	}
}
