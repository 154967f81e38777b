/*
 * Tracks one achievement defined by a node in the neuron tree. It holds the achievement's tags,
 * requirements and rewards, and combines the requirements' completion under a master rule into a
 * completed flag and a 0 to 1 progress value. When the rule is met it writes the flag to the value
 * node, optionally stamps the time, notifies AchievementsFacade and issues every reward. The
 * constructor links the definition node back to this object. ValueNode must be set before
 * HasCompleted, GetCompletedTimestamp or ReEvaluateRequirements is used, because each of them
 * reads it. Friends' results are read from a path under the facade's root.
 */
using DeepThought;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Achievement
{
	private List< string > _tags = new List<string>();
	private List<AchievementRequirement> _requirements = new List<AchievementRequirement>();
	private List<AchievementReward> _rewards = new List<AchievementReward>();
	/// <summary>
	/// Compared against the number of completed requirements when the master rule is not DEFAULT.
	/// The count is an int compared with this float, so 2 equals 2f.
	/// </summary>
	private float _masterRuleValue = 0f;
	/// <summary>
	/// Progress from 0 to 1, written only by ReEvaluateRequirements. It keeps its previous value on
	/// passes that don't assign it.
	/// </summary>
	private float _completedScalar = 0f;

	private AchievementRequirement.ERequirementRule _masterRequirementRule = AchievementRequirement.ERequirementRule.DEFAULT;

	private Neuron _definitionNode;
	private Neuron _valueNode;

	private string _key;
	private string _category;

	#region Properties
	public string Category
	{
		get { return _category; }
		set { _category = value; }
	}
	public string Key
	{
		get { return _key; }
	}
	public string Name
	{
		get { return _key; }
	}
	public List<AchievementRequirement> Requirements
	{
		get { return _requirements; }
	}
	public List<AchievementReward> Rewards
	{
		get{ return _rewards; }
	}
	public float MasterRuleValue
	{
		get { return _masterRuleValue; }
		set { _masterRuleValue = value; }
	}
	public AchievementRequirement.ERequirementRule MasterRequirementRule
	{
		get { return _masterRequirementRule; }
		set { _masterRequirementRule = value; }
	}
	public float Progress
	{
		get { return _completedScalar; }
	}
	public bool HasCompleted
	{
		// Reads the flag stored in the value node rather than recomputing it, so ValueNode must be
		// set first.
		get { return _valueNode.Boolean; }
	}
	public List< string > Tags
	{
		get { return _tags; }
		set { _tags = value; }
	}
	public Neuron DefinitionNode
	{
		get { return _definitionNode; }
	}
	public Neuron ValueNode
	{
		get { return _valueNode; }
		set { _valueNode = value; }
	}
	public DateTime GetCompletedTimestamp
	{
		get
		{
			// Reads the binary DateTime text written by ReEvaluateRequirements. It returns
			// DateTime.MinValue when the child is missing or its text doesn't parse as a long.
			Neuron timestampNeuron = _valueNode.tryGetChild( "completedTimestamp" );
			if( timestampNeuron != null )
			{	
				long timestamp;
				bool convertResult = long.TryParse( timestampNeuron.Text, out timestamp );
				return convertResult ? DateTime.FromBinary( timestamp ) : DateTime.MinValue;
			}

			return DateTime.MinValue;
		}
	}
	#endregion
	public Achievement( Neuron definitionNode )
	{
		// definitionNode must be an AchievementNode. Otherwise the as-cast below yields null and
		// the back-link assignment throws.
		_key = definitionNode.getName();
		_definitionNode = definitionNode;
		( _definitionNode as AchievementNode ).AchievementReference = this;
	}

	//Does this Achievement have a specific tag
	public bool HasTag( string tag )
	{
		return _tags.Contains( tag );
	}

	//Gets the Friend Achievements for this achievement (null if node not found)
	public Neuron GetFriendAchievementNode( string friendName )
	{
		Neuron parent = Facades< AchievementsFacade >.Instance.getRoot();
		// Example: friend "friendA", category "combat" and key "firstKill" give "<facade
		// path>/friends/friendA/combat/firstKill".
		string path = Facades< AchievementsFacade >.Instance.getPath() + "/friends/" + friendName + "/" + _category + "/" + _key;		

		return parent.tryGetNeuron( path );
	}

	//Has this friend completed this achievement
	public bool HasFriendCompleted( string friendName )
	{
		Neuron friendsAchievementNeuron = GetFriendAchievementNode( friendName );

		if( friendsAchievementNeuron == null )
			return false;

		return friendsAchievementNeuron.Boolean;
	}

	public void ReEvaluateRequirements()
	{
		ReEvaluateRequirements( false );
	}

	public void ReEvaluateRequirements( bool fromSave )
	{
		// Outside save loading, a completed achievement is left alone. With fromSave true it is
		// evaluated again even if it is already complete.
		if( !fromSave && _valueNode.Boolean ) //Can't set back to false if it was already set to true
			return;

		// Starts true, so under DEFAULT an achievement with no requirements completes on its first
		// evaluation.
		bool newValue = true;

        if( _masterRequirementRule == AchievementRequirement.ERequirementRule.DEFAULT )
        {
            float progressSum = 0f;
            //AND all requirements by default
            foreach( AchievementRequirement requirement in _requirements )
            {
                if( !requirement.HasCompleted ) {
                    newValue = false;
                }
                progressSum += requirement.Progress;
            }

			// Guards the division, so with no requirements the progress keeps its old value.
			// Example: requirement progress values of 1, 0.5 and 0 average to 0.5.
			if( _requirements.Count > 0 )
                _completedScalar = progressSum / _requirements.Count;
        }
        else
        {
			int reqsMetCount = 0;
            foreach( AchievementRequirement requirement in _requirements )
            {
                if( requirement.HasCompleted ) {
					reqsMetCount++;
                }
            }

			// Only GREATER_THAN and GREATER_THAN_OR_EQUALS report partial progress. The other
			// rules set progress to 1 only when the rule is met.
			switch( _masterRequirementRule )
			{
			case AchievementRequirement.ERequirementRule.EQUALS:
				newValue = reqsMetCount == _masterRuleValue;
				if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			case AchievementRequirement.ERequirementRule.NOT_EQUALS:
				newValue = reqsMetCount != _masterRuleValue;
				if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			case AchievementRequirement.ERequirementRule.GREATER_THAN:
				newValue = reqsMetCount > _masterRuleValue;
				if( _masterRuleValue > 0 ) {
					// Example: a rule value of 2 needs 3 met. With 2 met the progress is 2/3,
					// about 0.67, and with 3 met it is 1.
					_completedScalar = Mathf.Clamp01( reqsMetCount / ( _masterRuleValue + 1f ) );
				}
				else if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			case AchievementRequirement.ERequirementRule.LESS_THAN:
				newValue = reqsMetCount < _masterRuleValue;
				if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			case AchievementRequirement.ERequirementRule.GREATER_THAN_OR_EQUALS:
				newValue = reqsMetCount >= _masterRuleValue;
				if( _masterRuleValue != 0 ) {
					// Example: a rule value of 4 with 2 met gives 0.5. The result is clamped to 1
					// once the count reaches or passes the value.
					_completedScalar = Mathf.Clamp01( reqsMetCount / _masterRuleValue );
				}
				else if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			case AchievementRequirement.ERequirementRule.LESS_THAN_OR_EQUALS:
				newValue = reqsMetCount <= _masterRuleValue;
				if( newValue ) {
					_completedScalar = 1f;
				}
				break;
			default:
				newValue = false;
				break;
			}
        }


        // A false result never writes the value node, so this method only ever sets the stored
        // flag to true.
        if( newValue )
        {
            _valueNode.Boolean = newValue;
			Facades< AchievementsFacade >.Instance.NotifyObjectsOfAchievement( this, newValue, fromSave );
			if( AchievementsFacade.UsesTimestamps )
			{
				Neuron timestamp = _valueNode.getChild( "completedTimestamp", true );
				// DateTime.ToBinary keeps the local kind, so GetCompletedTimestamp can restore the
				// value with DateTime.FromBinary.
				timestamp.Text = DateTime.Now.ToBinary().ToString();
			}
            //Hit Rewards
            foreach( AchievementReward reward in _rewards )
            {
                reward.IssueReward();
            }
        }
        else
        {
            // We should still notify, since we rely on progress updates.
			Facades<AchievementsFacade>.Instance.NotifyObjectsOfAchievement( this, newValue, fromSave );
        }
    }

	public AchievementRequirement GetRequirement( string key )
	{
		// Linear search by the name of each requirement's neuron. It returns the first match, or
		// null if none matches.
		foreach( AchievementRequirement req in _requirements )
			if( req.RequirementNeuronReference.getName() == key )
				return req;

		return null;
	}

	public void SetRequirements( List<AchievementRequirement> reqs )
	{
		// Keeps the passed list itself and points each requirement back at this achievement.
		_requirements = reqs;
		foreach( AchievementRequirement req in _requirements )
			req.AchievementReference = this;
	}

	public void SetupRewards()
	{		
		// Each child of the rewards node becomes one reward. The child's text is the reward value,
		// and its rule and location children set how and where the reward applies.
		Neuron rewardNode = _definitionNode.tryGetChild("rewards");
		if(rewardNode != null)
		{
			List< Neuron > rewardChildren = new List<Neuron>();
			rewardNode.getChildren( rewardChildren );
			
			foreach( Neuron child in rewardChildren )
			{
				AchievementReward reward = new AchievementReward();
				reward.SourceNeuron = child;
				
				Neuron ruleNeuron = child.tryGetChild("rule");
				if( ruleNeuron == null)
				{
					Debug.LogWarning( "No reward rule found for reward '" + child.getName() + "' in '" + _definitionNode.getName() + "' achievement. Defaulting rule to SET." );
					reward.Rule = AchievementReward.ERewardRule.SET;
				}
				else
				{
					reward.Rule = AchievementReward.StringToRule( ruleNeuron.Text );
					if( reward.Rule == AchievementReward.ERewardRule.INVALID )
					{
						Debug.LogWarning( "Invalid reward rule found for reward '" + child.getName() + "' in '" + _definitionNode.getName() + "' achievement. Defaulting rule to SET." );
						reward.Rule = AchievementReward.ERewardRule.SET;						
					}
				}

				reward.RewardValue = child.Text;

				Neuron locationNeuron = child.tryGetChild("location");
				// Without a location the reward is dropped entirely, even though its rule has
				// already been resolved.
				if( locationNeuron == null)
				{
					Debug.LogWarning( "Invalid reward '" + child.getName() + "' in '" + _definitionNode.getName() + "' achievement. No reward location was specified. Ignoring reward" );
					continue;
				}

				reward.AchievementReference = this;
				reward.Location = locationNeuron.Text;
				// Appends without clearing, so calling SetupRewards twice adds each reward twice.
				_rewards.Add( reward );
			}
		}
	}
}
