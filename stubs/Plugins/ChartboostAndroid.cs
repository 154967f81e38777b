// Stand-in for the Chartboost ad plug-in: it logs each call and caches and shows nothing.
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostAndroid
{
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost stand-in: init " + appId);
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("Chartboost stand-in: nothing cached for " + location);
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("Chartboost stand-in: nothing shown for " + location);
	}

	public static void cacheMoreApps()
	{
		Debug.Log("Chartboost stand-in: nothing cached for more apps");
	}

	public static void showMoreApps()
	{
		Debug.Log("Chartboost stand-in: nothing shown for more apps");
	}

	/// <summary>
	/// The metadata is dropped here and only the name and value are logged; the plug-in would send
	/// the event.
	/// </summary>
	public static void trackEvent(string eventIdentifier, double value, Dictionary<string, object> metadata)
	{
		Debug.Log("Chartboost stand-in: event " + eventIdentifier + " " + value);
	}
}
