/// <summary>
/// Callback told whether a save finished with success.
/// </summary>
public delegate void OnSaveComplete(bool success);
