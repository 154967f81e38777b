using UnityEngine;
using System.Collections;

/// <summary>
/// Loads levelName when it receives the OnSignal message, showing its spinner meanwhile, then
/// tells the loading screen that uses it (OnLevelLoaded).
/// </summary>
public class SceneLoader : MonoBehaviour {
	public string levelName;
	public GUIEd_Object loadingSpinner;
	
	private void OnSignal() {
		if (Debug.isDebugBuild) {
			Debug.Log("SceneLoader: Loading scene: " + levelName);
		}
		StartCoroutine(LoadLevel());
	}
	
	IEnumerator LoadLevel() {
		if (loadingSpinner != null) {
			loadingSpinner.isActive = true;
		}
		AsyncOperation levelLoader = Application.LoadLevelAsync(levelName);
		yield return levelLoader;
		
		Object[] loadingScreens = FindObjectsOfType(typeof(ScreenManagerBuildingScreen));
		foreach (Object loadingScreen in loadingScreens) {
			ScreenManagerBuildingScreen buildingScreen = loadingScreen as ScreenManagerBuildingScreen;
			if (buildingScreen.sceneLoader == this) {
				buildingScreen.SendMessage("OnLevelLoaded");
			}
		}
	}
}
