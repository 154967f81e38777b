/*
 * Writes each analytics call to the Unity log with a "Tracking: " prefix, one line per call.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

public class DebugTracker : AnalyticsTracker
{
	public DebugTracker(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void StartSession()
	{
		Debug.Log("Tracking: session start");
	}

	public override void EndSession()
	{
		Debug.Log("Tracking: session end");
	}

	public override void LogMetric(string metric)
	{
		Debug.Log("Tracking: " + metric);
	}

	public override void LogCustomMetric(string metric, Dictionary<string, string> data)
	{
		string text = "Tracking: " + metric;
		// Data becomes space-separated key=value pairs in dictionary order, e.g. "Tracking: win
		// level=3".
		foreach (KeyValuePair<string, string> pair in data)
		{
			text += " " + pair.Key + "=" + pair.Value;
		}
		Debug.Log(text);
	}
}
