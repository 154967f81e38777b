using System.Collections.Generic;
using DeepThought;

/// <summary>
/// Base of the trackers placed under TrackingFacade. Each gets the session start and end, plain
/// metrics, and custom metrics with the data set for them; the base records nothing.
/// </summary>
public class AnalyticsTracker : Neuron
{
	public AnalyticsTracker(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public virtual void StartSession()
	{
	}

	public virtual void EndSession()
	{
	}

	public virtual void LogMetric(string metric)
	{
	}

	public virtual void LogCustomMetric(string metric, Dictionary<string, string> data)
	{
	}
}
