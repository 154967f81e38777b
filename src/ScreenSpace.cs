/// <summary>
/// Origin of a normalised screen rectangle: top left (GUI space, y down) or bottom left (y up).
/// </summary>
public enum ScreenSpace
{
	TLOrigin,
	BLOrigin
}
