/*
 * Saves data for one stage and difficulty by sending the save string as the request body through
 * the base token-then-request path.
 */
using System.Collections.Generic;
using DeepThought;

/**
 * Use this class to save the state.
 */
public class SaveState : AStateServiceRequest
{
	private string mainSaveDataString;

	public SaveState (LUFConfig _config, string saveDataString, int stage, int difficulty) 
	{
		mainSaveDataString = saveDataString;
		Dictionary<string, string> header = new Dictionary<string, string> ();
		header.Add ("stage", stage.ToString ());
		header.Add ("difficulty", difficulty.ToString ());		
		
		create (_config, "savestate", header, saveDataString);
	}

	protected override void ResponseSuccess (Neuron eData)
	{
		// Caches the string that was sent, not the server reply, so a later GetState for the same
		// pair is answered locally.
		AStateServiceRequest.cacheState (int.Parse (request.Header ["stage"]), int.Parse (request.Header ["difficulty"]), mainSaveDataString);
		base.ResponseSuccess (eData);
	}

	protected override void destroyUnprogressedPart ()
	{
		base.destroyUnprogressedPart ();
		mainSaveDataString = string.Empty;
	}
}
