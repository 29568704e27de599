/*
 * Keeps one active quality level, applies its configured setting to Unity's render quality and
 * screen resolution, and saves the choice. Awake restores the saved level and forces it to be
 * applied once. Later changes go through SetQualityLevel, which notifies onQualityAdjusted
 * listeners before resizing the screen.
 */
using System;
using UnityEngine;

public class QualityManager : MonoBehaviour 
{
	[Serializable]
	public class QualitySetting
	{
		public QualityLevel level;
		
		public int renderQualityIndex;
		
		public float closeDistance = 10.0f;
		
		public float middleDistance = 20.0f;
		
		public float farDistance = 30.0f;
		
		public float backgroundDistance = 40.0f;
		
		public bool showFog = true;
		
		public bool showShadows = true;
		
		public bool showFlare = true;

		/// <summary>
		/// Divisor applied to the native resolution captured once in Awake, using integer division.
		/// For example, 1920x1080 with 2 gives 960x540 full screen. It must be at least 1.
		/// </summary>
		public int resolutionReduceFactor = 1;
	}

	public enum QualityLevel
	{
		Low,
		Mid,
		High,
	}
	
	public delegate void AdjustQualityDelegate(QualitySetting settings);
	
	public event AdjustQualityDelegate onQualityAdjusted;
	
	//------------------
	public QualityLevel qualityLevel { get; private set; }
	
	//------------------
	public QualitySetting[] qualitySettings;
	
	//------------------
	private Resolution nativeResolution;

	public QualityManager.QualitySetting currentQualitySettings
	{
		get
		{
			return GetQualitySettingByLevel(this.qualityLevel);
		}
	}

	//------------------
	void Awake()
	{
		// Current quality level settings from PlayerPrefs
		qualityLevel = (QualityLevel)PlayerPrefsExt.GetInt(PlayerPrefsExt.PrefKeys.Quality, Config.DefaultQualityLevel);
		// Save nativeResolution
		nativeResolution = Screen.currentResolution;
		// Init Quality level
		SetQualityLevel(qualityLevel, true);
	}
	
	//------------------
	QualitySetting GetQualitySettingByLevel(QualityLevel level)
	{
		// Returns the first entry whose level matches, or null if none does. SetQualityLevel uses
		// the result without a null check, so qualitySettings needs an entry for every level that
		// can be set.
		return Array.Find(qualitySettings, delegate (QualitySetting match) {
			return match.level == level;
		});
	}
	
	//------------------
	public void SetQualityLevel(QualityLevel level, bool force = false)
	{
		// If quality do not changed and force not specified return
		if (level == qualityLevel && force == false)
		{
			// Awake passes force so the saved level is applied even though it already equals
			// qualityLevel.
			return;
		}
		
		// Find quality setting by level
		QualitySetting settings = GetQualitySettingByLevel(level);

		// Update quality value
		qualityLevel = level;
		
		// Set Unity render index
		QualitySettings.SetQualityLevel(settings.renderQualityIndex, true);
		
		// Emit Event onAdjust
		if (onQualityAdjusted != null)
		{
			// Listeners receive the new setting after render quality changes but before the
			// resolution changes and the level is saved.
			onQualityAdjusted(settings);
		}

		// Change screen resolution
		Screen.SetResolution(nativeResolution.width/settings.resolutionReduceFactor, nativeResolution.height/settings.resolutionReduceFactor, true);

		// Store current value
		PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.Quality, (int)qualityLevel);
	}
}
