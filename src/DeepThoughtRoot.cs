/*
 * Root neuron that the Unity frame loop drives. Initialise stores the behaviour, builds "tick" and
 * "lateTick" messages and looks up children with those names as relay lists. It then registers
 * itself as a facade and sends an initialise message downward. Update and LateUpdate do nothing
 * until that call returns. Each frame SendRelays walks a list's relay children, kills relays whose
 * target is gone, and skips targets whose "enabled" child is false.
 */
using System.Collections.Generic;

using UnityEngine;



public sealed class DeepThoughtRoot : NeuronEx {

	private const string RELAY_STRING = "relay";
	private const string ENABLED_STRING = "enabled";

    private DeepThoughtBehaviour _deepThoughtBehaviour;

    private DeepThought.Neuron tickMessage;
    private DeepThought.Neuron lateTickMessage;
    private DeepThought.Neuron tickRelayList;
    private DeepThought.Neuron lateTickRelayList;

    private DeepThought.Neuron enabledNeuron;

    public DeepThoughtRoot(DeepThought.Neuron parent, DeepThought.CreationParameters parameters) : base(parent, parameters) {
        
    }

    public DeepThoughtBehaviour DeepThought {
        get {
            return _deepThoughtBehaviour;
        }
    }
    
    public DeepThought.Neuron GetTickRelayList() {
        return this.tickRelayList;
    }
    public DeepThought.Neuron GetLateTickRelayList() {
        return this.lateTickRelayList;
    }

    private bool initialised;

    /// <summary>
    /// Cleared and refilled on every SendRelays call, so it holds only the list currently being
    /// sent.
    /// </summary>
    private List<DeepThought.Neuron> _relays = new List<DeepThought.Neuron>();
    private int lastRelayCount = 0;

    public void Initialise(DeepThoughtBehaviour deepThoughtBehaviour) {
        this._deepThoughtBehaviour = deepThoughtBehaviour;

        this.tickMessage = Extensions.CreateMessage(TICK_STRING);
        this.tickRelayList = this.tryGetChild(TICK_STRING);

        this.lateTickMessage = Extensions.CreateMessage("lateTick");
        this.lateTickRelayList = this.tryGetChild("lateTick");
        
        Facades<DeepThoughtRoot>.Register(this);

        message(Extensions.CreateMessage(INITIALISE_STRING, DOWN_STRING));
        // Set only after the downward initialise message has returned.
        initialised = true;
    }

    public void Update() {
        if (!initialised) return;
        // Logs a warning on every frame for as long as no "tick" child exists.
        if (this.tickRelayList == null) {
            Debug.LogWarning("tick relay root is null. Many things rely on tick.");
            return;
        }

        this.SendRelays(this.tickRelayList, this.tickMessage);
    }

    public void LateUpdate() {
        if (!initialised) return;

        this.SendRelays(this.lateTickRelayList, this.lateTickMessage);
    }
    
    private void SendRelays(DeepThought.Neuron relayRoot, DeepThought.Neuron message) {
        if (relayRoot == null) return;
        // The tick and lateTick lists share this cache, so it is rebuilt from the list being sent.
        this._relays.Clear();

        relayRoot.getChildren(RELAY_STRING, this._relays);
        if (relayRoot.numChildren != lastRelayCount) {
            lastRelayCount = relayRoot.numChildren;
        }

        Relay relay = null;
        DeepThought.Neuron other = null;
        DeepThought.Neuron enabled = null;
        // Iterates over the snapshot taken above, so killing a relay during the walk does not
        // disturb the loop.
        for (int i = this._relays.Count - 1; i >= 0; --i) {

            relay = (Relay)(this._relays[i]);
            other = relay.Reference;

            if (other == null || !other.Alive) {
                relay.kill();
                relay.Dispose();
                continue;
            }

            // A target with no "enabled" child is always sent the message; only an explicit false
            // value skips it.
            enabled = relay.Reference.tryGetChild(ENABLED_STRING);

            if (enabled != null && !enabled.getValue().getBoolean()) {
                continue;
            }
            
            relay.Send(message);
        }
    }

    public void PostRender() {
        
    }

    public void GUIRepaint() {
    }

    public void GUIEvent() {
    }

    public void DrawGizmos() {
    }

}
