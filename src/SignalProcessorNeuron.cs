/*
 * A NeuronEx subtype that only passes its constructor arguments to the base class.
 */
using DeepThought;
using UnityEngine;

public class SignalProcessorNeuron : NeuronEx
{
	public SignalProcessorNeuron( Neuron parent, CreationParameters parameters )
        : base( parent, parameters )
    {
    }
}
