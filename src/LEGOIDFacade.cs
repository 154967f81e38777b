using System.Text.RegularExpressions;
using DeepThought;
using LUFAPI.net.stateservice;
using UnityEngine;

/// <summary>
/// The account service's facade. It resolves the LUFConfig a callback neuron names (its "config"
/// child holds a path from here), runs the state-service requests, and messages each result to the
/// callback as the account facades expect it. The online save is kept in one slot, stage 0 and
/// difficulty 0. Sign-in on the device is the call the config names "mobileSignIn", made for the
/// account in the "account" child; the session it opens is kept by the device's HTTP layer.
/// </summary>
public class LEGOIDFacade : Neuron
{
	public static bool DO_DEBUG = false;

	private const string SIGN_IN_CALL = "mobileSignIn";
	private const int SAVE_STAGE = 0;
	private const int SAVE_DIFFICULTY = 0;

	private const int RESULT_NOT_SIGNED_IN = -1000;
	private const int RESULT_BAD_FORMAT = -1001;
	private const int RESULT_NO_REPLY = -1002;

	private bool _isSignedIn;
	private string _username = string.Empty;

	public LEGOIDFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<LEGOIDFacade>.Register(this);
	}

	public string Username
	{
		get { return _username; }
	}

	public bool isSignedIn
	{
		get { return _isSignedIn; }
	}

	public LUFConfig GetConfigFromNeuron(Neuron callback)
	{
		string configPath = callback.getText("config");
		LUFConfig config = tryGetNeuron(configPath) as LUFConfig;
		if (config == null)
		{
			Debug.LogError("LEGOIDFacade: no config '" + configPath + "' for '" + callback.getName() + "'");
		}
		return config;
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		// The reply of the sign-in call, named after it by ConfiguredRequest; the account facade
		// then checks the new session.
		if (messageItem.getName() == SIGN_IN_CALL)
		{
			UserAccountFacade account = Facades<UserAccountFacade>.Instance;
			account.message(Extensions.CreateMessage(UserAccountFacade.SIGNIN_SUCCESS));
			account.CheckSignIn();
		}
	}

	#region Sign In
	/// <summary>
	/// Answers the caller with USER_SIGNED_IN (with "username") or USER_NOT_SIGNED_IN.
	/// </summary>
	public void CheckSignedIn(Neuron caller, string authCookie)
	{
		IsUserSignedIn request = new IsUserSignedIn(GetConfigFromNeuron(caller), authCookie);
		request.setListeners(null, delegate(Neuron eData) { OnNotSignedIn(caller); }, delegate(Neuron eData) { OnSignedIn(caller, eData); }, null);
		request.execute();
	}

	private void OnSignedIn(Neuron caller, Neuron eData)
	{
		_isSignedIn = true;
		_username = eData.getChild("username", true).Text;

		Neuron signedIn = Extensions.CreateMessage(UserAccountFacade.USER_SIGNED_IN);
		signedIn.addChild("username", _username);
		caller.message(signedIn);
	}

	private void OnNotSignedIn(Neuron caller)
	{
		_isSignedIn = false;
		_username = string.Empty;
		caller.message(Extensions.CreateMessage(UserAccountFacade.USER_NOT_SIGNED_IN));
	}

	public void SignInMobile()
	{
		ConfiguredRequest request = new ConfiguredRequest(this, SIGN_IN_CALL, getText("account"));
		request.setListeners(null, OnSignInFail, null, null);
		request.execute();
	}

	private void OnSignInFail(Neuron eData)
	{
		UserAccountFacade account = Facades<UserAccountFacade>.Instance;
		account.message(Extensions.CreateMessage(UserAccountFacade.SIGNIN_FAIL));
		OnNotSignedIn(account);
	}
	#endregion

	#region Save / Load
	/// <summary>
	/// The state service reports its own errors in a reply that arrives as a success.
	/// </summary>
	private static bool IsError(Neuron eData)
	{
		StateServiceEventData data = eData as StateServiceEventData;
		return data != null && data.ErrorText.Length > 0;
	}

	public void SaveState(SaveDataFacade saveData, Neuron callback)
	{
		StateServiceEvent fail = delegate(Neuron eData) { callback.message(Extensions.CreateMessage(UserAccountFacade.SAVE_STATE_FAIL)); };

		SaveState request = new SaveState(GetConfigFromNeuron(callback), saveData.GetSaveString(), SAVE_STAGE, SAVE_DIFFICULTY);
		request.setListeners(delegate(Neuron eData)
		{
			callback.message(Extensions.CreateMessage(IsError(eData) ? UserAccountFacade.SAVE_STATE_FAIL : UserAccountFacade.SAVE_STATE_SUCCESS));
		}, fail, null, fail);
		request.execute();
	}

	/// <summary>
	/// LOAD_STATE_SUCCESS carries the saved groups under "savedata", which has no children when the
	/// account holds no save yet.
	/// </summary>
	public void LoadState(SaveDataFacade saveData, Neuron callback)
	{
		StateServiceEvent fail = delegate(Neuron eData) { callback.message(Extensions.CreateMessage(UserAccountFacade.LOAD_STATE_FAIL)); };

		GetState request = new GetState(GetConfigFromNeuron(callback), SAVE_STAGE, SAVE_DIFFICULTY);
		request.setListeners(delegate(Neuron eData)
		{
			if (IsError(eData))
			{
				fail(eData);
				return;
			}
			Neuron loaded = Extensions.CreateMessage(UserAccountFacade.LOAD_STATE_SUCCESS);
			Neuron savedata = loaded.addChild("savedata");
			if (!string.IsNullOrEmpty(request.GetStateString))
			{
				savedata.merge(request.GetStateString);
			}
			callback.message(loaded);
		}, fail, null, fail);
		request.execute();
	}
	#endregion

	#region Validate Code
	/// <summary>
	/// Answers the callback with a ValidationResult message: the service's result and points, or
	/// RESULT_NOT_SIGNED_IN, RESULT_BAD_FORMAT (a code is letters and digits) or RESULT_NO_REPLY.
	/// </summary>
	public void RedeemCode(string code, Neuron callback)
	{
		if (!_isSignedIn)
		{
			callback.message(ValidationMessage(RESULT_NOT_SIGNED_IN, 0, "Not signed in"));
			return;
		}
		if (code == null || !Regex.IsMatch(code, "^[A-Za-z0-9]+$"))
		{
			callback.message(ValidationMessage(RESULT_BAD_FORMAT, 0, "Code is in the wrong format"));
			return;
		}

		ValidateCode request = new ValidateCode(code, GetConfigFromNeuron(callback));
		request.setListeners(delegate(Neuron eData)
		{
			callback.message(ValidationMessage((int)eData.getNumber(StateServiceEventData.VALIDATION_RESULT), eData.getNumber(StateServiceEventData.EARNED_POINTS), eData.getText(StateServiceEventData.ERROR_TEXT)));
		}, delegate(Neuron eData)
		{
			callback.message(ValidationMessage(RESULT_NO_REPLY, 0, eData.getText(StateServiceEventData.ERROR_TEXT)));
		});
		request.execute();
	}

	private static Neuron ValidationMessage(int result, float points, string errorText)
	{
		Neuron validation = Extensions.CreateMessage(UserAccountFacade.VALIDATION_RESULT);
		validation.addChild(StateServiceEventData.VALIDATION_RESULT).Number = result;
		validation.addChild(StateServiceEventData.EARNED_POINTS).Number = points;
		validation.addChild(StateServiceEventData.ERROR_TEXT, errorText);
		return validation;
	}
	#endregion
}
