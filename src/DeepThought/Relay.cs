using DeepThought;
using UnityEngine;

/// <summary>
/// Passes the messages it is sent on to its target (Reference), which is held as its value.
/// </summary>
public class Relay : Neuron
{
	public Relay(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public Neuron Reference
	{
		get { return NeuronRef; }
	}

	public void SetTarget(Neuron target)
	{
		if (target == null) Text = string.Empty;
		else getValue().setNeuron(target);
	}

	public void Send(Neuron msg)
	{
		Neuron target = Reference;
		if (target != null) target.message(msg);
	}

	/// <summary>
	/// Adds a relay to the root's list of that name, pointing at the target.
	/// </summary>
	internal static Relay Connect(Neuron target, string listName)
	{
		Neuron list = target.getRoot().tryGetChild(listName);
		if (list == null)
		{
			Debug.LogWarning("No relay list '" + listName + "' for " + target.getPath());
			return null;
		}
		Relay relay = Extensions.CreateNode(target.getName() + "_relay", "relay", list, string.Empty) as Relay;
		if (relay != null) relay.SetTarget(target);
		return relay;
	}
}
