using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the specified level when it receives the OnSignal message.
/// </summary>
public class AdditiveSceneLoader : MonoBehaviour 
{	
	public string levelName;
	public SignalSender onLoadComplete;
	
	private void OnSignal()
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Adding scene: " + levelName);
		}
		StartCoroutine(LoadLevel());
	}	
	
	IEnumerator LoadLevel() 
	{
		AsyncOperation levelLoader = Application.LoadLevelAdditiveAsync(levelName);
		yield return levelLoader;
		// Fires only once the additive load has finished. Each OnSignal starts another load,
		// adding the scene again.
		onLoadComplete.SendSignals(this);
	}	
}
