/*
 * Tracks which car is the selected player, keeps that choice in step with the Soomla store
 * inventory, and holds the live Player instance. Each PlayerData loads its saved data in Start.
 * Selection then looks entries up by playerId, and events report a new player instance or a level
 * change after XP is added.
 */
using UnityEngine;
using System;
	
public class PlayerManager : MonoBehaviour 
{
	public delegate void SimpleEventDelegate();
	public event SimpleEventDelegate onPlayerLevelChanged;
	public event SimpleEventDelegate onPlayerChanged;
	
	public PlayerData[] players;
	public PlayerData selectedPlayer { get; private set; }
	public string selectedPlayerId { get; private set; }
	public Player playerRef { get; private set; }
	
	public int level { get{ return selectedPlayer.level; } }
	
	void Start()
	{
		foreach(var player in players)
		{
			player.LoadData();	
		}
	}
	
	public void LoadLastPlayer()
	{
		var selectedCar = Soomla.Store.StoreInventory.GetEquippedVirtualGood(SoomlaAssets.CARS_CATEGORY.Name);
		// With no car equipped in the store, a fixed default car id is selected.
		if(selectedCar == null)
			SelectPlayer("raceytrack.cars.car101");
		else
			SelectPlayer(selectedCar.ID);
	}

	public PlayerData GetPlayerData(string playerId)
	{
		return Array.Find(players, match => match.playerId == playerId);
	}

	PlayerData SelectPlayer(string playerId)
	{
		var pData = GetPlayerData(playerId);
		
		// On an unknown id, the previous selection stays in place.
		if(pData == null)
		{
			Debug.LogError("PlayerManager > can't find player with type: " + playerId);
			return null;
		}
		
		selectedPlayer = pData;
		selectedPlayerId = playerId;
		
		return selectedPlayer;
	}
	
	public bool EquipCar(string carId)
	{
		if(Soomla.Store.StoreInventory.GetItemBalance(carId) > 0)
		{
			Soomla.Store.StoreInventory.EquipVirtualGood(carId);
			selectedPlayerId = carId;
			// selectedPlayer becomes null if no PlayerData has this id.
			selectedPlayer = GetPlayerData(carId);
			return true;
		}
		
		return false;
	}
	
	public void UnlockCar(string carId)
	{
		if(Soomla.Store.StoreInventory.GetItemBalance(carId) == 0)
		{
			Soomla.Store.StoreInventory.GiveItem(carId, 1);
		}
	}
	
	public void SetPlayer(Player playerInstance)
	{
		playerRef = playerInstance;
		if(onPlayerChanged != null)
			onPlayerChanged();
	}
	
	public void IncreaseXP(int xp)
	{
		// The event fires only when AddXP reports true.
		if(selectedPlayer.AddXP(xp))
		{
			if(onPlayerLevelChanged != null)
				onPlayerLevelChanged();
		}
	}
}
