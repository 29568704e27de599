using UnityEngine;
using System;

/// <summary>
/// A car: its store item, prefabs and label, with its level, XP and stats saved per car.
/// </summary>
[Serializable]
public class PlayerData
{
	public string playerId;
	public Player playerPrefab;
	public GameObject playerPreviewPrefab;
	public string labelLong;
	public CarClass carClass;

	private int currentLevel = 1;
	private int xp;

	[HideInInspector]
	public Stats currentStats = new Stats();

	// Class1..Class5 are the cars with ids 1xx..5xx.
	public enum CarClass
	{
		Class1, Class2, Class3, Class4, Class5
	}

	public bool unlocked
	{
		get{ return Soomla.Store.StoreInventory.GetItemBalance(playerId) > 0; }
	}

	public int level
	{
		get{ return currentLevel; }
	}

	string prefPrefix{ get{ return "Player." + playerId; } }

	/// <summary>
	/// Adds XP and returns true when the level rises. Level n needs Config.LevelXP[n - 1] more XP,
	/// the last threshold repeating past the end, up to Config.MaxPlayerLevel.
	/// </summary>
	public bool AddXP(int xp)
	{
		int startLevel = currentLevel;
		this.xp += xp;

		while(currentLevel < Config.MaxPlayerLevel)
		{
			int needed = Config.LevelXP[Mathf.Min(currentLevel - 1, Config.LevelXP.Length - 1)];
			if(this.xp < needed)
				break;

			this.xp -= needed;
			currentLevel++;
		}

		return currentLevel > startLevel;
	}

	public void LoadData()
	{
		currentLevel = PlayerPrefsExt.Get<int>(prefPrefix + ".level", 1);
		xp = PlayerPrefsExt.Get<int>(prefPrefix + ".xp", 0);
		currentStats.Load(prefPrefix);
	}

	public void SaveData()
	{
		PlayerPrefsExt.Set<int>(prefPrefix + ".level", currentLevel);
		PlayerPrefsExt.Set<int>(prefPrefix + ".xp", xp);
		currentStats.Save(prefPrefix);
	}

	[Serializable]
	public class Stats
	{
		public float distanceTravelled;
		public int cashEarned;
		public int cashSpent;
		public int packetsFound;

		public void Load(string prefix)
		{
			distanceTravelled = PlayerPrefsExt.Get<float>(prefix + ".distanceTravelled", 0f);
			cashEarned = PlayerPrefsExt.Get<int>(prefix + ".cashEarned", 0);
			cashSpent = PlayerPrefsExt.Get<int>(prefix + ".cashSpent", 0);
			packetsFound = PlayerPrefsExt.Get<int>(prefix + ".packetsFound", 0);
		}

		public void Save(string prefix)
		{
			PlayerPrefsExt.Set<float>(prefix + ".distanceTravelled", distanceTravelled);
			PlayerPrefsExt.Set<int>(prefix + ".cashEarned", cashEarned);
			PlayerPrefsExt.Set<int>(prefix + ".cashSpent", cashSpent);
			PlayerPrefsExt.Set<int>(prefix + ".packetsFound", packetsFound);
		}
	}
}
