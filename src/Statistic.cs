using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// One statistic, kept in a stat node of the StatisticsFacade. A stat whose node has the rule
/// "max" keeps the best value it is given; any other adds the change up. Each change is sent as
/// valueChanged {reference} to the requirements that watch it.
/// </summary>
public class Statistic
{
	public string name;
	public List<string> tags = new List<string>();

	private Neuron _node;
	private List<Neuron> _listeners = new List<Neuron>();

	public Statistic(Neuron node, string category)
	{
		_node = node;
		name = node.getName();
		tags.Add(category);
		string tag = node.getText("tag");
		if (!string.IsNullOrEmpty(tag))
		{
			tags.Add(tag);
		}
	}

	public float StatValue
	{
		get { return _node.Number; }
	}

	public void modifyStat(float delta)
	{
		_node.Number = _node.getText("rule") == "max" ? Mathf.Max(_node.Number, delta) : _node.Number + delta;

		Neuron changed = Extensions.CreateMessage("valueChanged");
		changed.addChild("reference").Value.setNeuron(_node);
		foreach (Neuron listener in _listeners.ToArray())
		{
			listener.message(changed);
		}
	}

	public void AddListener(Neuron listener)
	{
		_listeners.Add(listener);
	}
}
