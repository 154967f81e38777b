using System.Collections.Generic;
using DeepThought;

/// <summary>
/// The player's statistics: a child per category ("Global" and each level) holding a stat node
/// per statistic. A statistic asked for that the data lacks is added as it is asked for.
/// </summary>
public class StatisticsFacade : Neuron
{
	private List<Statistic> _statistics = new List<Statistic>();
	private Dictionary<string, Statistic> _lookup = new Dictionary<string, Statistic>();

	public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		foreach (Neuron category in this)
		{
			foreach (Neuron stat in category)
			{
				addStatistic(stat, category.getName());
			}
		}
		Facades<StatisticsFacade>.Register(this);
	}

	private Statistic addStatistic(Neuron node, string category)
	{
		Statistic statistic = new Statistic(node, category);
		_statistics.Add(statistic);
		_lookup[category + "/" + statistic.name] = statistic;
		return statistic;
	}

	public void modifyStat(string category, string stat, float delta)
	{
		getStatisticForCurrentPlayer(category, stat).modifyStat(delta);
	}

	public Statistic getStatisticForCurrentPlayer(string category, string stat)
	{
		Statistic statistic;
		if (!_lookup.TryGetValue(category + "/" + stat, out statistic))
		{
			statistic = addStatistic(getNeuron(category + "/" + stat, true), category);
		}
		return statistic;
	}

	public List<Statistic> getStatisticsWithTag(string tag)
	{
		return _statistics.FindAll(s => s.tags.Contains(tag));
	}
}
