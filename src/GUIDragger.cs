/*
 * Lets the left mouse button drag a GUI object, the dragee, inside a container and mirrors its
 * clamped offset as 0 to 1 fractions in the xPercentage and yPercentage properties. The
 * constructor finds both objects from optional children or parents. TICK messages then run Update,
 * ProcessInput and ProcessMouse. After an INITIALISE message, onChange works the other way and
 * moves the dragee when a percentage property changes, except during a drag.
 */
using UnityEngine;
using DeepThought;


//@@ NEURON DESCRIPTION
//@@ Core Type: AddOn

//@@ StructureFunction

///@@ StructureFunction
/// > Represents a 2D drag slider
/// > [parentpath]/GUIDragger.GUIDragger.Update
/// > [parentpath]/GUIDragger.GUIDragger.Drag
///
/// @@ END

public partial class GUIDragger : Neuron 
{
	#region Constants
	/// <summary>
	/// Mouse button indexes as Unity's Input.GetMouseButton calls take them.
	/// </summary>
	private const int MOUSE_NONE = -1;
	private const int MOUSE_LEFT = 0;
	private const int MOUSE_MIDDLE = 2;
	private const int MOUSE_RIGHT = 1;
	#endregion
	
	#region Members
	/// <summary>
	/// Pointer position minus the dragee's offset at press time. Subtracting it each tick keeps the
	/// grab point under the cursor: a press at x 150 with offset 100 stores 50, so moving to 180
	/// gives offset 130.
	/// </summary>
	private Vector2 _clickOffset = Vector2.zero;
	#endregion
	
	#region References
	GUIObject _dragee;
	GUIObject _container;
	GUIRect _drageeBounds;
	IGUIClippingArea _clippingArea;
	TimelineNeuron _onDrag;
	/// <summary>
	/// Property neurons holding the position as a fraction of the travel range, with 0 at zero
	/// offset and 1 at the far end.
	/// </summary>
	Neuron _xPercentage;
	Neuron _yPercentage;
	#endregion
	
	#region Flags
	bool _dragging;
	bool _initialised;
	#endregion	
	
	#region Constructor
	public GUIDragger( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{		
		// Both children are optional. Without dragee the parent is dragged, and without container
		// the dragee's parent bounds it.
		Neuron dragee = tryGetChild("dragee");
		Neuron container = tryGetChild("container");		
				
		if (dragee == null)
		{
			_dragee = getParent() as GUIObject;
		}
		else
		{
			_dragee = dragee.NeuronRef as GUIObject;
		}
		
		if (_dragee == null)
		{
			Debug.LogError("The dragee must be a GUIObject");
			return;
		}
		
		if (container == null)
		{
			_container = _dragee.getParent() as GUIObject;
		}
		else
		{
			_container = container.NeuronRef as GUIObject;
		}
		
		if (_container == null)
		{
			Debug.LogError("The container must be a GUIObject");
			return;
		}		
		
		_drageeBounds = _dragee.bounds;
		
		this.VerifyProperty(ENABLED_STRING, true);
		_xPercentage = this.VerifyProperty("xPercentage", 0f);
		_yPercentage = this.VerifyProperty("yPercentage", 0f);
		_onDrag = tryGetChild("Drag") as TimelineNeuron;
		
	}
	#endregion
	
	#region Members
	void Initialise()
	{
		_initialised = true;
	}
	
	/// <summary>
	/// How far the dragee can move inside its container, in pixels on each axis.
	/// </summary>
	void GetDragBounds(out Vector2 dragBounds)
	{
		// The travel range is the container size minus the dragee size. For example, 300 minus 50
		// gives 250 pixels, and the range goes negative when the dragee is larger.
		Rect container = _container.screenBounds;
		Rect dragee = _dragee.screenBounds;
		dragBounds = new Vector2(container.width - dragee.width, container.height - dragee.height);
	}
	#endregion
	
	#region Update
	void Update()
	{

		ProcessInput(_dragee.screenBounds);
	}
	#endregion
	
	#region Change Callbacks
	/// <summary>
	/// An external percentage write becomes offset = fraction times range, so 0.4 of 250 gives 100.
	/// The offset is not clamped here, and true is returned in every case.
	/// </summary>
	public override bool onChange (string changePath)
	{
		if (!_initialised)
		{
			return true;
		}
		
		if (!_dragging)
		{
			if (changePath.Contains("xPercentage"))
			{
				Vector2 dragBounds;
								
				GetDragBounds(out dragBounds);
				
				_drageeBounds.xoffset = _xPercentage.Number * dragBounds.x;
			}
			else if (changePath.Contains("yPercentage"))
			{
				Vector2 dragBounds;
				
				GetDragBounds(out dragBounds);				
				
				_drageeBounds.yoffset = _yPercentage.Number * dragBounds.y;
			}			
		}
		
		return true;
	}
	#endregion
	
	#region Vertical
	public void SetYRatio(float ratio)
	{
		_drageeBounds.height = _container.screenBounds.height * Mathf.Clamp01(ratio);
	}
	#endregion
	
	#region Horizontal
	public void SetXRatio(float ratio)
	{
		_drageeBounds.width = _container.screenBounds.width * Mathf.Clamp01(ratio);
	}
	#endregion
	
	#region Input
	void ProcessInput(Rect? bounds)
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			ProcessTouches(_dragee.screenBounds);
		}
		else
		{
			ProcessMouse(_dragee.screenBounds);
		}
	}
	
	void ProcessMouse(Rect? bounds)
	{
		Vector2 positionOffset = Vector2.zero;
			
		if (_clippingArea != null && _clippingArea.cursorIsInsideArea)
		{
			positionOffset = _clippingArea.inputPositionOffset;
		}							
		
		// Unity counts mouse y up from the bottom, so it is flipped against the layout screen
		// height: 768 minus 700 gives 68.
		Vector2 inputPosition = new Vector2(Input.mousePosition.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.mousePosition.y) + positionOffset;
		
		Rect fallback = Rect.MinMaxRect(0, 0, 0, 0);
		
		if (bounds != null)
		{
			fallback = bounds.Value;
		}
		if (bounds != null && fallback.Contains(inputPosition) && Input.GetMouseButtonDown(MOUSE_LEFT))
		{
			_clickOffset.x = inputPosition.x - _drageeBounds.xoffset; 
			_clickOffset.y = inputPosition.y - _drageeBounds.yoffset;
			_dragging = true;
		}
		else if (!Input.GetMouseButton(MOUSE_LEFT) && _dragging)
		{
			_dragging = false;			
		}
		
		if (_dragging)
		{											
			Vector2 newDragPosition = inputPosition - _clickOffset;
						
			Vector2 dragBounds;
			
			GetDragBounds(out dragBounds);		
											
			_drageeBounds.xoffset = Mathf.Clamp(newDragPosition.x, 0, dragBounds.x);
			_drageeBounds.yoffset = Mathf.Clamp(newDragPosition.y, 0, dragBounds.y);
			
			// A zero or negative range gives 0 instead of dividing by zero or producing a negative
			// fraction.
			if (dragBounds.x <= 0)
			{
				_xPercentage.Number = 0;
			}
			else
			{
				_xPercentage.Number = _drageeBounds.xoffset / dragBounds.x;
			}
						
			
			if (dragBounds.y <= 0)
			{
				_yPercentage.Number = 0;
			}
			else
			{
				_yPercentage.Number = _drageeBounds.yoffset / dragBounds.y;
			}
			
			// The timeline is reset and started again on every dragging tick, even if the position
			// is unchanged.
			if (_onDrag != null)
			{
				_onDrag.reset();
				_onDrag.start();
			}
		}

	}	
	
	void ProcessTouches(Rect? bounds)
	{
	}
	
	#endregion
	
	#region onNeeuronMessage
	/// <summary>
	/// Base handling runs first. The insideClippingArea message carries in its text the path of the
	/// clipping area whose input offset ProcessMouse then adds.
	/// </summary>
	public override void onMessage (Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		
		string name = messageItem.getName();
		
		switch (name)
		{
		case INITIALISE_STRING:
			Initialise();
			break;
		case TICK_STRING:
			Update();
			break;
		case "insideClippingArea":
			_clippingArea = (IGUIClippingArea)getNeuron(messageItem.Text);
			break;			
		}
	}
	#endregion
}
