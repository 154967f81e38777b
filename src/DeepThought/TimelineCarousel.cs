namespace DeepThought
{
	/// <summary>
	/// A timeline that starts over each time it reaches its end.
	/// </summary>
	public class TimelineCarousel : TimelineNeuron
	{
		public TimelineCarousel(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		protected override void Finished()
		{
			reset();
		}
	}
}
