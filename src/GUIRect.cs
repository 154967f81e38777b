using UnityEngine;

/// <summary>
/// Offsets and size of a GUIObject in pixels, read live from its GUIEd_Object through its units.
/// Setting a value writes it back to the GUIEd_Object, where an axis anchored at both edges keeps
/// its value. An object without a GUIEd_Object keeps the values itself.
/// </summary>
public class GUIRect
{
	private GUIObject _owner;
	private float _xoffset;
	private float _yoffset;
	private float _width = 100;
	private float _height = 100;

	public GUIRect(GUIObject owner)
	{
		_owner = owner;
	}

	private GUIEd_Object mono
	{
		get { return _owner.monoObject; }
	}

	public float xoffset
	{
		get { return mono != null ? mono.xOffsetAsPixels : _xoffset; }
		set { if (mono != null) mono.xOffsetAsPixels = value; else _xoffset = value; }
	}

	public float yoffset
	{
		get { return mono != null ? mono.yOffsetAsPixels : _yoffset; }
		set { if (mono != null) mono.yOffsetAsPixels = value; else _yoffset = value; }
	}

	public float width
	{
		get { return mono != null ? mono.widthAsPixels : _width; }
		set { if (mono != null) mono.widthAsPixels = value; else _width = value; }
	}

	public float height
	{
		get { return mono != null ? mono.heightAsPixels : _height; }
		set { if (mono != null) mono.heightAsPixels = value; else _height = value; }
	}

	public Rect rect
	{
		get { return new Rect(xoffset, yoffset, width, height); }
	}

	/// <summary>
	/// Takes over the GUIEd_Object's current values, so they stay if it goes.
	/// </summary>
	public void UpdateRect()
	{
		if (mono == null)
		{
			return;
		}

		_xoffset = mono.xOffsetAsPixels;
		_yoffset = mono.yOffsetAsPixels;
		_width = mono.widthAsPixels;
		_height = mono.heightAsPixels;
	}
}
