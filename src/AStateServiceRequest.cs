/*
 * Base for state-service calls. A subclass constructor calls create. It puts a
 * StateServiceHTTPRequest component on a GameObject kept across scene loads, routes the
 * component's success and failure callbacks to ResponseSuccess and ResponseFailure, and decides
 * from the call config whether a token is needed. Callers then register listeners with
 * setListeners and call execute. When a token is needed, a GetToken request runs first, and its
 * success copies token and username into the header before the real request starts. A static
 * dictionary shared by every request caches state data by stage and difficulty.
 */
using DeepThought;
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * Use this class to get the state.
 */
public abstract class AStateServiceRequest
{
	protected StateServiceHTTPRequest request;
	/// <summary>
	/// Holds the result text that subclasses extract from a finished call; destroyProgressedPart
	/// clears it.
	/// </summary>
	public string data;
	private static bool isSignedIn = false;
	private static string username = string.Empty;
	protected StateServiceEvent responseSuccessEvent;
	protected StateServiceEvent responseFailureEvent;
	protected StateServiceEvent userSignedInEvent;
	protected StateServiceEvent userNotSignedInEvent;

	// to cache in memory for immediate retrieval when adding more daa.
	protected static Dictionary<string, string> stateDictionary;
	
	// Gets a token and switches the create to a save state.
	private GetToken _tokenRequest;
	private LUFConfig _config;
	/// <summary>
	/// Starts as true; CheckTokenRequirement clears it for GetToken itself and for calls whose
	/// config has a false token child.
	/// </summary>
	private bool _requiresToken = true;
	/// <summary>
	/// Passed to GetToken when a token is fetched. create resets it to null, so a subclass must
	/// assign it after calling create, as IsUserSignedIn does.
	/// </summary>
	protected string _authenticationCookie;

	protected AStateServiceRequest ()
	{
		
	}
	
	/// <summary>
	/// Each subclass constructor calls this before execute. The header may be null only for calls
	/// that never fetch a token, since tokenResponseSuccess writes into it.
	/// </summary>
	protected void create (LUFConfig config, string method, Dictionary<string, string> header, string dataString, Neuron methodConfig = null)
	{
		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.Log ("create request: config '" + config + "' method '" + method + "' dataString '" + dataString + "'");
		}
		GameObject requestObject = new GameObject ();
		// Keeping the object across scene loads lets a pending call finish after a level change.
		GameObject.DontDestroyOnLoad (requestObject);
		requestObject.name = "AStateServiceRequest - " + method;
		request = requestObject.AddComponent<StateServiceHTTPRequest>();
		request.method = method;
		request.Header = header;
		request.dataString = dataString;
		request.methodConfig = methodConfig;
		
		// Assigned after the request exists, so the Config setter also pushes the config into the
		// request.
		Config = config;

		request.CallSuccess += ResponseSuccess;
		request.CallFailed += ResponseFailure;
		
		CheckTokenRequirement (method, methodConfig);

		_authenticationCookie = null;
	}

	private void CheckTokenRequirement (string method, Neuron methodConfig)
	{		
		// GetToken must not require a token itself, otherwise fetching a token would start another
		// GetToken.
		if (this is GetToken) 
		{
			_requiresToken = false;
		}
		else if (methodConfig != null ) 
		{
			Neuron node = methodConfig.tryGetChild("token");
			// Only an explicit false token child turns the token off; a missing child or a true
			// one keeps the default of true.
			if (node != null && node.Boolean == false)
			{
				_requiresToken = false;		
			} 
			else if (LEGOIDFacade.DO_DEBUG)
			{
				Debug.LogWarning("Token setting not found for call node '" + methodConfig.getName () + "'");
			}

			if (LEGOIDFacade.DO_DEBUG)
			{
				Debug.Log ("Created request with call node : method=" + method + ", requiresToken=" + _requiresToken);
			}		
		} 
		else 
		{
			_requiresToken = true;
		}
	}

	/// <summary>
	/// Register callbacks that will be called to handle success and failre events.
	/// </summary>
	/// <param name="successEvent">Success event.</param>
	/// <param name="failureEvent">Failure event.</param>
	public void setListeners (StateServiceEvent successEvent, StateServiceEvent failureEvent, StateServiceEvent signedInEvent, StateServiceEvent notSignedInEvent)
	{
		responseSuccessEvent = successEvent;
		responseFailureEvent = failureEvent;
		userSignedInEvent = signedInEvent;
		userNotSignedInEvent = notSignedInEvent;
	}

	// Requests the state for a given stage
	public virtual void execute ()
	{
		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.Log ("executing...");
		}
		
		// The real request is deferred here: getToken runs first and tokenResponseSuccess starts
		// the request.
		if (_requiresToken)
		{
			UnityEngine.Debug.Log("REQUEST REQUIRES TOKEN");
			getToken();
			return;
		}
		else
		{
			UnityEngine.Debug.Log("REQUEST DOES NOT REQUIRE TOKEN");
			request.startRequest(_config.encryption);
		}
		
	}

	protected virtual void ResponseSuccess (Neuron eData)
	{
		if (responseSuccessEvent != null)
		{
			responseSuccessEvent(eData);
		}
	}

	protected virtual void ResponseFailure (Neuron eData)
	{
		if (responseFailureEvent != null)
		{
			responseFailureEvent(eData);
		}
	}
	

	// Obtains name and token.
	private void getToken ()
	{
		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.Log ("get token...");			
		}
		_tokenRequest = new GetToken (_config);
		_tokenRequest.responseSuccessEvent += tokenResponseSuccess;
		_tokenRequest.responseFailureEvent += tokenResponseFailure;
		// This subscribes the listener held at this moment, so setListeners must be called before
		// execute for a signed-out user to be reported.
		_tokenRequest.userNotSignedInEvent += userNotSignedInEvent;
		_tokenRequest.authenticationCookie = _authenticationCookie;
		_tokenRequest.execute ();
	}

	protected void tokenResponseSuccess (Neuron eData)
	{
		// A token reply with token and username children adds both as header entries, overwriting
		// earlier values, just before the request is sent.
		request.Header["token"] = eData.getChild("token", true).Text;
		request.Header["username"] = eData.getChild("username", true).Text;
		request.startRequest (_config.encryption);
	}

	protected void tokenResponseFailure (Neuron eData)
	{
		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.LogError ("token failure...");
		}
		// A token failure is reported through this request's own failure listener.
		ResponseFailure (eData);
	}

	protected void fireUserIsLoggedIn (Neuron eData)
	{
		if (userSignedInEvent != null)
		{
			userSignedInEvent (eData);
		}
	}

	protected void fireUserNotLoggedIn (Neuron eData)
	{
		if (LEGOIDFacade.DO_DEBUG) 
		{
			UnityEngine.Debug.LogWarning("User not signed in!");
		}
		if (userNotSignedInEvent != null)
		{
			userNotSignedInEvent(eData);
		}
	}


#region Helper functions
	/// <summary>
	/// Reads the header entry that tokenResponseSuccess writes.
	/// </summary>
	public string Token
	{
		get { return request.Header["token"]; }
	}
	/// <summary>
	/// Stores the latest data for a stage and difficulty pair and replaces any earlier entry; the
	/// dictionary is created on first use.
	/// </summary>
	protected static void cacheState (int stage, int difficulty, string saveData)
	{
		if (stateDictionary == null)
		{
			stateDictionary = new Dictionary<string, string> ();
		}
		string key = getStateKey (stage, difficulty);
		if (stateDictionary.ContainsKey(key))
		{
			stateDictionary [key] = saveData;
		}
		else
		{
			stateDictionary.Add (key, saveData);
		}
		
	}

	/// <summary>
	/// Returns null when nothing has been cached yet or the pair has no entry.
	/// </summary>
	protected static string retrieveCachedState (int stage, int difficulty)
	{
		if (stateDictionary == null)
		{
			return null;
		}
		string key = getStateKey (stage, difficulty);
		if (stateDictionary.ContainsKey(key))
		{
			return stateDictionary[key];
		}
		return null;
	}

	/// <summary>
	/// Stage 3 with difficulty 2 gives the key S3D2.
	/// </summary>
	private static string getStateKey (int stage, int difficulty)
	{
		return "S" + stage + "D" + difficulty;
	}

	/// <summary>
	/// Replaces the shared cache with an empty one, so later GetState calls go to the server.
	/// </summary>
	public static void clearCache ()
	{
		stateDictionary = new Dictionary<string, string> ();
	}

	protected virtual void destroyUnprogressedPart ()
	{
		clean ();
	}

	protected virtual void destroyProgressedPart ()
	{
		data = string.Empty;
	}

	protected void clean ()
	{
		request = null;
	}



	public LUFConfig Config
	{
		get{
			return _config;
		}
		// Forwards the config to an existing request, so the request and this object use the same
		// config.
		set {
			_config = value;
			if (request != null)
			{
				request.config = _config;
			}
		}
	}

#endregion
}
