/// <summary>
/// Which parent edges an object keeps its offsets to. Both edges of an axis stretch the object
/// between them.
/// </summary>
public interface IGUIAnchor
{
	bool left { get; set; }
	bool top { get; set; }
	bool bottom { get; set; }
	bool right { get; set; }
	bool horizontal { get; set; }
	bool vertical { get; set; }
	float lockratio { get; set; }
	GUIAnchor.LockAspect lockaspect { get; set; }
	AnchorMode anchorModeH { get; set; }
	AnchorMode anchorModeV { get; set; }
}
