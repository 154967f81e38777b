/*
 * Each key is the exact XML element name or type key that NeuronFactoryStore.create looks up, and
 * adding a key twice keeps the later type. Registration alone builds nothing: create still returns
 * a plain Neuron while applicationFactory is null.
 */
using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Registers the core node types, and the application types that no facade registers itself,
	/// then runs the facades' static initialisers. A subclass sets applicationFactory first.
	/// </summary>
	public class DeepThoughtApplicationBinder : MonoBehaviour
	{
		/// <summary>
		/// Must run before any XML is turned into nodes, since an unregistered key silently yields
		/// a plain Neuron instead of the typed one.
		/// </summary>
		protected virtual void BindApplicationNeurons()
		{
			NeuronFactoryStore.add<Neuron>("Neuron");
			NeuronFactoryStore.add<Neuron>("default");
			// "node" is DEFAULT_KEY, the key addChild and CreateNode use, so children added in
			// code come through this entry too.
			NeuronFactoryStore.add<Neuron>("node");
			// Relay.Connect creates relays by the lowercase key "relay", so this spelling must
			// match.
			NeuronFactoryStore.add<Relay>("relay");
			NeuronFactoryStore.add<Synapse>("Synapse");
			NeuronFactoryStore.add<Sequence>("Sequence");
			NeuronFactoryStore.add<TimelineNeuron>("TimelineNeuron");
			NeuronFactoryStore.add<TimelineCarousel>("TimelineCarousel");
			NeuronFactoryStore.add<XMLLoader>("XMLLoader");
			NeuronFactoryStore.add<EncryptedNeuron>("EncryptedNeuron");
			NeuronFactoryStore.add<StatNeuron>("StatNeuron");
			NeuronFactoryStore.add<EncryptedStatNeuron>("EncryptedStatNeuron");
			NeuronFactoryStore.add<VectorNeuron>("VectorNeuron");
			NeuronFactoryStore.add<TransformNeuron>("TransformNeuron");
			NeuronFactoryStore.add<SignalProcessorNeuron>("SignalProcessorNeuron");
			NeuronFactoryStore.add<DeepThoughtRoot>("DeepThoughtRoot");
			NeuronFactoryStore.add<DtUplink.UplinkFacade>("UplinkFacade");

			// Application types built by the application factory that register nowhere else
			NeuronFactoryStore.add<GUILayoutFacade>("GUILayoutFacade");
			NeuronFactoryStore.add<GUIRenderFacade>("GUIRenderFacade");
			NeuronFactoryStore.add<FlowFacade>("FlowFacade");
			NeuronFactoryStore.add<SaveDataFacade>("SaveDataFacade");
			NeuronFactoryStore.add<UserAccountFacade>("UserAccountFacade");
			NeuronFactoryStore.add<AchievementsFacade>("AchievementsFacade");
			NeuronFactoryStore.add<StatisticsFacade>("StatisticsFacade");
			NeuronFactoryStore.add<RequirementNode>("RequirementNode");
			NeuronFactoryStore.add<AchievementNode>("AchievementNode");
			NeuronFactoryStore.add<BuildNumberWeb>("BuildNumberWeb");
			NeuronFactoryStore.add<TrackingFacade>("TrackingFacade");
			NeuronFactoryStore.add<AnalyticsTracker>("AnalyticsTracker");
			NeuronFactoryStore.add<DebugTracker>("DebugTracker");
			NeuronFactoryStore.add<FlurryTracker>("FlurryTracker");
			NeuronFactoryStore.add<GaTracker>("GaTracker");

			// These calls come after the registrations, so every key above is in place when they
			// run.
			GUILayoutFacade.StaticInitialise();
			GUIRenderFacade.StaticInitialise();
			LocalisationFacade.StaticInitialise();
			AdFacade.StaticInitialise();

			Debug.Log("Core Neurons added to Neuron Factory");
		}
	}
}
