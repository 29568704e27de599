/*
 * Base for screen states that StateManager switches between. A state registers itself with the
 * manager on Start, tracks whether it is active, and runs an overridable coroutine each time it is
 * entered.
 */
using UnityEngine;
using System.Collections;

public class StateBase : MonoBehaviour 
{
	//-----------------------------------
	public MenuPanel stateUI;
	
	public bool disableGameRootCheck;
	
	bool _isActive = false;
	
	public bool applyOnStart = true;
	
	//-----------------------------------
	void OnEnable()
	{
		// Oh that was ugly. But efficient. 
		if (GameRoot.instance == null && !disableGameRootCheck)
		{
			Debug.LogWarning("AUTOMATIC SWITCH TO FIRST SCENE");
			
			Application.LoadLevel(0);
		}
	}
	
	//-----------------------------------
	void Start()
	{
		if (applyOnStart && GameRoot.instance != null)
		{
			GameRoot.States.ChangeState(this);
		}
	}
	
	//-----------------------------------
	public virtual void EnterState()
	{
		_isActive = true;
		
		// Subclasses overriding EnterState or LeaveState need to call the base to keep isActive
		// correct. The coroutine needs an active GameObject, which StateManager provides before
		// calling this.
		StartCoroutine(DelayedRoutines());
	}

	/// <summary>
	/// The default just waits one frame; subclasses override it for work that runs after entering.
	/// </summary>
	public virtual IEnumerator DelayedRoutines()
	{
		yield return null;
	}
	
	//-----------------------------------
	public virtual void LeaveState()
	{
		_isActive = false;
	}
	
	//-----------------------------------
	public bool isActive { get { return this._isActive; } }
}
