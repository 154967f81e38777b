/*
 * Fans each ad request out to every configured AdManager child. init collects the managers under
 * AdManagers. Each cache or show call then looks up a location name in the locations neuron and
 * passes the found neuron to every manager in list order, while tracking calls forward their
 * arguments unchanged. When ads are disabled or no managers are configured, the list stays empty
 * and every call does nothing. The facade registers itself with Facades only after init has built
 * the list.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Ad facade.
/// Provides shortcut functions for calling other specified 
/// </summary>
public class AdFacade : Neuron {
	
	Neuron locations;
	/// <summary>
	/// Stays empty unless the AdManagers node exists and ads are enabled; the forwarding methods
	/// rely on that to become no-ops.
	/// </summary>
	List<AdManager> AdManagers = new List<AdManager>();

	public AdFacade(Neuron parent, CreationParameters parameters)
		: base(parent, parameters) {

		init();
		Facades<AdFacade>.Register(this);
	}

	public static void StaticInitialise() {
		NeuronFactoryStore.add<AdManager>("AdManagers");
		NeuronFactoryStore.add<DebugAdManager>("DebugAdManager");
		NeuronFactoryStore.add<ChartboostAdManager>("ChartboostAdManager");
		NeuronFactoryStore.add<AdFacade>("AdFacade");
	}

	public void init() {
		locations = getNeuron("locations");

		Neuron adManagers = tryGetNeuron("AdManagers");
		if( adManagers == null ) {
			Debug.LogWarning( "No managers defined in Ad Facade." );
			return;
		}
		// Checked after the managers node lookup, so a missing node still warns even when ads are
		// off.
		if( ! GameFacade.DO_ENABLE_ADS ) {
			return;
		}
		foreach( Neuron manager in adManagers ) {
			AdManagers.Add( manager as AdManager );
		}
	}

	Neuron GetLocation(string location) {
		Neuron l = locations.tryGetNeuron(location);
		// An unknown name warns and yields null, so callers skip every manager instead of passing
		// on a null location.
		if( l == null ) {
			Debug.LogWarning( string.Format("unknown location '{0}'", location) );
			return null;
		}
		return l;
	}
	
	public void cacheInterstitial(string location) {
		Neuron l = GetLocation(location);
		if( l == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.cacheInterstitial( l );
		}
	}
	
	public void showInterstitial(string location) {
		Neuron l = GetLocation(location);
		if( l == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.showInterstitial( l );
		}
	}

	public void cacheMoreApps() {
		foreach( AdManager manager in AdManagers ) {
			manager.cacheMoreApps( );
		}
	}

	public void showMoreApps() {
		foreach( AdManager manager in AdManagers ) {
			manager.showMoreApps( );
		}
	}
	
	public void trackEvent(string eventIdentifier) {
		// A null identifier is dropped here, and in each tracking method below, before any manager
		// sees it; metadata is passed on as given.
		if( eventIdentifier == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.trackEvent( eventIdentifier );
		}
	}
	
	public void trackEventWithMetadata(string eventIdentifier, Dictionary<string, object> metadata) {
		if( eventIdentifier == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.trackEventWithMetadata( eventIdentifier, metadata );
		}
	}
	
	public void trackEventWithValue(string eventIdentifier, float value) {
		if( eventIdentifier == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.trackEventWithValue( eventIdentifier, value );
		}
	}
	
	public void trackEventWithValueAndMetadata(string eventIdentifier, float value, Dictionary<string, object> metadata) {
		if( eventIdentifier == null ) {
			return;
		}
		foreach( AdManager manager in AdManagers ) {
			manager.trackEventWithValueAndMetadata( eventIdentifier, value, metadata );
		}
	}
}
