/// <summary>
/// Callback that takes no arguments and returns nothing; any method or lambda of that shape fits.
/// </summary>
public delegate void UserNotificationCallback();
