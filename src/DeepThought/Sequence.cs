/*
 * A Neuron with no behaviour of its own, built for key "Sequence".
 */
namespace DeepThought
{
	public class Sequence : Neuron
	{
		public Sequence(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}
	}
}
