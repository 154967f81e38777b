using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Hands sessions and metrics to the trackers below it while analytics are enabled. Data set with
/// setMetricData goes with every later custom metric until it is set again.
/// </summary>
public class TrackingFacade : Neuron
{
	private static readonly int[] TIMER_TIER_MINUTES = new int[] { 15, 30, 60, 120, 240 };

	private List<AnalyticsTracker> _trackers = new List<AnalyticsTracker>();
	private Dictionary<string, string> _metricData = new Dictionary<string, string>();

	public TrackingFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		foreach (Neuron child in this)
		{
			AnalyticsTracker tracker = child as AnalyticsTracker;
			if (tracker != null)
			{
				_trackers.Add(tracker);
			}
		}
		Facades<TrackingFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		// The game has focus from its start, before this facade exists to hear of it.
		if (messageItem.getName() == INITIALISE_STRING)
		{
			StartSession();
		}
	}

	public void StartSession()
	{
		if (!GameFacade.DO_ENABLE_ANALYTICS)
		{
			return;
		}
		foreach (AnalyticsTracker tracker in _trackers)
		{
			tracker.StartSession();
		}
	}

	public void EndSession()
	{
		if (!GameFacade.DO_ENABLE_ANALYTICS)
		{
			return;
		}
		foreach (AnalyticsTracker tracker in _trackers)
		{
			tracker.EndSession();
		}
	}

	public void LogMetric(string metric)
	{
		if (!GameFacade.DO_ENABLE_ANALYTICS)
		{
			return;
		}
		foreach (AnalyticsTracker tracker in _trackers)
		{
			tracker.LogMetric(metric);
		}
	}

	public void LogCustomMetric(string metric)
	{
		if (!GameFacade.DO_ENABLE_ANALYTICS)
		{
			return;
		}
		foreach (AnalyticsTracker tracker in _trackers)
		{
			tracker.LogCustomMetric(metric, _metricData);
		}
	}

	public void setMetricData(string key, string value)
	{
		_metricData[key] = value;
	}

	/// <summary>
	/// Names the band of play time a number of seconds falls in, e.g. 2000 s gives "30-60".
	/// </summary>
	public string getTimerTier(float playTimeSeconds)
	{
		int minutes = Mathf.FloorToInt(playTimeSeconds / 60f);
		int lower = 0;
		foreach (int upper in TIMER_TIER_MINUTES)
		{
			if (minutes < upper)
			{
				return lower + "-" + upper;
			}
			lower = upper;
		}
		return lower + "+";
	}
}
