using DeepThought;

/// <summary>
/// Neuron that holds a back-reference to its Achievement. The Achievement constructor sets that
/// reference.
/// </summary>
public class AchievementNode : Neuron
{
	private Achievement _achievementRef = null;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">The parent Neuron</param>
    /// <param name="parameters">The object containing the name and initial value of this Neuron</param>
    public AchievementNode( Neuron parent, CreationParameters parameters )
        : base( parent, parameters )
    {
		
	}

	public Achievement AchievementReference
	{
		get { return _achievementRef; }
		set { _achievementRef = value; }
	}

    #region Neuron Protected Functions
    public override void onMessage( Neuron messageItem, Neuron resultItem )
    {
        base.onMessage( messageItem, resultItem );

        string msg = messageItem.getName();

        switch( msg )
        {
            // "immediate" is accepted but does nothing beyond the base handling.
            case "immediate":
                break;
        }
    }
    #endregion
}
