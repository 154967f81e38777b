using System;
using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Puts each metric in the form of a Google Analytics hit (a screen view for a plain metric, an
/// event for a custom one, the data as its label) and logs it; no analytics service is contacted.
/// </summary>
public class GaTracker : AnalyticsTracker
{
	public GaTracker(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void StartSession()
	{
		Send("t=event&ec=session&ea=start&sc=start");
	}

	public override void EndSession()
	{
		Send("t=event&ec=session&ea=end&sc=end");
	}

	public override void LogMetric(string metric)
	{
		Send("t=screenview&cd=" + Uri.EscapeDataString(metric));
	}

	public override void LogCustomMetric(string metric, Dictionary<string, string> data)
	{
		List<string> label = new List<string>();
		foreach (KeyValuePair<string, string> pair in data)
		{
			label.Add(pair.Key + ":" + pair.Value);
		}
		Send("t=event&ec=game&ea=" + Uri.EscapeDataString(metric) + "&el=" + Uri.EscapeDataString(string.Join(",", label.ToArray())));
	}

	private void Send(string hit)
	{
		Debug.Log("GA: v=1&" + hit);
	}
}
