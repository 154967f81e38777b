using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// The screen flow. Each child is a location (a dock name) whose children are its links: the link's
/// name is what screens follow, its value the location it leads to. Links under "links" apply from
/// every location. Each change sends the targets a fresh onLocationChange {currentLocation,
/// previousLocation, link} after the locations are updated, so handlers may follow links again.
/// </summary>
public class FlowFacade : Neuron
{
	private string _currentLocation = string.Empty;
	private string _previousLocation = string.Empty;
	private List<string> _history = new List<string>();
	private List<Neuron> _targets = new List<Neuron>();

	public FlowFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<FlowFacade>.Register(this);
	}

	public string CurrentLocation
	{
		get { return _currentLocation; }
		set { changeLocation(value, string.Empty); }
	}

	public string PreviousLocation
	{
		get { return _previousLocation; }
	}

	public void AddLocationChangeTarget(Neuron target)
	{
		if (target != null && !_targets.Contains(target))
		{
			_targets.Add(target);
		}
	}

	public void FollowLink(string link)
	{
		Neuron location = tryGetChild(_currentLocation);
		Neuron target = location == null ? null : location.tryGetChild(link);
		if (target == null)
		{
			target = tryGetNeuron("links/" + link);
		}
		if (target == null)
		{
			Debug.LogWarning("FlowFacade: no link [" + link + "] from [" + _currentLocation + "]");
			return;
		}
		changeLocation(target.Text, link);
	}

	/// <summary>
	/// Returns to the location visited before the current one.
	/// </summary>
	public void GoBack(string link)
	{
		if (_history.Count == 0)
		{
			Debug.LogWarning("FlowFacade: nowhere to go back to from [" + _currentLocation + "]");
			return;
		}
		string location = _history[_history.Count - 1];
		_history.RemoveAt(_history.Count - 1);
		setLocation(location, link);
	}

	/// <summary>
	/// Going to a location already in the history returns to it, so the history holds no loops.
	/// </summary>
	private void changeLocation(string location, string link)
	{
		int index = _history.IndexOf(location);
		if (index >= 0)
		{
			_history.RemoveRange(index, _history.Count - index);
		}
		else if (_currentLocation != string.Empty && _currentLocation != location)
		{
			_history.Add(_currentLocation);
		}
		setLocation(location, link);
	}

	private void setLocation(string location, string link)
	{
		_previousLocation = _currentLocation;
		_currentLocation = location;

		foreach (Neuron target in _targets.ToArray())
		{
			Neuron change = Extensions.CreateMessage("onLocationChange");
			change.addChild("currentLocation", _currentLocation);
			change.addChild("previousLocation", _previousLocation);
			change.addChild("link", link);
			target.message(change);
		}
	}
}
