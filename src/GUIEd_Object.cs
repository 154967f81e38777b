/*
 * Builds one GUI element as a runtime GUIObject from the settings of this editor component, then
 * keeps the two in step. Refresh calls CreateObject, which copies the inspector fields into their
 * private mirrors. It then writes the name, depth, drag flags and any event handlers into a uiobj
 * XML fragment, adds that under the given parent neuron, and attaches images, packs, text style
 * and the button neuron. After that, UpdateNodeValues (run by Update in play mode) compares fields
 * with their mirrors and reports each difference to the runtime object as an onChange key.
 * Interaction states and script calls start legacy Animation clips, registered under per-object
 * names, and mark the child hierarchy as animating.
 */
using UnityEngine;

using DeepThought;

/// <summary>
/// Unity also calls Start, Update and the gizmo callback in the editor, which is why several
/// methods branch on Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Object : MonoBehaviour 
{
	/// <summary>
	/// These keys are passed to the runtime object's onChange so that it knows which group of
	/// properties to rebuild.
	/// </summary>
	public const string		IMAGE_CHANGE =			"image";
	public const string		PACK_CHANGE	=			"pack";
	public const string		PACK_INDEX_CHANGE =		"texturePackIndex";
	public const string		OFFSET_CHANGE = 		"imageoffset";
	public const string		FITTING_CHANGE = 		"fitting";
	public const string		IMAGE_SCALE_CHANGE = 	"imagescale";
	public const string		IMAGE_ROTATION_CHANGE = "imagerot";
	public const string		HORIZONTAL_SKEW_CHANGE ="horizontalskew";
	public const string		SHADER_CHANGE = 		"shader";
	
	public const string		COLOUR_CHANGE = 		"colour";

	public const string		ANCHOR_CHANGE = 		"anchor";
	public const string		BOUNDS_CHANGE = 		"bounds";
	
	public const string		TEXT_ID_CHANGE = 		"textid";
	public const string		TEXT_FONT_CHANGE = 		"textfont";
	public const string		TEXT_SCALE_CHANGE = 	"textscale";
	public const string 	TEXT_PERCENT_SCALE_CHANGE = "textscaleAsPercentage";
	public const string		TEXT_ALIGN_CHANGE = 	"textalign";
	/// <summary>
	/// This holds the same string as TEXT_ALIGN_CHANGE, so an anchor change and an alignment change
	/// reach the object as the same notification.
	/// </summary>
	public const string		TEXT_ANCHOR_CHANGE = 	"textalign";
	public const string		TEXT_FITTING_CHANGE = 	"textfitting";
	public const string		TEXT_LINE_HEIGHT_CHANGE="lineheight";
	public const string		TEXT_WORD_WRAP_CHANGE = "wordwrap";
	public const string		TEXT_ROTATION_CHANGE = 	"textrotation";

	private const string	defaultShader			= "Custom/VertexColorUnlit";
	
	/// <summary>
	/// Each public field is edited in the inspector, and its underscore twin holds the value last
	/// applied. The Poll methods compare the two and notify the runtime object only when they
	/// differ.
	/// </summary>
	public bool				isActive				= true;
	private bool			_isActive				= true;
	
	public bool				isVisible				= true;
	private bool			_isVisible				= true;	
	
	public bool				isInteractive			= true;
	private bool			_isInteractive			= true;	
	
	public float			zdepth					= 0;
	private float			_zdepth					= 0;
	
	public bool				showBounds				= false;
	
	public float			xoffset					= 0;
	private float			_xoffset				= 0;
	
	public float			yoffset					= 0;
	private float			_yoffset				= 0;	
	
	public float			width					= 100;
	private float			_width					= 100;	
	
	public float			height					= 100;
	private float			_height					= 100;	
	
	
	public MeasurementUnit xoffsetunit;
	private MeasurementUnit _xoffsetunit;
	
	public MeasurementUnit yoffsetunit;
	private MeasurementUnit _yoffsetunit;
	
	public MeasurementUnit widthunit;
	private MeasurementUnit _widthunit;
	
	public MeasurementUnit heightunit;
	private MeasurementUnit _heightunit;
	

	public bool				showAnchor				= false;
	
	public bool				showVerticalAnchor= false;

	public bool				showHorizontalAnchor	= false;

	public bool				top						= true;
	private bool			_top					= true;
	
	public bool				bottom					= false;	
	private bool			_bottom					= false;			
	
	public bool				left					= true;
	private bool			_left					= true;	
	
	public bool				right					= false;
	private bool			_right					= false;
	
	public AnchorMode		anchorModeV;
	private AnchorMode		_anchorModeV;
	
	public AnchorMode		anchorModeH;
	private AnchorMode		_anchorModeH;
	
	/// <summary>
	/// Both the ratio and the aspect lock are copied by SetAnchor, and PollAnchor watches them for
	/// changes.
	/// </summary>
	public float			lockratio				= 1;
	private float			_lockratio				= 1;

	public GUIAnchor.LockAspect	lockaspect;
	private GUIAnchor.LockAspect _lockaspect;	


	public bool				showText				= false;
	
	public GUIEd_TextStyle	textstyle				= null;
	
	public string			textid					= string.Empty;
	private string			_textid					= string.Empty;
	
	public float			textscale				= 1.0f;
	private float			_textscale				= 1.0f;

	public bool				textscaleAsPercentage	= false;
	private bool			_textscaleAsPercentage	= false;
	
	public TextAsset		textfont				= null;
	private TextAsset		_textfont				= null;

	public FontPack			fontPack				= null;
	private FontPack		_fontPack				= null;


	public GUIObjectTextData.Alignment textalign;
	private GUIObjectTextData.Alignment _textalign;

	public GUIObjectTextData.Anchor textanchor;
	private GUIObjectTextData.Anchor _textanchor;
	
	/// <summary>
	/// The mirror starts at the enum default, but SetTextProperties copies the real value before
	/// any poll compares them.
	/// </summary>
	public GUIObjectTextData.Fitting textfitting	= GUIObjectTextData.Fitting.FIT_SMALLER;
	private GUIObjectTextData.Fitting _textfitting;

	public float			lineheight				= 1.0f;
	private float			_lineheight				= 1.0f;

	public float			textrotation			= 0;
	private float			_textrotation			= 0;

	public bool				wordwrap				= true;
	private bool			_wordwrap				= false;
	

	/// <summary>
	/// SetImageProperties replaces an empty or null shader with defaultShader and writes it back
	/// here.
	/// </summary>
	public string 			shader					= defaultShader;
	private string			_shader					= null;
	
	
	public Texture			gradient				= null;
	public float			gradientY				= 0;
	
	
	public bool 			showImage				= false;
	public Texture 			image					= null;
	private Texture 		_image					= null;

	public TexturePack 		texturePack				= null;
	private TexturePack 	_texturePack			= null;

	/// <summary>
	/// Stored as a float, but every use truncates it to an int, so 2.9 selects entry 2.
	/// </summary>
	public float 			texturePackIndex		= 0;
	private float 			_texturePackIndex		= 0;
	
	
	public bool				showImageProperties		= false;

  	public GUIObjectImageData.Fitting imagefitting	= GUIObjectImageData.Fitting.FIT;
	private GUIObjectImageData.Fitting _imagefitting;
	
	public GUIObjectImageData.Anchor imageanchor;
	private GUIObjectImageData.Anchor _imageanchor;
	
	public float			imageoffsetx			= 0;
	private float			_imageoffsetx			= 0;
	
	public float			imageoffsety			= 0;
	private float			_imageoffsety			= 0;
	
	public float			imagescalex				= 1;
	private float			_imagescalex			= 1;
	
	public float			imagescaley				= 1;
	private float			_imagescaley			= 1;
	
	public float			horizontalskew			= 0;
	private float			_horizontalskew			= 0;
	
	public float			imagerot				= 0;
	private float			_imagerot				= 0;

	public bool				showVertexColors		= false;

	public UnityEngine.Color topLeft				= UnityEngine.Color.white;
	private UnityEngine.Color _topLeft				= UnityEngine.Color.white;	
	
	public UnityEngine.Color topRight				= UnityEngine.Color.white;
	private UnityEngine.Color _topRight				= UnityEngine.Color.white;	
	
	public UnityEngine.Color bottomLeft				= UnityEngine.Color.white;
	private UnityEngine.Color _bottomLeft			= UnityEngine.Color.white;	
	
	public UnityEngine.Color bottomRight			= UnityEngine.Color.white;
	private UnityEngine.Color _bottomRight			= UnityEngine.Color.white;	



	public AnimationClip  guiAnimation				= null;
	private AnimationClip _guiAnimation				= null;



	public bool				showInteractiveOptions				= false;

	public bool				showInteractiveOptions_Over			= false;


	public AnimationClip	onOverAnimation			= null;
	private AnimationClip	_onOverAnimation		= null;

	public GUIEd_Event[]	onOverEvents			= null;

	public SignalSender		onOverSignals			= null;

	public GUIEd_Object		onOverState				= null;




	public bool				showInteractiveOptions_Leave		= false;

	public AnimationClip	onLeaveAnimation		= null;
	private AnimationClip	_onLeaveAnimation		= null;

	public GUIEd_Event[]	onLeaveEvents			= null;

	public SignalSender		onLeaveSignals			= null;

	public GUIEd_Object		onLeaveState			= null;
	
	


	public bool				showInteractiveOptions_Press		= false;

	public AnimationClip	onPressAnimation		= null;
	private AnimationClip	_onPressAnimation		= null;

	public GUIEd_Event[]	onPressEvents			= null;

	public SignalSender		onPressSignals			= null;

	public GUIEd_Object		onPressState			= null;
	
	

	
	public bool				showInteractiveOptions_Release		= false;
	
	public AnimationClip	onReleaseAnimation		= null;
	private AnimationClip	_onReleaseAnimation		= null;
	
	public GUIEd_Event[]	onReleaseEvents			= null;
	
	public SignalSender		onReleaseSignals		= null;
	
	public GUIEd_Object		onReleaseState			= null;
	
	
	
	
	public bool				showInteractiveOptions_Held			= false;

	public bool				dragOnHeld				= false;
	private bool			_dragOnHeld				= false;

	public bool				leaveOnDrag				= true;
	private bool			_leaveOnDrag			= true;

	public AnimationClip	onHeldAnimation			= null;
	private AnimationClip	_onHeldAnimation		= null;

	public GUIEd_Event[]	onHeldEvents			= null;
	
	public SignalSender		onHeldSignals			= null;
	
	public GUIEd_Object		onHeldState				= null;





	/// <summary>
	/// This is the runtime object built from XML in CreateObject. Most methods check it for null,
	/// because it stays null until a Refresh succeeds.
	/// </summary>
	public GUIObject		_object					= null;

	/// <summary>
	/// Set only when the object has events, by looking up the child named "button" that the XML
	/// declares.
	/// </summary>
	private GUIInputButton	_buttonNeuron			= null;
	
	public 	Color			gizmoColor				= Color.yellow;
	
	/// <summary>
	/// Kept from Refresh so that gizmos can be drawn through the GUI camera.
	/// </summary>
	private Camera			_guiCamera				= null;
	
	/// <summary>
	/// This holds the generated XML only while CreateObject runs, and it is cleared right after
	/// parent.add and in DeInit.
	/// </summary>
	public string 			_xml					= null;

	/// <summary>
	/// Holds the Animation state name (clip name + "_" + object name) of the clip started last, or
	/// null after OnStopAnimation.
	/// </summary>
	private string			_currentAnimation		= null;
	
	/// <summary>
	/// Static, so changing it affects the gizmo colour of every interactive object refreshed
	/// afterwards.
	/// </summary>
	public static Color 	INTERACTIVITY_COLOUR	= Color.magenta;

	/// <summary>
	/// Percent offsets are stored as fractions of the parent's screen width, or of Screen.width
	/// when there is no parent: 0.25 with a parent 800 wide gives 200 pixels.
	/// </summary>
	public float xOffsetAsPixels
	{
		get { return xoffset * (xoffsetunit == MeasurementUnit.Percent ? (parent ? parent._object.screenBounds.width : Screen.width) : 1.0f); }
		set
		{
			// When both left and right are set, the assignment is ignored and xoffset keeps its
			// stored value. Otherwise 200 pixels with an 800-wide parent stores 0.25 in Percent
			// mode, or 200 in pixel mode.
			if(!left || !right)
			{
				xoffset = xoffsetunit == MeasurementUnit.Percent ? value / (parent ? parent._object.screenBounds.width : (float)Screen.width) : value;
			}
		}
	}
	
	/// <summary>
	/// Same conversion as xOffsetAsPixels, but it uses heights and the top/bottom anchor pair.
	/// </summary>
	public float yOffsetAsPixels
	{
		get { return yoffset * (yoffsetunit == MeasurementUnit.Percent ? (parent ? parent._object.screenBounds.height : Screen.height) : 1.0f); }
		set
		{
			if(!top || !bottom)
			{
				yoffset = yoffsetunit == MeasurementUnit.Percent ? value / (parent ? parent._object.screenBounds.height : (float)Screen.height) : value;
			}
		}
	}
	
	public Vector2 offsetAsPixels
	{
		get { return new Vector2(xOffsetAsPixels, yOffsetAsPixels); }
		set
		{
			xOffsetAsPixels = value.x;
			yOffsetAsPixels = value.y;
		}
	}
	
	/// <summary>
	/// This sums the local pixel offsets up the parent chain: a child at 50 under a parent whose
	/// absolute offset is 100 gives 150.
	/// </summary>
	public float absoluteXOffsetAsPixels
	{
		get { return xOffsetAsPixels + (parent ? parent.absoluteXOffsetAsPixels : 0); }
		// The parent's absolute offset is subtracted so that the stored local offset lands at the
		// requested absolute position. The anchor guard in xOffsetAsPixels still applies.
		set { xOffsetAsPixels = value - (parent ? parent.absoluteXOffsetAsPixels : 0); }
	}
	
	public float absoluteYOffsetAsPixels
	{
		get { return yOffsetAsPixels + (parent ? parent.absoluteYOffsetAsPixels : 0); }
		set { yOffsetAsPixels = value - (parent ? parent.absoluteYOffsetAsPixels : 0); }
	}
	
	public Vector2 absoluteOffsetAsPixels
	{
		get { return new Vector2(absoluteXOffsetAsPixels, absoluteYOffsetAsPixels); }
		set
		{
			absoluteXOffsetAsPixels = value.x;
			absoluteYOffsetAsPixels = value.y;
		}
	}
	
	/// <summary>
	/// Width uses the same fraction-or-pixels rule and the same left-and-right guard as
	/// xOffsetAsPixels.
	/// </summary>
	public float widthAsPixels
	{
		get { return width * (widthunit == MeasurementUnit.Percent ? (parent ? parent._object.screenBounds.width : Screen.width) : 1.0f); }
		set
		{
			if(!left || !right)
			{
				width = widthunit == MeasurementUnit.Percent ? value / (parent ? parent._object.screenBounds.width : (float)Screen.width) : value;
			}
		}
	}
	
	/// <summary>
	/// Height uses the same fraction-or-pixels rule and the same top-and-bottom guard as
	/// yOffsetAsPixels.
	/// </summary>
	public float heightAsPixels
	{
		get { return height * (heightunit == MeasurementUnit.Percent ? (parent ? parent._object.screenBounds.height : Screen.height) : 1.0f); }
		set
		{
			if(!top || !bottom)
			{
				height = heightunit == MeasurementUnit.Percent ? value / (parent ? parent._object.screenBounds.height : (float)Screen.height) : value;
			}
		}
	}
	
	public Vector2 sizeAsPixels
	{
		get { return new Vector2(widthAsPixels, heightAsPixels); }
		set
		{
			widthAsPixels = value.x;
			heightAsPixels = value.y;
		}
	}
	
	public GUIInputButton button
	{
		get { return _buttonNeuron; }
	}
	
	/// <summary>
	/// path is relative to this transform, such as "Panel/Button". The result is null when no child
	/// matches or the match has no GUIEd_Object.
	/// </summary>
	public GUIEd_Object GetGUIObject(string path)
	{
		Transform t = this.transform.Find(path);
		
		if(t == null)
			return null;
		
		return t.gameObject.GetComponent<GUIEd_Object>();
	}

	
	public void Start () 
	{
		if(Application.isPlaying || _refreshed)
			return;
		
		GameObject guiCamera = GameObject.Find("GUICamera");
		
		if(guiCamera == null)
			return;
	}
	
	private bool _refreshed = false;
	private bool _animating = false;

	public bool hasEvents;
	public bool hasOverEvents;
	public bool hasLeaveEvents;
	public bool hasPressEvents;
	public bool hasReleaseEvents;
	public bool hasHeldEvents;

	/// <summary>
	/// In the editor, force is true, so an existing runtime object is deinitialised before it is
	/// rebuilt. In play mode, an existing object is kept and only reconfigured.
	/// </summary>
	public void Refresh(Camera camera_, DeepThought.Neuron parent)
	{
		_guiCamera = camera_;
		
		CreateObject(parent, null, !Application.isPlaying);
		_animating = false;
		_refreshed = true;
		
		// CreateObject leaves _object null when the parent is null or when parent.add does not
		// return a GUIObject.
		if(_object == null)
		{
			Debug.LogError("Could not create " + name);
			return;
		}
		
		renderObject = _object.gameObject;
	}
	
	private void DeInit()
	{
		_object.Deinitialise();
		_xml = null;
	}
	
	public GameObject renderObject = null;
	/// <summary>
	/// A null parent returns at once and leaves _object and all mirrors untouched.
	/// </summary>
	private void CreateObject(DeepThought.Neuron parent, GameObject renderObject = null, bool force = false)
	{
		if(parent == null)
			return;
		
		// modified decides whether new XML is built and added. It is false only when an object
		// already exists during play.
		bool modified = true;
		
		if(_object != null)
		{
			if(Application.isPlaying)
			{
				modified = false;
			}
			else if(force)
			{
				DeInit();
			}
		}
			
		// The mirrors are filled before building so that the next Poll pass sees no spurious
		// differences.
		_isActive = isActive;
		_isVisible = isVisible;
		_isInteractive = isInteractive;
		
		_zdepth = zdepth;
		
		SetAnchor();
		SetBounds();
		SetVertexColors();
		SetImageProperties();
		SetTextProperties();

		// A state counts as having events if it has a clip, a non-empty event array, or a signal
		// sender with at least one receiver.
		hasOverEvents = onOverAnimation != null || 
						(onOverEvents != null && onOverEvents.Length > 0) ||
						(onOverSignals != null && 
							onOverSignals.receivers != null && 
							onOverSignals.receivers.Length > 0);

		hasLeaveEvents = onLeaveAnimation != null || 
						(onLeaveEvents != null && onLeaveEvents.Length > 0) ||
						(onLeaveSignals != null && 
							onLeaveSignals.receivers != null && 
							onLeaveSignals.receivers.Length > 0);

		hasPressEvents = onPressAnimation != null || 
						(onPressEvents != null && onPressEvents.Length > 0) ||
						(onPressSignals != null && 
							onPressSignals.receivers != null && 
						onPressSignals.receivers.Length > 0);

		hasReleaseEvents = onReleaseAnimation != null || 
						(onReleaseEvents != null && onReleaseEvents.Length > 0) ||
						(onReleaseSignals != null && 
							onReleaseSignals.receivers != null && 
							onReleaseSignals.receivers.Length > 0);

		hasHeldEvents = onHeldAnimation != null || 
						(onHeldEvents != null && onHeldEvents.Length > 0) ||
						(onHeldSignals != null && 
							onHeldSignals.receivers != null && 
							onHeldSignals.receivers.Length > 0);
		
		hasEvents = hasOverEvents || hasLeaveEvents || hasPressEvents || hasReleaseEvents || hasHeldEvents;		
		
		// Interactive objects draw their gizmo in INTERACTIVITY_COLOUR, and all others draw it in
		// yellow.
		gizmoColor = hasEvents ? INTERACTIVITY_COLOUR : Color.yellow;
		
		_dragOnHeld = dragOnHeld;
		
		_leaveOnDrag = leaveOnDrag;
		
		// These sync the clip mirrors, which ConfigureAnimation and ObjectStateChanged read, so
		// they must run before any animation starts.
		UpdateAnimation("onOverAnimation", ref _onOverAnimation, ref onOverAnimation);
		UpdateAnimation("onLeaveAnimation", ref _onLeaveAnimation, ref onLeaveAnimation);
		UpdateAnimation("onPressAnimation", ref _onPressAnimation, ref onPressAnimation);
		UpdateAnimation("onHeldAnimation", ref _onHeldAnimation, ref onHeldAnimation);
		UpdateAnimation("onReleaseAnimation", ref _onReleaseAnimation, ref onReleaseAnimation);
		UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
				
		
		
		
		if(modified)
		{
			System.Text.StringBuilder sb	= new System.Text.StringBuilder();
			// zdepth is floored, so 2.7 is written as "2". The result starts a fragment such as
			// <uiobj name="Panel" zdepth="2".
			sb.AppendFormat("<uiobj name=\"{0}\" zdepth=\"{1}\"", name, Mathf.FloorToInt(zdepth));
			
			bool hasTextureItem = false;
			if(texturePack != null)
			{
				// Init runs before GetNames so that the names list is available. An index outside
				// it only logs a warning, and the build goes on.
				texturePack.Init();
				
				string[] names = texturePack.GetNames();
				int index = (int)texturePackIndex;
				
				if (index < 0 || index >= names.Length) 
				{
					Debug.LogWarning(name + " has a texturePackIndex out of range: " + index);
				}
				else 
				{
					hasTextureItem = true;
				}
			}

			if(image != null)
				hasTextureItem = true;
			
			if(hasTextureItem)
			{
			}
	
			// bool.ToString gives "True" or "False", so it is lowered to "true" or "false" for the
			// XML.
			sb.AppendFormat(" dragOnHeld=\"{0}\"", _dragOnHeld.ToString().ToLower());
			
			sb.AppendFormat(" leaveOnDrag=\"{0}\"", _leaveOnDrag.ToString().ToLower());
			
			
			
			sb.Append(">");
			
			
			if(hasEvents)
			{
				// The element is named "button" so that the getNeuron("button") lookup below finds
				// it. Each event list becomes its own child XML through GetEventXml.
				sb.Append("<button name=\"button\" relay=\"tick\">");
	
				sb.Append(GUIEd_Event.GetEventXml("onOver", onOverEvents));
				sb.Append(GUIEd_Event.GetEventXml("onLeave", onLeaveEvents));
				sb.Append(GUIEd_Event.GetEventXml("onPress", onPressEvents));
				sb.Append(GUIEd_Event.GetEventXml("onHeld", onHeldEvents));
				sb.Append(GUIEd_Event.GetEventXml("onRelease", onReleaseEvents));
				
				sb.Append("</button>");
			}
	
			sb.Append("</uiobj>");

			_xml = sb.ToString();
			
			_object = parent.add(_xml, this) as GUIObject;
			// The XML is not kept once the object is created.
			_xml = null;
		}
		
		if(image != null)
			_object.SetImageAsset(image);

		if(texturePack != null)
			_object.SetTexturePackAsset(texturePack);

		if(fontPack != null)
			_object.SetFontPackAsset(fontPack);
		
		// The style is refreshed with the same force flag before its _style is handed over, so the
		// object gets a current reference.
		if(textstyle != null)
		{
			textstyle.Refresh(force);
			_object.SetTextStyleRef(textstyle._style);
		}

		
		if(hasEvents)
		{
			_buttonNeuron = _object.getNeuron("button") as GUIInputButton;
			
			// Links the button back to this component.
			if(_buttonNeuron != null)
				_buttonNeuron.SetEditorObject(this);
		}
			
		_object.message(Extensions.CreateMessage("initialise", "down"));
		_object.monoObject = this;
		_object.gameObject = gameObject;
		
		// Resets the transform to the origin.
		transform.position = Vector3.zero;
		
		// FullRefreshMode is a static flag, so it is raised only around this one Refresh and
		// lowered right after. If the reset were skipped, every later image refresh would also run
		// in full mode.
		GUIObjectImageData.FullRefreshMode = true;
		_object.Refresh(true);
        GUIObjectImageData.FullRefreshMode = false;
    }
	
	
	
	
	/// <summary>
	/// Maps interaction names to the mirrored state clips and cross-fades to them. Enable, Disable
	/// and any other string do nothing, and a state with no clip also does nothing.
	/// </summary>
	public void ObjectStateChanged(string interactionType)
	{
		switch(interactionType)
		{
		case "Press":
			StartAnimation(_onPressAnimation, StartAnimationType.CrossFade);
			break;

		case "Over":
			StartAnimation(_onOverAnimation, StartAnimationType.CrossFade);
			break;

		case "Release":
			StartAnimation(_onReleaseAnimation, StartAnimationType.CrossFade);
			break;

		case "Held":
			StartAnimation(_onHeldAnimation, StartAnimationType.CrossFade);
			break;

		case "Leave":
			StartAnimation(_onLeaveAnimation, StartAnimationType.CrossFade);
			break;
		
		case "Enable":
			break;

		case "Disable":
			break;
		}
	}
	
	/// <summary>
	/// Each of these public entry points first syncs the guiAnimation mirror, so a clip assigned
	/// since the last refresh is seen.
	/// </summary>
	public float OnGetAnimParametric()
	{
		UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
		return GetAnimParametric();
	}
		
	public bool OnGetAnimPlaying()
	{
		UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
		return GetAnimPlaying();
	}
		
	public void OnPlayAnimation(float speed = 1)
	{
		UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
		StartAnimation(guiAnimation, StartAnimationType.Play, speed);
	}
	
	/// <summary>
	/// animName must already be a state on the Animation component, that is, a name built by
	/// AnimationName such as "Pulse_Button".
	/// </summary>
	public void OnPlayAnimation(string animName, float speed = 1)
	{
		UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
		StartAnimation(animName, StartAnimationType.Play, -1, speed);
	}
	
	/// <summary>
	/// The clip is rewound before it is stopped, so a later start begins from the first frame.
	/// Every GUIEd_Object found in the hierarchy, including this one, is marked as no longer
	/// animating.
	/// </summary>
	public void OnStopAnimation()
	{
		if(animation != null)
		{
			animation.Rewind();
			animation.Stop();
		}
		
		_currentAnimation = null;

		GUIEd_Object[] objs = transform.GetComponentsInChildren<GUIEd_Object>();
		
		foreach(GUIEd_Object o in objs)
			o.animating = false;
		
		_animating = false;
	}
	
	/// <summary>
	/// Jumps back to the start without stopping; nothing happens before a clip has been started.
	/// </summary>
	public void OnRewindAnimation()
	{
		if(_currentAnimation != null)
			animation[_currentAnimation].normalizedTime = 0;
	}
	
	enum StartAnimationType
	{
		CrossFade,
		Play,
	}
	
	private void StartAnimation(AnimationClip clip, StartAnimationType startType, float speed = 1.0f)
	{
		if(clip != null)
		{
			string animName = AnimationName(clip);

			StartAnimation(animName, startType, clip.length, speed);
		}
	}

	/// <summary>
	/// If there is no Animation component, ConfigureAnimation creates one, but only in play mode
	/// and only when at least one clip is set.
	/// </summary>
	private void StartAnimation(string animName, StartAnimationType startType, float clipLength = -1, float speed = 1.0f)
	{
		if(animation == null)
		{
			ConfigureAnimation();
		}
		
		_currentAnimation = animName;
		
		animation[_currentAnimation].speed = speed;
		animation[_currentAnimation].time = 0.0f;
		
		switch(startType)
		{
		case StartAnimationType.CrossFade:
			// A clipLength of -1 makes the fade span the state's own clip length. StopAll stops
			// any other clip on this component.
			animation.CrossFade(_currentAnimation, clipLength == -1 ? animation[_currentAnimation].clip.length : clipLength, PlayMode.StopAll);
			break;
		case StartAnimationType.Play:
			animation.Play(_currentAnimation);
			break;
		}
		
		// The whole subtree is flagged, because UpdateNodeValues in play mode returns early for
		// objects that are not animating.
		GUIEd_Object[] objs = transform.GetComponentsInChildren<GUIEd_Object>();
		
		foreach(GUIEd_Object o in objs)
			o.animating = true;
		
		_animating = true;

		// Runs one update at once, so the first frame of the new clip is applied without waiting
		// for Update.
		UpdateNodeValues();
	}
		
	public bool animating
	{
		get { return _animating; }
		set { _animating = value; }
	}
	
	/// <summary>
	/// This returns 0 when there is no Animation component or no state for the current name, and
	/// otherwise the normalized time of the current clip.
	/// </summary>
	private float GetAnimParametric()
	{
		if(animation == null)
			return 0.0f;

		if(animation[_currentAnimation] == null)
			return 0.0f;
		
		return animation[_currentAnimation].normalizedTime;
	}

	/// <summary>
	/// Reports the enabled flag of the current state, and false when the component or state is
	/// missing.
	/// </summary>
	private bool GetAnimPlaying()
	{
		if(animation == null)
			return false;
		
		if(animation[_currentAnimation] == null)
			return false;
		
		return animation[_currentAnimation].enabled;
	}
	
	/// <summary>
	/// This is null for a root transform and for a parent without a GUIEd_Object. In those cases
	/// the pixel conversions fall back to Screen dimensions.
	/// </summary>
	public GUIEd_Object parent
	{
		get { return transform.parent == null ? null : transform.parent.GetComponent<GUIEd_Object>(); }
	}
	

	
	/// <summary>
	/// Names are joined with "/" from the root down, such as "Root/Panel/Button"; the root has no
	/// leading slash.
	/// </summary>
	public string path
	{
		get { return ((parent == null) ? string.Empty : parent.path + "/") + name; }
	}
	


	/// <summary>
	/// Adding the object name lets one clip asset serve several objects under different state
	/// names: clip "Pulse" on "Button" becomes "Pulse_Button".
	/// </summary>
	private string AnimationName(AnimationClip clip)
	{
		return clip.name +  "_" + name;
	}
	
	

	/// <summary>
	/// Draws nothing until a runtime object exists.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if(_object != null)
			_object.OnDrawGizmos(_guiCamera, gizmoColor);
	}

	/// <summary>
	/// Only play mode drives UpdateNodeValues from here.
	/// </summary>
	void Update()
	{
		if(Application.isPlaying)
		{
			UpdateNodeValues();
		}
	}

	/// <summary>
	/// Copies the eight position and size values into their mirrors and asks an existing object to
	/// recompute its rectangle.
	/// </summary>
	private void SetBounds()
	{
		_xoffset = xoffset;
		_yoffset = yoffset;
		_width = width;
		_height = height;
		
		_xoffsetunit = xoffsetunit;
		_yoffsetunit = yoffsetunit;
		_widthunit = widthunit;
		_heightunit = heightunit;
		
		if(_object != null)
		{
			_object.bounds.UpdateRect();
		}

	}	
	
	/// <summary>
	/// Any one of the eight differences triggers a single resync and a single BOUNDS_CHANGE.
	/// </summary>
	public void PollBounds()
	{
		
		if(_xoffset != xoffset ||
			_yoffset != yoffset ||
			_width != width ||
			_height != height ||
			_xoffsetunit != xoffsetunit ||
			_yoffsetunit != yoffsetunit ||
			_widthunit != widthunit ||
			_heightunit != heightunit)
		{
			SetBounds();
			
			if(_object != null)
			{
				_object.onChange(BOUNDS_CHANGE);
			}
		}
	}

	/// <summary>
	/// Only the mirrors are updated here; notifying the object is left to PollAnchor.
	/// </summary>
	private void SetAnchor()
	{
		_bottom = bottom;
		_right = right;
		_left = left;
		_top = top;
		_anchorModeV = anchorModeV;
		_anchorModeH = anchorModeH;
        
		
		
		_lockratio = lockratio;
		_lockaspect = lockaspect;
	}
	
	public void PollAnchor()
	{
		if(_top != top || 
			_bottom != bottom || 
			_left != left || 
			_right != right ||
			_anchorModeV != anchorModeV ||
			_anchorModeH != anchorModeH ||
			_lockaspect != lockaspect ||
			_lockratio != lockratio)
		{
			SetAnchor();
			
			if(_object != null)
			{
				_object.onChange(ANCHOR_CHANGE);
			}
		}
	}
	
	private void SetVertexColors()
	{
		_topLeft = topLeft;
		_topRight = topRight;
		_bottomLeft = bottomLeft;
		_bottomRight = bottomRight;
	}
	
	/// <summary>
	/// Sends one COLOUR_CHANGE for any number of changed corners.
	/// </summary>
	public void PollVertexColors()
	{
		if(topLeft != _topLeft ||
			topRight != _topRight ||
			bottomLeft != _bottomLeft ||
			bottomRight != _bottomRight)
		{
			SetVertexColors();
			
			if(_object != null)
				_object.onChange(COLOUR_CHANGE);
		}
	}
	
	
	private void SetImageProperties()
	{
		_image = image;
		_texturePack = texturePack;
		_texturePackIndex = texturePackIndex;
		_imagefitting = imagefitting;
		_imageanchor = imageanchor;
		_imageoffsetx = imageoffsetx;
		_imageoffsety = imageoffsety;
		_imagescalex = imagescalex;
		_imagescaley = imagescaley;
		_imagerot = imagerot;
		_horizontalskew = horizontalskew;
		
		// An empty shader name is replaced with the default so that the mirror never holds an
		// empty value. PollImageProperties does not make this substitution.
		if(shader == null || shader == string.Empty)
		{
			shader = defaultShader;
		}
		
		_shader = shader;
	}
	
	/// <summary>
	/// Each group is compared and notified on its own, so one poll can send several keys. The x and
	/// y offsets share OFFSET_CHANGE, the fitting and anchor share FITTING_CHANGE, and the two
	/// scales share IMAGE_SCALE_CHANGE.
	/// </summary>
	public void PollImageProperties()
	{
		if(_image != image)
		{
			_image = image;
			
			if(_object != null)
				_object.onChange(IMAGE_CHANGE);
		}
		
		if(_texturePack != texturePack)
		{
			_texturePack = texturePack;
			
			if(_object != null)
				_object.onChange(PACK_CHANGE);
		}
		
		if(_texturePackIndex != texturePackIndex)
		{
			_texturePackIndex = texturePackIndex;
			
			if(_object != null)
				_object.onChange(PACK_INDEX_CHANGE);
		}
		
		if(_imageoffsetx != imageoffsetx || _imageoffsety != imageoffsety)
		{
			_imageoffsetx = imageoffsetx;
			_imageoffsety = imageoffsety;
			
			if(_object != null)
				_object.onChange(OFFSET_CHANGE);
		}
		
		if(_imagefitting != imagefitting || _imageanchor != imageanchor)
		{
			_imagefitting = imagefitting;
			_imageanchor = imageanchor;

			if(_object != null)
				_object.onChange(FITTING_CHANGE);
		}

		if(_imagescalex != imagescalex || _imagescaley != imagescaley)
		{
			_imagescalex = imagescalex;
			_imagescaley = imagescaley;

			if(_object != null)
				_object.onChange(IMAGE_SCALE_CHANGE);
		}
		
		if(_imagerot != imagerot)
		{
			_imagerot = imagerot;

			if(_object != null)
				_object.onChange(IMAGE_ROTATION_CHANGE);
		}
		
		
		if(_horizontalskew != horizontalskew)
		{
			_horizontalskew = horizontalskew;

			if(_object != null)
				_object.onChange(HORIZONTAL_SKEW_CHANGE);
		}

		if(_shader != shader)
		{
			_shader = shader;

			if(_object != null)
				_object.onChange(SHADER_CHANGE);
		}
	}
	

    public void SetTextProperties()
	{
		_textid = textid;
		_textscale = textscale;
		_textscaleAsPercentage = textscaleAsPercentage;
		
		_textfont = textfont;
		_fontPack = fontPack;
		
		// In the editor, a bare font asset is converted to the first layout FontPack whose first
		// fontset uses it. The pack goes into both field and mirror, and textfont is cleared. Each
		// pack must have at least one fontset, because index 0 is read.
		if( !Application.isPlaying && _textfont != null && _fontPack == null )
		{
			GUIEd_Layout lay = GUIEd_Layout.Instance;
			
			foreach( FontPack pack in lay.fonts )
			{
				if( pack.fontsets[ 0 ].font == _textfont )
				{

                    _fontPack = fontPack = pack;
					
					_textfont = textfont = null;
					
					break;
				}
			}
		}
		
		
		_textalign = textalign;
		_textanchor = textanchor;
		_textfitting = textfitting;
		_lineheight = lineheight;
		_wordwrap = wordwrap;
		_textrotation = textrotation;
	}
	
	/// <summary>
	/// Text font changes are not compared here, and alignment and anchor both notify under
	/// "textalign".
	/// </summary>
	public void PollTextProperties()
	{
		if(_textid != textid)
		{
			_textid = textid;
			
			if(_object != null)
				_object.onChange(TEXT_ID_CHANGE);
		}
		
		if(_fontPack != fontPack)
		{
			_fontPack = fontPack;
			
			if(_object != null)
				_object.onChange("fontpack");
		}

		if(_textscale != textscale)
		{
			_textscale = textscale;
			
			if(_object != null)
				_object.onChange(TEXT_SCALE_CHANGE);
		}
		
		if(_textscaleAsPercentage != textscaleAsPercentage)
		{
			_textscaleAsPercentage = textscaleAsPercentage;
			
			if(_object != null)
				_object.onChange(TEXT_PERCENT_SCALE_CHANGE);
		}
		
		if(_textalign != textalign)
		{
			_textalign = textalign;
			
			if(_object != null)
				_object.onChange("textalign");
		}
		
		if(_textanchor != textanchor)
		{
			_textanchor = textanchor;
			
			if(_object != null)
				_object.onChange("textalign");
		}

		if(_textfitting != textfitting)
		{
			_textfitting = textfitting;
			
			if(_object != null)
				_object.onChange(TEXT_FITTING_CHANGE);
		}

		if(_lineheight != lineheight)
		{
			_lineheight = lineheight;
			
			if(_object != null)
				_object.onChange(TEXT_LINE_HEIGHT_CHANGE);
		}
		
		if(_wordwrap != wordwrap)
		{
			_wordwrap = wordwrap;
			
			if(_object != null)
				_object.onChange(TEXT_WORD_WRAP_CHANGE);
		}
		
		if(_textrotation != textrotation)
		{
			_textrotation = textrotation;
			
			if(_object != null)
				_object.onChange(TEXT_ROTATION_CHANGE);
		}
	}
	
	/// <summary>
	/// These set both copies at once, so UpdateNodeValues finds no difference and does not push the
	/// value to the runtime object.
	/// </summary>
	public void SetActive(bool value)
	{
		_isActive = isActive = value;
	}
	
	public void SetVisible(bool value)
	{
		_isVisible = isVisible = value;
	}
	
	public void SetInteractive(bool value)
	{
		_isInteractive = isInteractive = value;
	}
	
	/// <summary>
	/// The active and visible flags are compared with their mirrors, but the mirrors are not
	/// updated here.
	/// </summary>
	public void UpdateNodeValues()
	{
		if(_object == null)
			return;
		
		if(_isActive != isActive)
		{
			_object.active = isActive;
		}
		
		if(_isVisible != isVisible)
		{
			_object.visible = isVisible;
		}
		
		// An invisible object skips every poll below.
		if(!_object.visible)
			return;

		
		// In play mode polling goes on only while animating. If this object has no Animation
		// component or no current clip, the flag is cleared and the method returns.
		if(Application.isPlaying && !_animating)
			return;
		
		if(Application.isPlaying && animation != null && _currentAnimation != null)
		{
			AnimationState state = animation[_currentAnimation];
			
			if(state != null)
			{
				// With a zero time step the state is forced on and moved forward by a fixed 0.0167
				// per call, so the clip still advances.
				if(Time.deltaTime == 0)
				{
					state.weight = 1;
					state.enabled = true;
					state.time += 0.0167f;
				}
				
				// Clips that play once stop after normalized time passes 1. Loop and PingPong
				// clips keep running until stopped, and the rest of this call still polls.
				switch(state.wrapMode)
				{
				case WrapMode.Default:
				case WrapMode.Once:
				case WrapMode.ClampForever:
					{
						if(state.normalizedTime > 1.0f)
							OnStopAnimation();
						break;
					}
				}
			}
		}
		else if(Application.isPlaying)
		{
			_animating = false;
			return;
		}
		
		// The runtime value is floored, so 2.7 is sent as 2, while the mirror keeps the raw value.
		if(_zdepth != zdepth)
		{
			_object.setValue("zdepth", (float)Mathf.FloorToInt(zdepth));
			_zdepth = zdepth;
		}
		
		PollAnchor();
		PollBounds();
		PollImageProperties();
		PollVertexColors();
		
		if(!Application.isPlaying)
		{
			UpdateAnimation("onOverAnimation", ref _onOverAnimation, ref onOverAnimation);
			UpdateAnimation("onLeaveAnimation", ref _onLeaveAnimation, ref onLeaveAnimation);
			UpdateAnimation("onPressAnimation", ref _onPressAnimation, ref onPressAnimation);
			UpdateAnimation("onHeldAnimation", ref _onHeldAnimation, ref onHeldAnimation);
			UpdateAnimation("onReleaseAnimation", ref _onReleaseAnimation, ref onReleaseAnimation);
			UpdateAnimation("guiAnimation", ref _guiAnimation, ref guiAnimation);
		}
		
		
		
		// These neuron names match the attribute names written into the XML by CreateObject.
		UpdateBoolNeuron("dragOnHeld", ref _dragOnHeld, ref dragOnHeld);
		
		UpdateBoolNeuron("leaveOnDrag", ref _leaveOnDrag, ref leaveOnDrag);
	}
	
	/// <summary>
	/// The Update*Neuron helpers write to the named neuron and update the mirror only when the
	/// value differs. They return true when a write happened, and getNeuron must find the neuron.
	/// </summary>
	private bool UpdateFloatNeuron(string neuronPath, ref float old, ref float curr)
	{
		if(old == curr)
			return false;
		
		_object.getNeuron(neuronPath).Number = curr;
		
		old = curr;

		return true;
	}
	
	private bool UpdateBoolNeuron(string neuronPath, ref bool old, ref bool curr)
	{
		if(old == curr)
			return false;
		
		_object.getNeuron(neuronPath).Boolean = curr;
		
		old = curr;

		return true;
	}
	
	private bool UpdateStringNeuron(string neuronPath, ref string old, string curr)
	{
		if(old == curr)
			return false;
		
		_object.getNeuron(neuronPath).Text = curr;
		
		old = curr;

		return true;
	}
	
	/// <summary>
	/// The asset is handed to the object, and the neuron receives its name, or an empty string when
	/// it is cleared.
	/// </summary>
	private bool UpdateImageNeuron(string neuronPath, ref Texture old, ref Texture curr)
	{
		if(old == curr)
			return false;
		
		_object.SetImageAsset(curr);
		
		_object.getNeuron(neuronPath).Text = curr == null ? string.Empty : curr.name;

		old = curr;

		return true;
	}

	private bool UpdateTexturePackNeuron(string neuronPath, ref TexturePack old, ref TexturePack curr)
	{
		if(old == curr)
			return false;
		
		_object.SetTexturePackAsset(curr);
		
		_object.getNeuron(neuronPath).Text = curr == null ? string.Empty : curr.name;
		
		// Remapping keeps the same image selected by name in the new pack.
		RemapTextureIndex(curr);
		
		old = curr;
		
		return true;
	}

	/// <summary>
	/// Keeps the same image by name when the pack changes. For example, old pack [a, b, c] at index
	/// 1 selects "b", and new pack [b, x] gives index 0. Both pack fields take dst before
	/// validation, so a warning return leaves the new pack set with the index unchanged.
	/// </summary>
	public int RemapTextureIndex(TexturePack dst)
	{
		// If either pack is null, there is nothing to match, so the pack is swapped and the index
		// is left as is.
		if( _texturePack == null || dst == null )
		{
			texturePack = _texturePack = dst;
			return 0;
		}

		var src							= _texturePack;
		dst.Init();
		texturePack = _texturePack = dst;
		
		if( ! src.Init() )
		{
			Debug.LogWarning("TexturePack [" + src.gameObject.name  + "] failed to initialise. Check 'Map' and 'Texture'");
			return 0;
		}
		
		var names = src.GetNames();
		
		if( texturePackIndex >= names.Length )
		{
			Debug.LogWarning("TexturePackIndex [" + texturePackIndex + "] is greater than the number of images [" + names.Length + "] in texture pack [" + src.gameObject.name + "]" );
			return 0;
		}

		// Here image and name are locals that hide the component's fields of the same names.
		var image = names[ ( int ) texturePackIndex ];
		
		int index = 0;
		names = dst.GetNames();
		
		foreach( var name in names )
		{
			if( name == image )
			{
				texturePackIndex					= index;
				UpdateTexturePackIndexNeuron( PACK_INDEX_CHANGE, ref _texturePackIndex, ref texturePackIndex );
				return ( int ) texturePackIndex;
			}
			
			++ index;
		}

		
		// When no name matches, the old index is kept and returned.
		return ( int ) texturePackIndex;
	}
	
	/// <summary>
	/// Only the integer parts are compared, so 1.2 to 1.8 counts as no change and leaves old
	/// untouched. curr must be a valid index into the current pack's names.
	/// </summary>
	private bool UpdateTexturePackIndexNeuron(string neuronPath, ref float old, ref float curr)
	{
		if((int)old == (int)curr)
			return false;

		_object.setValue(neuronPath, curr);
		
		if(texturePack != null)
		{
			string[] texturePackNames = texturePack.GetNames();
			
			if(_object.getText("packimage") != texturePackNames[(int)curr])
			{
				_object.setValue("packimage", texturePackNames[(int)curr]);
			}
		}
		else
		{
			Debug.LogWarning("Texture Pack Is NULL!");
		}
		
		old = curr;
		
		return true;
	}
	
	/// <summary>
	/// This only copies the clip into its mirror and reports whether it differed; the name argument
	/// is not read.
	/// </summary>
	private bool UpdateAnimation(string animRefName, ref AnimationClip old, ref AnimationClip curr)
	{
		bool hasChanged = old != curr;
		
		old = curr;
		
		return hasChanged;
	}
	
	/// <summary>
	/// Registers each set mirror clip under its AnimationName so that StartAnimation and
	/// ObjectStateChanged find it by that name.
	/// </summary>
	private void ConfigureAnimation()
	{
		if(!Application.isPlaying)
		{
			return;
		}
		
		if(_guiAnimation == null && _onOverAnimation == null && _onLeaveAnimation == null && _onPressAnimation == null && _onReleaseAnimation == null && _onHeldAnimation == null)
		{
			return;
		}
		
		if(animation != null)
		{
			Destroy(animation);
		}
		
		gameObject.AddComponent<Animation>();
		
		if(_onOverAnimation != null)
			animation.AddClip(_onOverAnimation, AnimationName(_onOverAnimation));
		
		if(_onLeaveAnimation != null)
			animation.AddClip(_onLeaveAnimation, AnimationName(_onLeaveAnimation));
		
		if(_onPressAnimation != null)
			animation.AddClip(_onPressAnimation, AnimationName(_onPressAnimation));
		
		if(_onReleaseAnimation != null)
			animation.AddClip(_onReleaseAnimation, AnimationName(_onReleaseAnimation));
		
		if(_onHeldAnimation != null)
			animation.AddClip(_onHeldAnimation, AnimationName(_onHeldAnimation));
		
		if(_guiAnimation != null)
			animation.AddClip(_guiAnimation, AnimationName(_guiAnimation));
	}
}
