/*
 * Registers the game's neuron types with NeuronFactoryStore under string keys and supplies a
 * factory that builds a neuron from its System.Type. BindApplicationNeurons installs
 * ApplicationFactory first, lets the base binder register the core neurons, then adds the game's
 * own facades and initialises GUIFont with the inspector font list. ApplicationFactory maps a
 * type's short name to a constructor call that takes the parent and the creation parameters.
 * Unmatched names print a warning and produce null.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class GameApplicationBinder : DeepThoughtApplicationBinder 
{
	#region Unity Inspector
	/// <summary>
	/// Font packs set in the Unity inspector and handed to GUIFont.StaticInitialise at the end of
	/// binding.
	/// </summary>
	public List<FontPack> fonts;
	#endregion
	
	public GameApplicationBinder()
	{	
	}
	
	/// <summary>
	/// Assigning applicationFactory before the base call means it is already in place for whatever
	/// the base binding does. The game registrations and the font initialisation run only after the
	/// base has finished.
	/// </summary>
	protected override void BindApplicationNeurons()
	{
		// Register this binder's factory method with the multi-application factory method
		NeuronFactoryStore.applicationFactory = ApplicationFactory;
		// Now bind the core application neurons
		base.BindApplicationNeurons();
		
		// Core Support
		NeuronFactoryStore.add<GameSessionManager>("GameSessionManager");
		
		// Player Data
		NeuronFactoryStore.add<UserInputFacade>("UserInputFacade");
		// Registration keys in this method match the class names, except for LUFConfig.
		NeuronFactoryStore.add<PlayerDataFacade>("PlayerDataFacade");
		NeuronFactoryStore.add<PlayerIncentiveFacade>("PlayerIncentiveFacade");
		NeuronFactoryStore.add<ExpendableItemFacade>("ExpendableItemFacade");
		NeuronFactoryStore.add<LevelSettingsFacade>("LevelSettingsFacade");
		NeuronFactoryStore.add<GameFacade>("GameFacade");
		NeuronFactoryStore.add<ArmourFacade>("ArmourFacade");
		NeuronFactoryStore.add<WeaponFacade>("WeaponFacade");
		NeuronFactoryStore.add<KeyboardShortcuts>("KeyboardShortcuts");
		NeuronFactoryStore.add<ResultsScreen>("ResultsScreen");
		NeuronFactoryStore.add<AudioFacade>("AudioFacade");
		
		// Brain API
		NeuronFactoryStore.add<BrainUserAccountFacade>("BrainUserAccountFacade");
		NeuronFactoryStore.add<BrainPurchaseFacade>("BrainPurchaseFacade");
		NeuronFactoryStore.add<PurchaseFacade>("PurchaseFacade");
		NeuronFactoryStore.add<TermsAndConditionsFacade>("TermsAndConditionsFacade");
		// LUFConfig is stored under the key "config". ApplicationFactory still matches it by its
		// type name, "LUFConfig", because the factory receives the Type rather than the key.
		NeuronFactoryStore.add<LUFConfig>("config");
        
        Debug.Log("Game application Neurons added to Neuron Factory");
        
        // This needs to be created before any fonts are rendering
        GUIFont.StaticInitialise(-1, fonts);
	}
	
	/// <summary>
	/// Matches on Type.Name, which drops the namespace, so DtUplink.UplinkFacade is matched as
	/// "UplinkFacade". Two types sharing a short name in different namespaces would land on the
	/// same case. Every type added in BindApplicationNeurons has a case here, alongside the
	/// framework types.
	/// </summary>
	private Neuron ApplicationFactory(System.Type t, Neuron parent, CreationParameters parameters)
	{
		string typename = t.Name;
		// Stays null for any type without a case, so callers get null rather than an exception.
		Neuron newNeuron = null;
		switch(typename)
		{
			case "Neuron":
				newNeuron = new Neuron(parent, parameters);
			break;
			
			case "GUIObject":
				newNeuron = new GUIObject(parent, parameters);
			break;
			
			case "GUIFont":
				newNeuron = new GUIFont(parent, parameters);
			break;
			
			case "GUIInputButton":
				newNeuron = new GUIInputButton(parent, parameters);
			break;
			
			case "Synapse":
				newNeuron = new Synapse(parent, parameters);
			break;
			
			case "Sequence":
				newNeuron = new Sequence(parent, parameters);
			break;
			
			case "EncryptedNeuron":
				newNeuron = new EncryptedNeuron(parent, parameters);
			break;
			
			case "TimelineNeuron":
				newNeuron = new TimelineNeuron(parent, parameters);
			break;
			
			case "Relay":
				newNeuron = new Relay(parent, parameters);
			break;
			
			case "LocalisationFacade":
				newNeuron = new LocalisationFacade(parent, parameters);
			break;
			
			case "LocalisationNode":
				newNeuron = new LocalisationNode(parent, parameters);
			break;
			
			case "GameSessionManager":
				newNeuron = new GameSessionManager(parent, parameters);
			break;
			
			case "PlayerDataFacade":
				newNeuron = new PlayerDataFacade(parent, parameters);
			break;
			
			case "PlayerIncentiveFacade":
				newNeuron = new PlayerIncentiveFacade(parent, parameters);
			break;
			
			case "ExpendableItemFacade":
				newNeuron = new ExpendableItemFacade(parent, parameters);
			break;
			
			case "LevelSettingsFacade":
				newNeuron = new LevelSettingsFacade(parent, parameters);
			break;
			
			case "GameFacade":
				newNeuron = new GameFacade(parent, parameters);
			break;
			
			case "ArmourFacade":
				newNeuron = new ArmourFacade(parent, parameters);
			break;
			
			case "WeaponFacade":
				newNeuron = new WeaponFacade(parent, parameters);
			break;
			
			case "KeyboardShortcuts":
				newNeuron = new KeyboardShortcuts(parent, parameters);
			break;
			
			case "ResultsScreen":
				newNeuron = new ResultsScreen(parent, parameters);
			break;

			case "AudioFacade":
				newNeuron = new AudioFacade(parent, parameters);
			break;
			
			case "BrainUserAccountFacade":
				newNeuron = new BrainUserAccountFacade(parent, parameters);
			break;
			
			case "BrainPurchaseFacade":
				newNeuron = new BrainPurchaseFacade(parent, parameters);
			break;
			
			case "PurchaseFacade":
				newNeuron = new PurchaseFacade(parent, parameters);
			break;
			
			case "BuildNumberWeb":
				newNeuron = new BuildNumberWeb(parent, parameters);
			break;
			
			case "StatisticsFacade":
				newNeuron = new StatisticsFacade(parent, parameters);
			break;
			
			case "AchievementsFacade":
				newNeuron = new AchievementsFacade(parent, parameters);
			break;
			
			case "UserAccountFacade":
				newNeuron = new UserAccountFacade(parent, parameters);
			break;
			
			case "DeepThoughtRoot":
				newNeuron = new DeepThoughtRoot(parent, parameters);
			break;
			
			case "XMLLoader":
				newNeuron = new XMLLoader(parent, parameters);
			break;
			
			case "UplinkFacade":
				// The only case here built from a namespace-qualified type. Matching still uses
				// its short name.
				newNeuron = new DtUplink.UplinkFacade(parent, parameters);
			break;
			
			case "GUILayoutFacade":
				newNeuron = new GUILayoutFacade(parent, parameters);
			break;
			
			case "GUIRenderFacade":
				newNeuron = new GUIRenderFacade(parent, parameters);
			break;
			
			case "TimelineCarousel":
				newNeuron = new TimelineCarousel(parent, parameters);
			break;
			
			case "VectorNeuron":
				newNeuron = new VectorNeuron(parent, parameters);
			break;
			
			case "TransformNeuron":
				newNeuron = new TransformNeuron(parent, parameters);
			break;
			
			case "SignalProcessorNeuron":
				newNeuron = new SignalProcessorNeuron(parent, parameters);
			break;
			
			case "AdManager":
				newNeuron = new AdManager(parent, parameters);
			break;
			
			case "DebugAdManager":
				newNeuron = new DebugAdManager(parent, parameters);
			break;
			
			// Each ad manager and tracker variant has its own case. This factory builds whichever
			// type it is asked for and does not choose between them.
			case "ChartboostAdManager":
				newNeuron = new ChartboostAdManager(parent, parameters);
			break;
			
			case "AdFacade":
				newNeuron = new AdFacade(parent, parameters);
			break;
			
			case "AnalyticsTracker":
				newNeuron = new AnalyticsTracker(parent, parameters);
			break;
			
			case "DebugTracker":
				newNeuron = new DebugTracker(parent, parameters);
			break;
			
			case "FlurryTracker":
				newNeuron = new FlurryTracker(parent, parameters);
			break;
			
			case "GaTracker":
				newNeuron = new GaTracker(parent, parameters);
			break;
			
			case "TrackingFacade":
				newNeuron = new TrackingFacade(parent, parameters);
			break;

			case "FlowFacade":
				newNeuron = new FlowFacade(parent, parameters);
			break;

			case "LUFConfig":
				newNeuron = new LUFConfig(parent, parameters);
			break;
			
			case "RequirementNode":
				newNeuron = new RequirementNode(parent, parameters);
			break;
			
			case "AchievementNode":
				newNeuron = new AchievementNode(parent, parameters);
			break;
			
			case "SaveDataFacade":
				newNeuron = new SaveDataFacade(parent, parameters);
			break;
			
			case "StatNeuron":
				newNeuron = new StatNeuron(parent, parameters);
			break;
			
			case "EncryptedStatNeuron":
				newNeuron = new EncryptedStatNeuron(parent, parameters);
			break;
			
			// Like every case here, this needs the exact short class name as its label. A misspelt
			// label silently falls through to the default case.
			case "LEGOIDFacade":
				newNeuron = new LEGOIDFacade(parent, parameters);
			break;

			case "GUIScreenDock":
				newNeuron = new GUIScreenDock(parent, parameters);
			break;

			case "GUILoader":
				newNeuron = new GUILoader(parent, parameters);
			break;

			case "GUIScrollArea":
				newNeuron = new GUIScrollArea(parent, parameters);
			break;

			case "GUIDragger":
				newNeuron = new GUIDragger(parent, parameters);
			break;

			case "UserInputFacade":
				newNeuron = new UserInputFacade(parent, parameters);
			break;

			case "TermsAndConditionsFacade":
				newNeuron = new TermsAndConditionsFacade(parent, parameters);
			break;
			
			// A new neuron type needs both an add call in BindApplicationNeurons and a case here.
			// Without the case, creating it returns null after this warning.
			default:
				System.Console.WriteLine("Warning: Could not find specific creator for type " + typename);
			break;
		}// Of switch by type
		return newNeuron;
	}
}
