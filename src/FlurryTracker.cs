using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Puts each metric in the form Flurry takes (an event name with text parameters) and logs it; no
/// analytics service is contacted.
/// </summary>
public class FlurryTracker : AnalyticsTracker
{
	public FlurryTracker(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void StartSession()
	{
		Debug.Log("Flurry: onStartSession");
	}

	public override void EndSession()
	{
		Debug.Log("Flurry: onEndSession");
	}

	public override void LogMetric(string metric)
	{
		Debug.Log("Flurry: logEvent(\"" + metric + "\")");
	}

	public override void LogCustomMetric(string metric, Dictionary<string, string> data)
	{
		List<string> parameters = new List<string>();
		foreach (KeyValuePair<string, string> pair in data)
		{
			parameters.Add("\"" + pair.Key + "\": \"" + pair.Value + "\"");
		}
		Debug.Log("Flurry: logEvent(\"" + metric + "\", {" + string.Join(", ", parameters.ToArray()) + "})");
	}
}
