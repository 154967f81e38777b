using DeepThought;
using UnityEngine;

/// <summary>
/// A laid-out GUI element built from a GUIEd_Object (its monoObject). Its screen rectangle is
/// worked out from its bounds and anchor inside its parent's rectangle whenever it is read, in
/// pixels with the origin top left. Image and text data are re-read from the monoObject on each
/// change key it sends.
/// </summary>
public class GUIObject : Neuron, IGUIObject
{
	private static Neuron s_activateMessage;
	private static Neuron s_deactivateMessage;

	private GUIEd_Object _monoObject;
	private GameObject _gameObject;
	private GUIRect _bounds;
	private GUIAnchor _anchor;
	private GUIObjectImageData _imageData;
	private GUIObjectTextData _textData;
	private Texture _imageAsset;
	private TexturePack _texturePack;
	private FontPack _fontPack;
	private GUITextStyle _textStyle;
	private bool _active = true;
	private bool _visible = true;
	private bool _initialised;

	public GUIObject(Neuron parent, CreationParameters parameters)
		: base(parent, parameters)
	{
		_monoObject = parameters.param as GUIEd_Object;
		_bounds = new GUIRect(this);
		_anchor = new GUIAnchor(this);
	}

	public static void StaticInitialise()
	{
		s_activateMessage = Extensions.CreateMessage(ACTIVATE_STRING, DOWN_STRING);
		s_deactivateMessage = Extensions.CreateMessage(DEACTIVATE_STRING, DOWN_STRING);
	}

	#region Properties
	public GUIEd_Object monoObject
	{
		get { return _monoObject; }
		set { _monoObject = value; }
	}

	public GameObject gameObject
	{
		get { return _gameObject; }
		set { _gameObject = value; }
	}

	public GUIRect bounds
	{
		get { return _bounds; }
	}

	public IGUIAnchor anchor
	{
		get { return _anchor; }
	}

	public GUIObjectImageData imageData
	{
		get { return _imageData; }
	}

	public GUIObjectTextData textData
	{
		get { return _textData; }
	}

	public bool initialised
	{
		get { return _initialised; }
	}

	public IGUIObject uiGroup
	{
		get
		{
			IGUIObject parent = getParent() as IGUIObject;
			return parent == null ? this : parent.uiGroup;
		}
	}

	public string localisationRoot
	{
		get
		{
			IGUIObject group = uiGroup;
			return group == this ? null : group.localisationRoot;
		}
	}

	public float depth
	{
		get
		{
			IGUIObject parent = getParent() as IGUIObject;
			Neuron zdepth = tryGetChild("zdepth");
			return (parent == null ? 0 : parent.depth) + (zdepth == null ? 0 : zdepth.Number);
		}
	}

	/// <summary>
	/// Sends activate or deactivate down this branch, so its buttons follow.
	/// </summary>
	public bool active
	{
		get { return _active; }
		set
		{
			if (s_activateMessage == null)
			{
				StaticInitialise();
			}

			_active = value;
			message(value ? s_activateMessage : s_deactivateMessage);
		}
	}

	/// <summary>
	/// Shows or hides this branch without changing its input.
	/// </summary>
	public bool visible
	{
		get { return _visible; }
		set
		{
			_visible = value;
			RefreshShown(this);
		}
	}

	/// <summary>
	/// True while this object, every GUIObject above it and its screen dock are active and visible.
	/// </summary>
	internal bool shown
	{
		get
		{
			if (!_active || !_visible)
			{
				return false;
			}

			GUIObject parentObject = getParent() as GUIObject;

			if (parentObject != null)
			{
				return parentObject.shown;
			}

			IGUIObject dock = getParent() as IGUIObject;
			return dock == null || dock.active;
		}
	}

	public float alphaInShader
	{
		set
		{
			if (_imageData != null)
			{
				_imageData.alphaInShader = value;
			}
		}
	}
	#endregion

	#region Layout
	public Rect screenBounds
	{
		get
		{
			IGUIObject parent = getParent() as IGUIObject;
			Rect area = parent != null ? parent.screenBounds : FullScreen();

			float x, y, width, height;
			LayoutAxis(area.x, area.width, _bounds.xoffset, _bounds.width, _anchor.left, _anchor.right, _anchor.anchorModeH, out x, out width);
			LayoutAxis(area.y, area.height, _bounds.yoffset, _bounds.height, _anchor.top, _anchor.bottom, _anchor.anchorModeV, out y, out height);

			if (_anchor.lockaspect == GUIAnchor.LockAspect.Width)
			{
				width = height * _anchor.lockratio;
			}
			else if (_anchor.lockaspect == GUIAnchor.LockAspect.Height && _anchor.lockratio != 0)
			{
				height = width / _anchor.lockratio;
			}

			return new Rect(x, y, width, height);
		}
	}

	/// <summary>
	/// One axis: anchored at both edges (or Stretch) the offset is kept to each edge, at the far edge
	/// only it is kept from that edge, at neither the object is centred and moved by the offset.
	/// </summary>
	private static void LayoutAxis(float areaStart, float areaSize, float offset, float size, bool near, bool far, AnchorMode mode, out float start, out float length)
	{
		length = size;

		if ((near && far) || mode == AnchorMode.Stretch)
		{
			start = areaStart + offset;
			length = areaSize - 2 * offset;
		}
		else if (near)
		{
			start = areaStart + offset;
		}
		else if (far)
		{
			start = areaStart + areaSize - offset - size;
		}
		else
		{
			start = areaStart + (areaSize - size) * 0.5f + offset;
		}
	}

	private static Rect FullScreen()
	{
		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;
		return layout != null ? new Rect(0, 0, layout.ScreenWidth, layout.ScreenHeight) : new Rect(0, 0, Screen.width, Screen.height);
	}

	/// <summary>
	/// Re-reads the monoObject and redraws this object and the GUIObjects below it.
	/// </summary>
	public void Refresh(bool force)
	{
		if (_monoObject != null)
		{
			_bounds.UpdateRect();

			if (_monoObject.image != null || _monoObject.texturePack != null)
			{
				CheckForImageData();
			}

			if (_monoObject.fontPack != null || !string.IsNullOrEmpty(_monoObject.textid))
			{
				CheckForTextData();
			}
		}

		Redraw(force);
	}

	private void Redraw(bool force)
	{
		if (_imageData != null)
		{
			_imageData.Initialise(force);
		}

		if (_textData != null)
		{
			_textData.Initialise(force);
		}

		foreach (Neuron child in this)
		{
			GUIObject childObject = child as GUIObject;

			if (childObject != null)
			{
				childObject.Redraw(false);
			}
		}
	}

	private static void RefreshShown(GUIObject guiObject)
	{
		if (guiObject._imageData != null)
		{
			guiObject._imageData.RefreshShown();
		}

		foreach (Neuron child in guiObject)
		{
			GUIObject childObject = child as GUIObject;

			if (childObject != null)
			{
				RefreshShown(childObject);
			}
		}
	}
	#endregion

	#region Assets
	internal Texture imageAsset
	{
		get { return _imageAsset; }
	}

	internal TexturePack texturePack
	{
		get { return _texturePack; }
	}

	internal FontPack fontPack
	{
		get { return _fontPack; }
	}

	public void SetImageAsset(Texture texture)
	{
		_imageAsset = texture;
	}

	public void SetTexturePackAsset(TexturePack pack)
	{
		_texturePack = pack;
	}

	public void SetFontPackAsset(FontPack pack)
	{
		_fontPack = pack;
	}

	public void SetTextStyleRef(GUITextStyle style)
	{
		_textStyle = style;
	}

	public void CheckForImageData()
	{
		if (_imageData == null)
		{
			_imageData = new GUIObjectImageData(this);
		}
	}

	private void CheckForTextData()
	{
		if (_textData == null)
		{
			_textData = new GUIObjectTextData(this);
		}
	}

	public void Deinitialise()
	{
		if (_imageData != null)
		{
			_imageData.Deinitialise();
			_imageData = null;
		}

		_textData = null;
		_initialised = false;
		kill();
	}
	#endregion

	#region Messages
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		switch (messageItem.getName())
		{
			case INITIALISE_STRING:
				_initialised = true;
				break;

			case ACTIVATE_STRING:
			case DEACTIVATE_STRING:
				if (_imageData != null)
				{
					_imageData.RefreshShown();
				}
				break;
		}
	}

	/// <summary>
	/// The keys are the GUIEd_Object change names; the values themselves are read from it.
	/// </summary>
	public override bool onChange(string changePath)
	{
		switch (changePath)
		{
			case GUIEd_Object.IMAGE_CHANGE:
				if (_monoObject != null)
				{
					_imageAsset = _monoObject.image;
				}
				Refresh(false);
				return true;

			case GUIEd_Object.PACK_CHANGE:
				if (_monoObject != null)
				{
					_texturePack = _monoObject.texturePack;
				}
				Refresh(false);
				return true;

			case "fontpack":
				if (_monoObject != null)
				{
					_fontPack = _monoObject.fontPack;
				}
				Refresh(false);
				return true;

			case GUIEd_Object.PACK_INDEX_CHANGE:
			case GUIEd_Object.OFFSET_CHANGE:
			case GUIEd_Object.FITTING_CHANGE:
			case GUIEd_Object.IMAGE_SCALE_CHANGE:
			case GUIEd_Object.IMAGE_ROTATION_CHANGE:
			case GUIEd_Object.HORIZONTAL_SKEW_CHANGE:
			case GUIEd_Object.SHADER_CHANGE:
			case GUIEd_Object.COLOUR_CHANGE:
			case GUIEd_Object.ANCHOR_CHANGE:
			case GUIEd_Object.BOUNDS_CHANGE:
			case GUIEd_Object.TEXT_ID_CHANGE:
			case GUIEd_Object.TEXT_SCALE_CHANGE:
			case GUIEd_Object.TEXT_PERCENT_SCALE_CHANGE:
			case GUIEd_Object.TEXT_ALIGN_CHANGE:
			case GUIEd_Object.TEXT_FITTING_CHANGE:
			case GUIEd_Object.TEXT_LINE_HEIGHT_CHANGE:
			case GUIEd_Object.TEXT_WORD_WRAP_CHANGE:
			case GUIEd_Object.TEXT_ROTATION_CHANGE:
			case "zdepth":
				Refresh(changePath == GUIEd_Object.SHADER_CHANGE);
				return true;
		}

		return base.onChange(changePath);
	}
	#endregion

	/// <summary>
	/// Outlines the object in the scene view; the editor draws gizmos, a player does not.
	/// </summary>
	public void OnDrawGizmos(Camera camera, Color colour)
	{
	}
}
