/*
 * Routes initialise, activate, deactivate and tick messages to private handlers after base
 * handling. Only initialise does work: it caches DeepThoughtBehaviour.Instance and logs a warning
 * in debug builds when that is missing. The other handlers have empty bodies.
 */
using DeepThought;
using UnityEngine;

public class ResultsScreen : Neuron
{
	//##############################//
	// Member Fields
	//##############################//
	
	private DeepThoughtBehaviour _deepThought;
	
	//##############################//
	// Constructors
	//##############################//
	
	public ResultsScreen(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
	}
	
	//##############################//
	// Messages
	//##############################//
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		
		switch (messageItem.getName())
		{
		case INITIALISE_STRING:
			Initialise();
			break;
		case ACTIVATE_STRING:
			OnActivate();
			break;
		case DEACTIVATE_STRING:
			OnDeactivate();
			break;
		case TICK_STRING:
			Update();
			break;
		default:
			break;
		}
	}
	
	//##############################//
	// Private Methods
	//##############################//
	
	private void Initialise()
	{
		// A null instance is kept as null.
		_deepThought = DeepThoughtBehaviour.Instance;
		
		if (_deepThought == null && Debug.isDebugBuild) Debug.LogWarning("GameSessionManager: Deep Thought not found");
	}

	private void OnActivate()
	{

	}

	private void OnDeactivate()
	{

	}

	private void Update()
	{

	}

} 
