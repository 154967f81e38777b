/// <summary>
/// Which far parent edges an object keeps its offsets to, and its anchoring modes.
/// </summary>
public interface IGUIAnchor
{
	bool bottom { get; }
	bool right { get; }
	AnchorMode anchorModeH { get; }
	AnchorMode anchorModeV { get; }
}
