using UnityEngine;

namespace DeepThought
{
	/// <summary>
	/// Plays its children in document order once start is called: a child is due when the time
	/// since start reaches its "time" child (seconds), and a due Synapse is sent. Driven by tick.
	/// </summary>
	public class TimelineNeuron : Neuron
	{
		private float _time;
		private int _step;
		private Relay _relay;

		public TimelineNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		public void reset()
		{
			_time = 0f;
			_step = 0;
		}

		public void start()
		{
			if (_relay == null || !_relay.Alive) _relay = Relay.Connect(this, TICK_STRING);
			else _relay.SetTarget(this);
		}

		public override void onMessage(Neuron messageItem, Neuron resultItem)
		{
			base.onMessage(messageItem, resultItem);
			if (messageItem.getName() == TICK_STRING) Advance(Time.deltaTime);
		}

		private void Advance(float deltaTime)
		{
			_time += deltaTime;
			while (_step < numChildren && getChild(_step).getNumber("time") <= _time)
			{
				Synapse step = getChild(_step) as Synapse;
				_step++;
				if (step != null) step.Send();
			}
			if (_step >= numChildren) Finished();
		}

		protected virtual void Finished()
		{
			if (_relay != null) _relay.SetTarget(null);
		}
	}
}
