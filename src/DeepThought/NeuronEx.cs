using DeepThought;
using UnityEngine;

/// <summary>
/// A Neuron that can be ticked: a "relay" child naming a list under the root (such as "tick")
/// gives, on initialise, a Relay in that list targeting this node.
/// </summary>
public class NeuronEx : Neuron
{
	private const string RELAY_STRING = "relay";

	private Relay _relay;

	public NeuronEx(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	internal override void deliver(Neuron messageItem, Neuron resultItem)
	{
		if (messageItem.getName() == INITIALISE_STRING) ConnectRelay();
		base.deliver(messageItem, resultItem);
	}

	private void ConnectRelay()
	{
		string listName = getText(RELAY_STRING);
		if (string.IsNullOrEmpty(listName) || (_relay != null && _relay.Alive)) return;
		_relay = Relay.Connect(this, listName);
	}
}
