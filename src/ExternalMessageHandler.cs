using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's bridge to the device: native alerts, the busy spinner, the connection check and the
/// HTTP calls of UnityUrlRequest. The device answers an alert by sending OnAlertAccepted or
/// OnAlertRefused to this object by name.
/// </summary>
public class ExternalMessageHandler : MonoBehaviour
{
	/// <summary>
	/// One button of an alert: its label (null for no button) and what it does.
	/// </summary>
	public class UserNotificationButton
	{
		public UserNotificationCallback callback;
		public string name;
	}

	private static ExternalMessageHandler _instance;
	private static bool _spinnerShown;

	public string connectionCheckUrl = "http://127.0.0.1:47311/";

	public UserNotificationButton userNotificationCallback_accept = new UserNotificationButton();
	public UserNotificationButton userNotificationCallback_refuse = new UserNotificationButton();

	private bool _alertShown;

	public static ExternalMessageHandler Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	#region Spinner
	/// <summary>
	/// Shows the busy spinner; it stays until the next HideSpinner, however many calls came before.
	/// </summary>
	public static void ShowSpinner()
	{
		if (!_spinnerShown)
		{
			_spinnerShown = true;
			Debug.Log("ExternalMessageHandler: spinner shown");
		}
	}

	public static void HideSpinner()
	{
		if (_spinnerShown)
		{
			_spinnerShown = false;
			Debug.Log("ExternalMessageHandler: spinner hidden");
		}
	}
	#endregion

	#region Alerts
	/// <summary>
	/// Shows the device alert with the labels of the two button slots; a refuse slot without a
	/// label gives an OK-only alert.
	/// </summary>
	public void ShowAlert(string title, string message)
	{
		_alertShown = true;

		string buttons = "[" + userNotificationCallback_accept.name + "]";

		if (userNotificationCallback_refuse.name != null)
		{
			buttons += " [" + userNotificationCallback_refuse.name + "]";
		}

		Debug.Log("ALERT: " + title + " - " + message + " " + buttons);
	}

	public void OnAlertAccepted(string answer)
	{
		CloseAlert(userNotificationCallback_accept);
	}

	public void OnAlertRefused(string answer)
	{
		CloseAlert(userNotificationCallback_refuse);
	}

	private void CloseAlert(UserNotificationButton button)
	{
		if (!_alertShown)
		{
			return;
		}

		_alertShown = false;
		UserAccountFacade.EndExternalUIAction();

		if (button.callback != null)
		{
			button.callback();
		}
	}

	/// <summary>
	/// The OK of the alerts that tell a feature needs the internet.
	/// </summary>
	public static void OnConnectRequestMessage()
	{
		Debug.Log("ExternalMessageHandler: connection request acknowledged");
	}
	#endregion

	#region Network
	/// <summary>
	/// Answers on a later frame whether the connection check address answers; when it does, the
	/// upgrade screen is told the internet is ready, as the device tells it.
	/// </summary>
	public void RequestInternetConnection(OnInternetRequest callback)
	{
		StartCoroutine(CheckConnection(callback));
	}

	private IEnumerator CheckConnection(OnInternetRequest callback)
	{
		WWW www = new WWW(connectionCheckUrl);
		yield return www;

		callback(string.IsNullOrEmpty(www.error));
		if (string.IsNullOrEmpty(www.error))
		{
			ScreenManagerUpgradeScreen.populateProductInfo();
		}
	}

	public void AndroidHttpGet(UnityUrlRequest request)
	{
		string query = Query(request.UrlParams);
		string url = query.Length == 0 ? request.Url : request.Url + (request.Url.Contains("?") ? "&" : "?") + query;
		StartCoroutine(HttpRequest(request, new WWW(url)));
	}

	public void AndroidHttpPost(UnityUrlRequest request)
	{
		StartCoroutine(HttpRequest(request, new WWW(request.Url, Encoding.UTF8.GetBytes(Query(request.UrlParams)))));
	}

	private static string Query(Dictionary<string, string> parameters)
	{
		StringBuilder sb = new StringBuilder();

		foreach (KeyValuePair<string, string> pair in parameters)
		{
			if (sb.Length > 0)
			{
				sb.Append('&');
			}

			sb.Append(System.Uri.EscapeDataString(pair.Key)).Append('=').Append(System.Uri.EscapeDataString(pair.Value ?? string.Empty));
		}

		return sb.ToString();
	}

	private IEnumerator HttpRequest(UnityUrlRequest request, WWW www)
	{
		yield return www;

		if (request == null)
		{
			yield break;
		}

		if (string.IsNullOrEmpty(www.error))
		{
			request.OnAndroidResponseSuccess(www.text);
		}
		else
		{
			request.OnAndroidResponseFail(www.error);
		}
	}
	#endregion
}
