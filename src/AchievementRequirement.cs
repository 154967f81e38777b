using System;
using DeepThought;
using UnityEngine;

/// <summary>
/// One condition of an achievement, read from a RequirementNode: the statistic it watches
/// ("category/name" in its "stat" child), its rule and its target value. It is met while the
/// statistic's value satisfies the rule; the node's own value records that it has been met.
/// </summary>
public class AchievementRequirement
{
	public enum ERequirementRule
	{
		DEFAULT,
		EQUALS,
		NOT_EQUALS,
		GREATER_THAN,
		LESS_THAN,
		GREATER_THAN_OR_EQUALS,
		LESS_THAN_OR_EQUALS
	}

	private RequirementNode _node;
	private Statistic _statistic;
	private ERequirementRule _rule = ERequirementRule.GREATER_THAN_OR_EQUALS;
	private float _target;

	public Achievement AchievementReference;

	public AchievementRequirement(RequirementNode node, Statistic statistic)
	{
		_node = node;
		_node.RequirementReference = this;
		_statistic = statistic;
		string rule = node.getText("rule");
		if (!string.IsNullOrEmpty(rule))
		{
			_rule = (ERequirementRule)Enum.Parse(typeof(ERequirementRule), rule);
		}
		_target = node.getNumber("target");
		_statistic.AddListener(node);
	}

	public RequirementNode RequirementNeuronReference
	{
		get { return _node; }
	}

	public bool HasCompleted
	{
		get { return IsMet(_statistic.StatValue); }
	}

	public float Progress
	{
		get
		{
			if (HasCompleted) return 1f;
			if (_rule == ERequirementRule.GREATER_THAN_OR_EQUALS && _target > 0) return Mathf.Clamp01(_statistic.StatValue / _target);
			return 0f;
		}
	}

	private bool IsMet(float value)
	{
		switch (_rule)
		{
		case ERequirementRule.EQUALS: return value == _target;
		case ERequirementRule.NOT_EQUALS: return value != _target;
		case ERequirementRule.GREATER_THAN: return value > _target;
		case ERequirementRule.LESS_THAN: return value < _target;
		case ERequirementRule.LESS_THAN_OR_EQUALS: return value <= _target;
		default: return value >= _target;
		}
	}

	/// <summary>
	/// The watched statistic changed. Returns whether the requirement is now met, which the node
	/// records; an unmet one still refreshes its achievement's progress.
	/// </summary>
	public bool OnNeuronChanged(Neuron changed)
	{
		bool isMet = IsMet(changed.Number);
		if (!isMet)
		{
			AchievementReference.ReEvaluateRequirements();
		}
		return isMet;
	}

	public void OnSelfNeuronChanged(RequirementNode node)
	{
		AchievementReference.ReEvaluateRequirements();
	}
}
