/*
 * Tree node that forwards its own changes and valueChanged messages to the linked
 * AchievementRequirement. It sets its own flag to true when that requirement reports that it is
 * met.
 */
using DeepThought;

public class RequirementNode : Neuron
{
	private AchievementRequirement _requirementRef = null;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">The parent Neuron</param>
    /// <param name="parameters">The object containing the name and initial value of this Neuron</param>
    public RequirementNode( Neuron parent, CreationParameters parameters )
        : base( parent, parameters )
    {		
	}

	public AchievementRequirement RequirementReference
	{
		get { return _requirementRef; }
		set { _requirementRef = value; }
	}

	public override bool onChange( string path )
	{
		// RequirementReference must be set before any change reaches this node, or this call
		// throws.
		_requirementRef.OnSelfNeuronChanged( this );
		return base.onChange( path );
	}

    #region Neuron Protected Functions
    public override void onMessage( Neuron messageItem, Neuron resultItem )
    {
        base.onMessage( messageItem, resultItem );

        string msg = messageItem.getName();

        switch( msg )
        {
            case "valueChanged":
				// The message's reference child points at the neuron that changed. A true result
				// latches this node's Boolean, and nothing here sets it back to false.
				bool isNowTrue = _requirementRef.OnNeuronChanged( messageItem.getChild( "reference" ).getValue().getNeuron() );
				if( isNowTrue )
				{
					Boolean = true;
				}
                break;
        }
    }
    #endregion
}
