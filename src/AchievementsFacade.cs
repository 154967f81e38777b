using System;
using System.Collections.Generic;
using DeepThought;

/// <summary>
/// The achievements: a child per category holding AchievementNodes, each with RequirementNode
/// children (see AchievementRequirement), optional "rule"/"ruleValue" and "tag" children and
/// optional "rewards". Whether each is complete is kept in the player's saved data under
/// achievementsAndStatistics/achievements/category/name.
/// </summary>
public class AchievementsFacade : Neuron
{
	public static bool UsesTimestamps = true;

	private Dictionary<string, Achievement> _lookup = new Dictionary<string, Achievement>();
	private List<Neuron> _notificationObjects = new List<Neuron>();

	public AchievementsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<AchievementsFacade>.Register(this);

		foreach (Neuron category in this)
		{
			foreach (Neuron definition in category)
			{
				if (definition is AchievementNode)
				{
					addAchievement(definition, category.getName());
				}
			}
		}
	}

	private void addAchievement(Neuron definition, string category)
	{
		Achievement achievement = new Achievement(definition);
		achievement.Category = category;
		achievement.Tags.Add(category);
		string tag = definition.getText("tag");
		if (!string.IsNullOrEmpty(tag))
		{
			achievement.Tags.Add(tag);
		}
		string rule = definition.getText("rule");
		if (!string.IsNullOrEmpty(rule))
		{
			achievement.MasterRequirementRule = (AchievementRequirement.ERequirementRule)Enum.Parse(typeof(AchievementRequirement.ERequirementRule), rule);
			achievement.MasterRuleValue = definition.getNumber("ruleValue");
		}
		achievement.ValueNode = Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/achievementsAndStatistics/achievements/" + category + "/" + achievement.Key, true);

		List<AchievementRequirement> requirements = new List<AchievementRequirement>();
		foreach (Neuron child in definition)
		{
			RequirementNode requirementNode = child as RequirementNode;
			if (requirementNode != null)
			{
				string[] stat = requirementNode.getText("stat").Split('/');
				requirements.Add(new AchievementRequirement(requirementNode, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(stat[0], stat[1])));
			}
		}
		achievement.SetRequirements(requirements);
		achievement.SetupRewards();
		_lookup[category + "." + achievement.Key] = achievement;
	}

	public Dictionary<string, Achievement> AchievementLookup
	{
		get { return _lookup; }
	}

	public Achievement GetAchievementByKey(string key)
	{
		Achievement achievement;
		_lookup.TryGetValue(key, out achievement);
		return achievement;
	}

	public List<Achievement> GetAchievementsByCategory(string category)
	{
		List<Achievement> achievements = new List<Achievement>();
		foreach (Achievement achievement in _lookup.Values)
		{
			if (achievement.Category == category)
			{
				achievements.Add(achievement);
			}
		}
		return achievements;
	}

	public void RegisterNotificationObject(Neuron notificationObject)
	{
		if (!_notificationObjects.Contains(notificationObject))
		{
			_notificationObjects.Add(notificationObject);
		}
	}

	/// <summary>
	/// Only a completion earned in play is announced, as onAchievementComplete {achievementName =
	/// "category.name"}; progress updates and completions found on loading are not.
	/// </summary>
	public void NotifyObjectsOfAchievement(Achievement achievement, bool value, bool fromSave)
	{
		if (!value || fromSave) return;
		foreach (Neuron notificationObject in _notificationObjects.ToArray())
		{
			Neuron complete = Extensions.CreateMessage("onAchievementComplete");
			complete.addChild("achievementName", achievement.Category + "." + achievement.Key);
			notificationObject.message(complete);
		}
	}

	/// <summary>
	/// Brings the achievements not yet complete up to date with the statistics just loaded; complete
	/// ones are left alone, so their rewards are not given again.
	/// </summary>
	public void ReEvaluateAll()
	{
		foreach (Achievement achievement in _lookup.Values)
		{
			if (!achievement.HasCompleted)
			{
				achievement.ReEvaluateRequirements(true);
			}
		}
	}
}
