/// <summary>
/// Kind of notification: not specified, an achievement or an item.
/// </summary>
public enum NotificationType
{
	NOT_SPECIFIED,
	ACHIEVEMENT,
	ITEM
}
