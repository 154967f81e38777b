/// <summary>
/// The anchor of a GUIObject, read from its GUIEd_Object. Without one it is anchored top left.
/// </summary>
public class GUIAnchor : IGUIAnchor
{
	public enum LockAspect
	{
		None,
		Width,
		Height
	}

	/// <summary>
	/// The GUIObject whose editor component supplies every anchor value; it is fixed at
	/// construction.
	/// </summary>
	private GUIObject _owner;

	public GUIAnchor(GUIObject owner)
	{
		_owner = owner;
	}

	/// <summary>
	/// This is read through the owner on each access, so a GUIEd_Object attached or replaced later
	/// is picked up without rebuilding this anchor.
	/// </summary>
	private GUIEd_Object mono
	{
		get { return _owner.monoObject; }
	}

	public bool left
	{
		get { return mono == null || mono.left; }
	}

	public bool top
	{
		get { return mono == null || mono.top; }
	}

	public bool bottom
	{
		get { return mono != null && mono.bottom; }
	}

	public bool right
	{
		get { return mono != null && mono.right; }
	}

	/// <summary>
	/// With no editor object the ratio is 1, no aspect is locked and both anchor modes are Center.
	/// </summary>
	public float lockratio
	{
		get { return mono == null ? 1 : mono.lockratio; }
	}

	public LockAspect lockaspect
	{
		get { return mono == null ? LockAspect.None : mono.lockaspect; }
	}

	public AnchorMode anchorModeH
	{
		get { return mono == null ? AnchorMode.Center : mono.anchorModeH; }
	}

	public AnchorMode anchorModeV
	{
		get { return mono == null ? AnchorMode.Center : mono.anchorModeV; }
	}
}
