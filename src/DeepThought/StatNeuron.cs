using System;
using System.Globalization;

namespace DeepThought
{
	/// <summary>
	/// A stored statistic. Dates are kept as whole seconds since 1970, so Value.Int reads them.
	/// </summary>
	public class StatNeuron : Neuron
	{
		private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);

		public StatNeuron(Neuron parent, CreationParameters parameters) : base(parent, parameters)
		{
		}

		public void OverrideStat(string value)
		{
			Text = value;
		}

		public void OverrideStat(int value)
		{
			Text = value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The stored date: seconds since 1970, or else a date written as text.
		/// </summary>
		public DateTime GetDateTime()
		{
			long seconds;
			if (long.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds)) return EPOCH.AddSeconds(seconds);
			DateTime date;
			DateTime.TryParse(Text, out date);
			return date;
		}

		public void SetDateTime(DateTime date)
		{
			Text = ((long)(date - EPOCH).TotalSeconds).ToString(CultureInfo.InvariantCulture);
		}
	}
}
