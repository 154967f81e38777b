using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class ChartboostAdManager : AdManager {

	bool frozen;

	Dictionary<string, object> _emptyMetadata;

	public ChartboostAdManager(Neuron parent, CreationParameters parameters)
		: base(parent, parameters) {
		init();
	}

	public override void init() {

		if( ! GameFacade.DO_ENABLE_ADS ) {
			initialised = true;
			return;
		}

		base.init();

		Debug.Log("Initialise Chartboost");

		string config = "/config/chartboost";
	
		#if UNITY_ANDROID
		config = "/config/chartboostAndroid";
		#elif UNITY_IPHONE
		config = "/config/chartboostIOS";
		#elif UNITY_STANDALONE_OSX
		config = "/config/chartboostOSX";
		#endif

		var config_neuron = tryGetNeuron( config );
		if( config_neuron != null ) {

			string id = config_neuron.getNeuron("APP_ID").Value.String;
			string sig = config_neuron.getNeuron("APP_Signature").Value.String;

			Debug.Log("CHARTBOOST: " + id);

			ChartboostAndroid.init(id, sig, true);
			_emptyMetadata = new Dictionary<string, object>();
			initialised = true;
		} else {
			Debug.LogError("CHARTBOOST: NULL");
		}
	}

	public override bool Frozen {
		get {
			return frozen;
		}
		set {
			if( initialised && frozen != value ) {
				if( frozen ) {
					Debug.Log("Ad Manager: UnFreeze");
				} else {
					Debug.Log("Ad Manager: Freeze");
				}
			}
			frozen = value;
		}
	}

	public override void cacheInterstitial(Neuron location) {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.cacheInterstitial(location.Value.String);
	}

	public override void showInterstitial(Neuron location) {
		if( ! initialised ) {
			return;
		}
		Debug.Log("CHARTBOOST: " + location.Value.String);
		ChartboostAndroid.showInterstitial(location.Value.String);
	}

	public override void showMoreApps() {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.showMoreApps();
	}

	public override void cacheMoreApps() {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.cacheMoreApps();
	}

	public override void trackEvent(string eventIdentifier) {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.trackEvent(eventIdentifier, 0d, _emptyMetadata);
	}

	public override void trackEventWithMetadata(string eventIdentifier, Dictionary<string, object> metadata) {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.trackEvent(eventIdentifier, 0d, metadata);
	}

	public override void trackEventWithValue(string eventIdentifier, float value) {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.trackEvent(eventIdentifier, value, _emptyMetadata);
	}

	public override void trackEventWithValueAndMetadata(string eventIdentifier, float value, Dictionary<string, object> metadata) {
		if( ! initialised ) {
			return;
		}
		ChartboostAndroid.trackEvent(eventIdentifier, value, metadata);
	}
}
