/*
 * Checks sign-in state by sending the given authentication cookie and reporting any successful
 * reply through the signed-in listener.
 */
using DeepThought;

public class IsUserSignedIn : AStateServiceRequest
{
	private const string COMMAND = "isuserloggedin";

	public IsUserSignedIn (LUFConfig _config, string authenticationCookie)
	{
		create (_config, COMMAND, null, string.Empty);	
		_authenticationCookie = authenticationCookie;

		if (LEGOIDFacade.DO_DEBUG)
		{
			UnityEngine.Debug.LogWarning ("isuserloggedin " + _config.getName () + " " + _config.url + " " + _config.iv_ID);
		}
	}

	/// <summary>
	/// Bypasses the base execute, so no token is fetched even though the null method config leaves
	/// the token flag set.
	/// </summary>
	public override void execute ()
	{
		request.authenticationCookie = _authenticationCookie;
		request.startRequest (Config.encryption);
	}

	protected override void ResponseSuccess (Neuron eData)
	{
		fireUserIsLoggedIn (eData);
	}
}
