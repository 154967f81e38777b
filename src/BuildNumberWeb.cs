/*
 * A Neuron with no behaviour of its own beyond its base.
 */
using DeepThought;

public class BuildNumberWeb : Neuron
{
	public BuildNumberWeb(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}
}
