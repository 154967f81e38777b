/*
 * A DeepThought Neuron that adds nothing beyond passing its parent and parameters on.
 */
using DeepThought;

public class KeyboardShortcuts : Neuron
{
	public KeyboardShortcuts(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
}
