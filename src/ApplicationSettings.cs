/*
 * Holds service settings. A few static values are used directly, while the state service,
 * encryption and friend endpoint settings are per-instance fields that static properties expose
 * through one lazily created shared instance. Each static property reads its field on every
 * access, so changing a field on Instance changes what the property returns from then on.
 */
using System.Xml.XPath;
using UnityEngine;

/**
 * Application constants.
 */
public class ApplicationSettings
{
	public static bool DO_DEBUG;
	/// <summary>
	/// It is public, so assigning it directly replaces the instance that createInstance and every
	/// static property return.
	/// </summary>
	public static ApplicationSettings _instance;
	public static string Cookie = string.Empty;
	public static string XML_HEADER = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
	public static string XML_ROOTNAME = "root";
	public static string STATESERVICE_XOR_KEY = "YOUR_STATESERVICE_XOR_KEY";
	public static bool FRIENDS_IS_ENCRYPTED = true;

	// state service
	public string gameId = "57";
	public string codeValidationURL = "http://validation.example/ValidateCode.ashx/";
	public string ssURL   = "http://statestore.example/hiscore/shared.asmx?op=SharedInfo";
	public string soapHost  = "statestore.example";
	public string soapMethod  = "SharedInfo";
	public string soapMethodXMLns  = "http://tempuri.org/";
	public string soapAction  = "http://tempuri.org/SharedInfo";

	// Friends
	#region Friends
	public string friendsEncryptionKey = "YOUR_FRIENDS_ENCRYPTION_KEY";
	public string friendsInitializationVector = "YOUR_FRIENDS_IV";
	public string tokenUrl = "http://social.example/CurrencyService.ashx/token";
	public string balanceUrl = "http://social.example/CurrencyService.ashx/balance";
	public string depositUrl = "http://social.example/CurrencyService.ashx/deposit";
	public string withdrawUrl = "http://social.example/CurrencyService.ashx/withdraw";
	public string friendshipUrl = "http://social.example/FriendshipService.ashx/gamefriendshiplist";
	#endregion
	
	// get only properties (singleton)
	#region State Service
	public static string STATESERVICE_GAME_ID
	{
		get { return Instance.gameId; }
	}
	public static string STATESERVICE_URL
	{
		get { return Instance.ssURL; }
	}
	public static string CODE_VALIDATION_URL
	{
		get { return Instance.codeValidationURL; }
	}
	public static string STATESERVICE_SOAP_HOST
	{
		get { return Instance.soapHost; }
	}
	public static string STATESERVICE_SOAP_METHOD
	{
		get { return Instance.soapMethod; }
	}
	public static string STATESERVICE_SOAP_METHOD_XMLNS
	{
		get { return Instance.soapMethodXMLns; }
	}
	public static string STATESERVICE_SOAP_ACTION
	{
		get { return Instance.soapAction; }
	}
	#endregion
	#region Encryption
	public static string FRIENDS_ENCRYPTION_KEY
	{
		get { return Instance.friendsEncryptionKey; }
	}
	public static string FRIENDS_INITIALIZATION_VECTOR
	{
		get { return Instance.friendsInitializationVector; }
	}
	#endregion
	#region Friend endpoints
	public static string TOKEN_URL
	{
		get { return Instance.tokenUrl; }
	}
	public static string BALANCE_URL
	{
		get { return Instance.balanceUrl; }
	}
	public static string DEPOSIT_URL
	{
		get { return Instance.depositUrl; }
	}
	public static string WITHDRAW_URL
	{
		get { return Instance.withdrawUrl; }
	}
	public static string FRIENDSHIP_URL
	{
		get { return Instance.friendshipUrl; }
	}
	#endregion

	/// <summary>
	/// Every access goes through createInstance, so the first read of any static setting creates
	/// the instance with the field defaults shown here.
	/// </summary>
	public static ApplicationSettings Instance
	{
		get { return createInstance (); }
	}

	/// <summary>
	/// Builds the instance only while _instance is null and returns that same object afterwards.
	/// </summary>
	public static ApplicationSettings createInstance ()
	{
		if (_instance == null) {
			_instance = new ApplicationSettings ();
		}
		return _instance;
	}
}
