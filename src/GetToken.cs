/*
 * Requests a token and username, sending the authentication cookie with the request. An empty
 * username is reported as not signed in instead of as success.
 */
using DeepThought;

public class GetToken : AStateServiceRequest
{
	public static bool UseTestUser = false;
	public string authenticationCookie;
	
	public GetToken (LUFConfig _config)
	{				
		create (_config, "gettoken", null, string.Empty);	

		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.LogWarning ("gettoken " + _config.getName () + " " + _config.url + " " + _config.iv_ID);
		}
	}

	/// <summary>
	/// Overrides the base execute so the request is sent directly, with no token step, after the
	/// cookie is copied in.
	/// </summary>
	public override void execute ()
	{
		UnityEngine.Debug.Log ("GetToken");
		request.authenticationCookie = authenticationCookie;
		request.startRequest (Config.encryption);
	}

	protected override void ResponseSuccess (Neuron eData)
	{

		data = eData.getChild("token", true).Text;
		string username = eData.getChild("username", true).Text;
		
		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.LogWarning("token username [" + username + "], token received [" + !string.IsNullOrEmpty(data) + "]");
		}
		
		if (username.Length == 0) 
		{
			fireUserNotLoggedIn(eData);
		} 
		else 
		{
			base.ResponseSuccess(eData);
		}
	}
}
