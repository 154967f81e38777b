/// <summary>
/// The anchor of a GUIObject, read from and written to its GUIEd_Object. Without one it is
/// anchored top left.
/// </summary>
public class GUIAnchor : IGUIAnchor
{
	public enum LockAspect
	{
		None,
		Width,
		Height
	}

	private GUIObject _owner;

	public GUIAnchor(GUIObject owner)
	{
		_owner = owner;
	}

	private GUIEd_Object mono
	{
		get { return _owner.monoObject; }
	}

	public bool left
	{
		get { return mono == null || mono.left; }
		set { if (mono != null) mono.left = value; }
	}

	public bool top
	{
		get { return mono == null || mono.top; }
		set { if (mono != null) mono.top = value; }
	}

	public bool bottom
	{
		get { return mono != null && mono.bottom; }
		set { if (mono != null) mono.bottom = value; }
	}

	public bool right
	{
		get { return mono != null && mono.right; }
		set { if (mono != null) mono.right = value; }
	}

	public bool horizontal
	{
		get { return left && right; }
		set { left = right = value; }
	}

	public bool vertical
	{
		get { return top && bottom; }
		set { top = bottom = value; }
	}

	public float lockratio
	{
		get { return mono == null ? 1 : mono.lockratio; }
		set { if (mono != null) mono.lockratio = value; }
	}

	public LockAspect lockaspect
	{
		get { return mono == null ? LockAspect.None : mono.lockaspect; }
		set { if (mono != null) mono.lockaspect = value; }
	}

	public AnchorMode anchorModeH
	{
		get { return mono == null ? AnchorMode.Center : mono.anchorModeH; }
		set { if (mono != null) mono.anchorModeH = value; }
	}

	public AnchorMode anchorModeV
	{
		get { return mono == null ? AnchorMode.Center : mono.anchorModeV; }
		set { if (mono != null) mono.anchorModeV = value; }
	}
}
