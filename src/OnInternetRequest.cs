/// <summary>
/// Callback given the result of an online check as isOnline.
/// </summary>
public delegate void OnInternetRequest(bool isOnline);
