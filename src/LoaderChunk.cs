/*
 * Sets up a level chunk when its scene loads: it registers with the loader, sets the scene's
 * ambient lighting and pushes camera culling distances. If the game root has not been set up,
 * OnEnable instead saves chunkId as the last level and sends the game back to scene 0. While
 * enabled, it forwards quality changes to the main camera's CameraCulling.
 */
using UnityEngine;
using System;

public class LoaderChunk : MonoBehaviour
{
	public int chunkId;
	public Transform[] spawnPoints;
	public Light sun;
	public QualityManager.QualitySetting overrideSettings;
	
	public IngameMission[] missions;
	public ThreatSetup[] threatSetup;
	
	public MobSpawner[] allSpawners;
	public ThreatBasedSpawner  copSpawner;
	
	public bool useOC = true;
	
	public Color ambientColor = Color.white;
	public float ambientIntensity = 1f;
	
	public bool doOverride = true;
	
	void OnEnable()
	{
		if(GameRoot.isInitalized)
			GameRoot.Quality.onQualityAdjusted += GameRoot_Quality_onQualityAdjusted;
		else
		{	
			PlayerPrefsExt.SetInt(PlayerPrefsExt.PrefKeys.LastLevel, chunkId);
			Application.LoadLevel(0);
			return;
		}
	}

	/// <summary>
	/// Passes the new settings as they are, without the per-chunk distance overrides that Start
	/// applies.
	/// </summary>
	void GameRoot_Quality_onQualityAdjusted (QualityManager.QualitySetting settings)
	{
		Camera main = Camera.main;
		CameraCulling culling = main.GetComponent<CameraCulling>();
		
		if(culling != null)
		{
			culling.UpdateQuality(settings);
		}
	}
	
	void OnDisable()
	{
		if(GameRoot.isInitalized)
			GameRoot.Quality.onQualityAdjusted -= GameRoot_Quality_onQualityAdjusted;
	}
	
	void Start()
	{	
		if(GameRoot.instance == null)
		{
			Application.LoadLevel(0);
			return;
		}
		
		AstarPath.active.logPathResults = PathLog.None;
		
		GameRoot.Loader.ProcessNewChunk(this);
		
		RenderSettings.ambientLight = ambientColor;
		RenderSettings.ambientSkyColor = ambientColor;
		RenderSettings.ambientEquatorColor = ambientColor;
		RenderSettings.ambientGroundColor = ambientColor;
		RenderSettings.ambientIntensity = ambientIntensity;
		
		if(SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2 ||
			SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3 ||
			SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGL2)
		{
			// On these graphics APIs the lighting is dimmed: ambientIntensity 1 becomes 0.8, and a
			// sun at intensity 1 becomes 0.6.
			RenderSettings.ambientIntensity = ambientIntensity * 0.8f;
			
			if(sun != null)
				sun.intensity = sun.intensity * 0.6f;
		}
		
		Camera main = Camera.main;
		if(main != null)
		{
			CameraCulling culling = main.GetComponent<CameraCulling>();
			if(culling != null)
			{
				var settings = GameRoot.Quality.currentQualitySettings;
				
				// Each distance takes this chunk's override only when doOverride is set and the
				// override is nonzero; for example, an override closeDistance of 0 keeps the
				// quality setting's value. Fog and shadows always come from the current quality
				// settings.
				var newSettings = new QualityManager.QualitySetting
					{
						closeDistance = (overrideSettings.closeDistance != 0 && doOverride) ? overrideSettings.closeDistance : settings.closeDistance,
						middleDistance = (overrideSettings.middleDistance != 0 && doOverride) ? overrideSettings.middleDistance : settings.middleDistance,
						farDistance = (overrideSettings.farDistance != 0 && doOverride) ? overrideSettings.farDistance : settings.farDistance,
						backgroundDistance = (overrideSettings.backgroundDistance != 0 && doOverride) ? overrideSettings.backgroundDistance : settings.backgroundDistance,
						
						showFog = settings.showFog,
						showShadows = settings.showShadows,
						
					};
					
				culling.UpdateQuality(newSettings);
			}
		}
	}
	
	/// <summary>
	/// Wraps a spawner array so that Unity can serialize the outer threatSetup array of arrays.
	/// </summary>
	[Serializable]
	public class ThreatSetup
	{
		public MobSpawner[] spawners;
	}
}
