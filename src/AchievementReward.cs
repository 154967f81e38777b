using DeepThought;
using UnityEngine;

/// <summary>
/// What completing an achievement gives: the node at Location (a path from the root) is set to
/// RewardValue, or has it added.
/// </summary>
public class AchievementReward
{
	public enum ERewardRule
	{
		SET,
		ADD,
		INVALID
	}

	public ERewardRule Rule;
	public Neuron SourceNeuron;
	public string RewardValue;
	public string Location;
	public Achievement AchievementReference;

	public static ERewardRule StringToRule(string rule)
	{
		switch (rule)
		{
		case "SET": return ERewardRule.SET;
		case "ADD": return ERewardRule.ADD;
		default: return ERewardRule.INVALID;
		}
	}

	public void IssueReward()
	{
		Neuron target = SourceNeuron.getRoot().getNeuron(Location);
		if (target == null) return;
		if (Rule == ERewardRule.ADD)
		{
			target.Number += float.Parse(RewardValue, System.Globalization.CultureInfo.InvariantCulture);
		}
		else
		{
			target.Text = RewardValue;
		}
	}
}
