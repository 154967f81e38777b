/*
 * Routes the initialise and tick messages to Initialise and Update after the base handler runs.
 * Both have empty bodies, so no message changes any state here.
 */
using UnityEngine;
using DeepThought;

public class Joystick : Neuron
{
	
	//##############################//
	// Constructors
	//##############################//
	
	public Joystick(Neuron parent, CreationParameters parameters)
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
	}

	private void Update()
	{
	}

} 
