/// <summary>
/// Steps of the in-game tutorial. TUTORIAL_FINISHED is not the default value, so an unset stage
/// does not count as finished.
/// </summary>
public enum TutorialStage
{
	MOVE = 1,
	ATTACK,
	ITEM,
	TUTORIAL_FINISHED
}
