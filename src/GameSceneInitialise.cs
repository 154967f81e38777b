using UnityEngine;

/// <summary>
/// Starts the screen flow, then sets the save key, then loads the game. The load has to come after
/// the key.
/// </summary>
public class GameSceneInitialise : MonoBehaviour
{
	public string titleSaveKey = "kickoff2012"; // This is the the locatino PlayerPrefs used by each application. Different titles for differnet applications
	
	
	// Use this for initialization
	public void Initialise ()
	{
		// Without a FlowLoader the screen flow is skipped, but the frame rate, save key and load
		// still run.
		FlowLoader flowLoader = GetComponent("FlowLoader") as FlowLoader;
		if (flowLoader != null)
		{
			// Start the Neurons that represent the Screens in the application
			flowLoader.Initialise();
			
			// Start the synapse that tells the GUILayoutFacade to display the current screen during a location change. Other Neurons could also have a Synapse telling them to change Neurons
			Facades<FlowFacade>.Instance.AddLocationChangeTarget(Facades<GUILayoutFacade>.Instance);
			
			// Change the flow to the first location
			flowLoader.SetStartLocation();
		}
		
		Application.targetFrameRate = 60;
		
		if (Debug.isDebugBuild)
		{
			Debug.Log("Setting title save key to "+titleSaveKey);
		}
		
		// Must be set before LoadGame below, so the load runs with this title's key.
		SaveDataFacade.TITLE_SAVE_KEY = titleSaveKey;

		Facades<BrainUserAccountFacade>.Instance.LoadGame();
	}
	
	public void ClearPlayerPrefs()
	{
		// Removes every PlayerPrefs entry for the application, not only those under titleSaveKey.
		PlayerPrefs.DeleteAll();
		Debug.Log("GameSceneInitialise: Player Prefs cleared.");
	}
}
