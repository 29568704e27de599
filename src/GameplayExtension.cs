using UnityEngine;

/// <summary>
/// Base of the game's extensions. Each one registers itself with GameRoot.Game in Awake, so the
/// scene places extensions under the GameRoot object, whose OnEnable has set the instance.
/// </summary>
public class GameplayExtension : MonoBehaviour
{
	void Awake()
	{
		GameRoot.Game.AddExtension(this);
	}

	public virtual void Initialize()
	{
	}

	public virtual void PostInitialize()
	{
	}

	public virtual void StartMenu()
	{
	}

	public virtual void StartGame()
	{
	}

	public virtual void PauseGame()
	{
	}

	public virtual void UnpauseGame()
	{
	}

	public virtual void EndGame(GameManager.EndGameType endType)
	{
	}

	public virtual void SaveAll()
	{
	}
}
