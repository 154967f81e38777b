using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// the AdManager is a base class to manage the display 
/// of as many/few different types of ad as needs be
/// 
/// it is intended that there are multiple managers each 
/// handling a particular type of ad (not provider)
/// </summary>
public class AdManager : Neuron {

	/// <summary>
	/// Every shown subclass checks this before acting on a request.
	/// </summary>
	protected bool initialised;

	public AdManager(Neuron parent, CreationParameters parameters)
		: base(parent, parameters) {

		Debug.Log("Initialise Ad Manager" + getName());

		// Virtual call: the subclass override runs here, before the subclass constructor body.
		init();
	}

	public bool isInitialised {
		get {
			return initialised;
		}
	}

	public virtual bool Frozen { get; set; }

	/// <summary>
	/// Init this instance.
	/// </summary>
	public virtual void init() {

		initialised = true;
	}

	/// <summary>
	/// A request as been sent to display an interstitial 
	/// at the given location
	/// 
	/// At this point the ad should be cached and ready to 
	/// be displayed instantly
	/// </summary>
	/// <param name="location">Location.</param>
	public virtual void cacheInterstitial( Neuron location) {
	}

	/// <summary>
	/// showInterstitial the specified location.
	/// </summary>
	/// <param name="location">Location.</param>
	public virtual void showInterstitial(Neuron location) {
	}

	/// <summary>
	/// Defaults do nothing, so a subclass overrides only the requests its provider handles.
	/// </summary>
	public virtual void cacheMoreApps() {
	}
	
	public virtual void showMoreApps() {
	}

	public virtual void trackEvent(string eventIdentifier) {
	}

	public virtual void trackEventWithMetadata(string eventIdentifier, Dictionary<string, object> metadata) {
	}

	public virtual void trackEventWithValue (string eventIdentifier, float value) {
	}

	public virtual void trackEventWithValueAndMetadata(string eventIdentifier, float value, Dictionary<string, object> metadata) {
	}

}
