/*
 * Stands in for a real ad network by logging each request instead of showing ads. init reads the
 * optional logInRelease flag. The private Log and LogWarning helpers print only when that flag is
 * set or the build is a debug build, so a release build without the flag stays silent. Each
 * request method returns early until initialised is set.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class DebugAdManager : AdManager {

	bool logInRelease;

	bool frozen;

	public DebugAdManager(Neuron parent, CreationParameters parameters)
		: base(parent, parameters) {
		// init runs twice: the base constructor's virtual call already reached this override, and
		// this call repeats it with the same configuration.
		init();
	}

	public override void init() {

		base.init();

		var logInReleaseNode = tryGetNeuron("logInRelease");

		// False when the node is missing, so release logging is opt-in.
		logInRelease = logInReleaseNode != null && logInReleaseNode.Value.Bool;

		Debug.Log("Initialise Debug Ad Manager: release logging? > " + logInRelease);


		initialised = true;
	}

	void Log(string log) {
		if( logInRelease || Debug.isDebugBuild ) {
			Debug.Log( log );
		}
	}

	void LogWarning(string log) {
		if( logInRelease || Debug.isDebugBuild ) {
			Debug.LogWarning( log );
		}
	}

	public override bool Frozen {
		get {
			return frozen;
		}
		set {
			if( initialised && frozen != value ) {
				// frozen still holds the old value here, so true means the change is to unfrozen.
				if( frozen ) {
					Log("Ad Manager: UnFreeze");
				} else {
					Log("Ad Manager: Freeze");
				}
			}
			frozen = value;
		}
	}

	public override void cacheInterstitial(Neuron location) {

		if( ! initialised ) {
			return;
		}

		string l = location.Value.String;
		// A location neuron with no string value is reported by its neuron name, and no cache
		// request is logged.
		if( l == null ) {
			LogWarning( string.Format("Ad Manager: Cache ad '{0}' has no location", location.getName()));
			return;
		}

		Log( string.Format("Ad Manager: Cache ad '{0}' ", l ));
	}

	public override void showInterstitial(Neuron location) {

		if( ! initialised ) {
			return;
		}

		string l = location.Value.String;
		if( l == null ) {
			LogWarning( string.Format("Ad Manager: Show ad '{0}' has no location", location.getName()));
			return;
		}

		Log( string.Format("Ad Manager: Show ad '{0}' ", l ));
	}

	public override void showMoreApps() {

		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Show more apps") );
	}

	public override void cacheMoreApps() {

		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Cache more apps") );
	}

	public override void trackEvent(string eventIdentifier) {
		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Track event '{0}' ", eventIdentifier) );
	}

	public override void trackEventWithMetadata(string eventIdentifier, Dictionary<string, object> metadata) {
		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Track event with metadata '{0}' ", eventIdentifier) );
	}

	public override void trackEventWithValue(string eventIdentifier, float value) {
		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Track event with value '{0}' '{1}'", eventIdentifier, value) );
	}

	public override void trackEventWithValueAndMetadata(string eventIdentifier, float value, Dictionary<string, object> metadata) {
		if( ! initialised ) {
			return;
		}

		Log( string.Format("Ad Manager: Track event with value and metadata '{0}' '{1}'", eventIdentifier, value) );
	}
}
