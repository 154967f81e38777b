/// <summary>
/// Three ways a GUI element is placed on an axis: centred, stretched or docked.
/// </summary>
public enum AnchorMode
{
    Center,
    Stretch,
    Dock,
}
