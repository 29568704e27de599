/*
 * Applies a quality setting to the attached camera's far plane, per-layer cull distances, fog and
 * sun shadows. It follows the quality manager's change event while enabled, or uses the inspector
 * setup when that manager is off or absent.
 */
using UnityEngine;

public class CameraCulling : MonoBehaviour {
	public QualityManager.QualitySetting manualSetup;
	public Light sun;
	public bool useQualityManager = true;
	
	void OnEnable(){
		if(useQualityManager && GameRoot.isInitalized){
			GameRoot.Quality.onQualityAdjusted += GameRoot_Quality_onQualityAdjusted;
			UpdateQuality(GameRoot.Quality.currentQualitySettings);
		}else{
			UpdateQuality(manualSetup);
		}
	}

	void OnDisable(){
		if(GameRoot.isInitalized){
			// Unsubscribing does nothing harmful when manualSetup was used and no handler was ever
			// added.
			GameRoot.Quality.onQualityAdjusted -= GameRoot_Quality_onQualityAdjusted;
		}
	}
	
	void GameRoot_Quality_onQualityAdjusted (QualityManager.QualitySetting settings)
	{
		UpdateQuality(settings);
	}

	public void UpdateQuality(QualityManager.QualitySetting settings){
		// Unity expects one entry per layer (32). Layers left at 0 fall back to farClipPlane.
		var distances = new float[32];
		
		distances[0] = settings.farDistance;
		distances[19] = settings.backgroundDistance;
		distances[20] = settings.closeDistance;
		distances[21] = settings.middleDistance;
		distances[22] = settings.farDistance;
		distances[23] = settings.backgroundDistance;
				
		Camera myCamera = GetComponent<Camera>();
		myCamera.farClipPlane = settings.backgroundDistance;
		myCamera.layerCullDistances = distances;

		RenderSettings.fog = settings.showFog;
		
		if(sun != null){
			sun.shadows = settings.showShadows ? LightShadows.Hard : LightShadows.None;
		}
	}
}
