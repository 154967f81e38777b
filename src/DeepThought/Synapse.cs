using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Each child is a connection: its value refers to the target node (a path) and its children
	/// are the messages for it. Send delivers each of them to its target, in document order.
	/// </summary>
	public class Synapse : Neuron
	{
		public Synapse(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		public void Send()
		{
			foreach (Neuron connection in this)
			{
				Neuron target = connection.NeuronRef;
				if (target == null || !target.Alive)
				{
					Debug.LogWarning("Synapse '" + getPath() + "' has no target at '" + connection.Text + "'");
					continue;
				}
				foreach (Neuron msg in connection) target.message(msg);
			}
		}
	}
}
