/// <summary>
/// Display stages of a notification: inactive, moving in, in, moving out.
/// </summary>
public enum NotificationDisplayState
{
	NOT_ACTIVE,
	MOVING_IN,
	IN,
	MOVING_OUT
}
