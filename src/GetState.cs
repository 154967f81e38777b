/*
 * Fetches the saved state for one stage and difficulty. It answers from the shared in-memory cache
 * when that holds non-empty data, and otherwise goes through the base class's token-then-request
 * path. A server answer is cached for later calls.
 */
using System.Collections.Generic;
using DeepThought;

/**
 * Use this class to get the state.
 */
public class GetState : AStateServiceRequest
{
	public GetState (LUFConfig _config, int stage, int difficulty) 
	{
		Dictionary<string, string> header = new Dictionary<string, string> ();
		header.Add ("stage", stage.ToString ());
		header.Add ("difficulty", difficulty.ToString ());
		
		create (_config, "getstate", header, string.Empty);
	}
	
	public override void execute ()
	{
		UnityEngine.Debug.Log ("GetState");
		
		// Stage and difficulty are parsed back from the header strings that the constructor wrote.
		string cachedGetState = retrieveCachedState (int.Parse (request.Header ["stage"]), int.Parse (request.Header ["difficulty"]));
		// A cache hit builds a success response shaped like a server reply with a data child and
		// calls only the success listener. An empty cached string counts as a miss.
		if (cachedGetState != null && cachedGetState != string.Empty)
		{
			data = cachedGetState;
			StateServiceEventData response = new StateServiceEventData (null, string.Empty, "<root method=\"getstate\"/>");
			response.responseIsDeepThoughtXML = true;
			response.addChild ("data", cachedGetState);
			if (responseSuccessEvent != null)
			{
				responseSuccessEvent (response);
			}
		}
		else
		{
			base.execute ();
		}
	}

	protected override void ResponseSuccess (Neuron eData)
	{
		data = eData.getChild ("data", true).Text;
		AStateServiceRequest.cacheState (int.Parse (request.Header ["stage"]), int.Parse (request.Header ["difficulty"]), data);
		base.ResponseSuccess (eData);
	}

	public string GetStateString
	{
		get { return data; }
	}
	
}
