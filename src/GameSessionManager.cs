using DeepThought;
using UnityEngine;

/// <summary>
/// Session neuron; only initialisation does anything, looking up the DeepThought behaviour once.
/// </summary>
public class GameSessionManager : Neuron
{
	private DeepThoughtBehaviour _deepThought;

	public GameSessionManager(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		if (messageItem.getName() == INITIALISE_STRING)
		{
			_deepThought = DeepThoughtBehaviour.Instance;
			if (_deepThought == null && Debug.isDebugBuild) Debug.LogWarning("GameSessionManager: Deep Thought not found");
		}
	}
}
