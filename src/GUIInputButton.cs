/*
 * Turns a GUIObject, either the parent or a container child, into a button. Each TICK, mouse or
 * touch input is tested against the object's screen bounds and reduced to one InteractionType. The
 * nested Events class then shows the matching editor-object state visual, sends the matching
 * synapse child and sends the editor signals. In one-button mode a static path records which
 * button owns the current interaction, so the other buttons ignore input until ownership is
 * released. Activate and interactive messages combine into the Enabled property, and disabled
 * buttons skip input entirely. During Held, the object's dragOnHeld and leaveOnDrag flags either
 * drag it inside its parent or cancel a touch.
 */
using DeepThought;
using UnityEngine;

//@@ NEURON DESCRIPTION
//@@ Core Type: AddOn

//@@ StructureFunction

///@@ StructureFunction
/// > Creates a button out of any GUIObject within this branch.
/// > [parentpath]/GUIInputButton.GUIInputButton.Update
/// > [parentpath]/GUIInputButton.GUIInputButton.Leave
/// > [parentpath]/GUIInputButton.GUIInputButton.Release
/// > [parentpath]/GUIInputButton.GUIInputButton.Over
/// > [parentpath]/GUIInputButton.GUIInputButton.Held
/// > [parentpath]/GUIInputButton.GUIInputButton.Press
/// > [parentpath]/GUIInputButton.GUIInputButton.Enable
/// > [parentpath]/GUIInputButton.GUIInputButton.Disable
///
/// @@ END
/// 
public class GUIInputButton : NeuronEx {
	/// <summary>
	/// One value per tick. None means nothing to report, and ProcessInput then triggers nothing
	/// unless it is Leave.
	/// </summary>
	internal enum InteractionType { None, Press, Release, Held, Over, Leave, Enable, Disable }
	
	#region Static Members
	/// <summary>
	/// Shared by all instances: the path of the button that owns the interaction in one-button
	/// mode, or empty when no button owns it.
	/// </summary>
	static string _currentButtonPath = string.Empty;
	#endregion
	
	#region Exposed Members
	/// <summary>
	/// When false, every button may interact at once and IsCurrentButton is always true.
	/// </summary>
	public static bool UIOneButtonMode = true;
	#endregion	
	
	#region Constants
	const int MOUSE_NONE = -1;
	const int MOUSE_LEFT = 0;
	const int MOUSE_MIDDLE = 2;
	const int MOUSE_RIGHT = 1;
	const string DRAG_ON_HELD_STRING = "dragOnHeld";
	const string LEAVE_ON_DRAG_STRING = "leaveOnDrag";
	public const string INSIDE_CLIPPING_AREA_STRING = "insideClippingArea";	
	#endregion
	
	#region References
	GUIObject _guiObject;
    public GUIEd_Object _editorObject;
	IGUIClippingArea _clippingArea;
	Events _internalEvents;
	#endregion
	
	#region Members
	/// <summary>
	/// _interaction holds the last ProcessInput result. _previousInteraction holds an earlier one
	/// and is used to detect transitions and to suppress repeated one-shot events.
	/// </summary>
	InteractionType _interaction;
	InteractionType _previousInteraction;
	bool _active;
	bool _over;
	/// <summary>
	/// Set when a held touch moves over 20 pixels with leaveOnDrag on. The touch path then reports
	/// Leave while the finger stays down.
	/// </summary>
	bool _touchCancelled;
	bool _touchInside;
	/// <summary>
	/// The mouse button driving the current interaction, or MOUSE_NONE. The next ProcessMouse reads
	/// it as the previous button.
	/// </summary>
	int _mouseButton = MOUSE_NONE;
	/// <summary>
	/// fingerId of the tracked touch, or -1 when no touch is tracked.
	/// </summary>
	int _fingerId = -1;
	Vector2 _currentPosition;
	Vector2 _pressPosition;
	float _pressXOffset;
	float _pressYOffset;
	bool _interactive = true;
	string _thisButtonPath = string.Empty;
	/// <summary>
	/// When true, moving out of the bounds reports Release instead of Leave.
	/// </summary>
	public bool _releaseOutside = false;
	/// <summary>
	/// The mouse button still down when the cursor left the bounds during Held. Re-entering with
	/// that button recorded yields a Press; otherwise the value is MOUSE_NONE.
	/// </summary>
	int _heldOutside = MOUSE_NONE;
	#endregion
	
	#region Exposed Members

	/// <summary>
	/// Returns whether the touch is over the button, whether the interaction is valid or not
	/// </summary>
	public bool touchInsideBounds
	{
		get
		{
			return _touchInside;
		}
	}
	
	/// <summary>
	/// The last input position on screen
	/// </summary>
	public Vector2 currentInputPosition_Screen
	{
		get
		{
			return _currentPosition;		
		}
	}
	
	/// <summary>
	/// The last input position relative to this button
	/// </summary>
	public Vector2 currentInputPosition_Object
	{
		get
		{
			Rect bounds = _guiObject.screenBounds;
			return _currentPosition - new Vector2(bounds.x, bounds.y);
		}
	}
	
	/// <summary>
	/// The last input position clamped inside this buttons bounds
	/// </summary>
	public Vector2 currentInputPosition_Clamped
	{
		get
		{
			Rect bounds = _guiObject.screenBounds;
			// Each axis is clamped to 0 through the bounds size. With bounds starting at x 100 and
			// 80 wide, an input x of 200 gives 80.
			return new Vector2(Mathf.Clamp(_currentPosition.x - bounds.x, 0, bounds.width), Mathf.Clamp(_currentPosition.y - bounds.y, 0, bounds.height));
		}
	}
	
    
    public bool Enabled
    {
        get
        {
            // Stored as the ENABLED property on this neuron. onMessage recomputes it as _active &&
            // _interactive.
            return getBoolean(ENABLED_STRING);
        }
        set
        {
            setValue(ENABLED_STRING, value);
        }
    }
	#endregion
	
	#region Constructor
	public GUIInputButton( Neuron parent, CreationParameters parameters ) : base( parent, parameters )
	{
		// If no GUIObject is found, the constructor logs an error but still finishes.
		Neuron guiObjectContainer = tryGetChild("container");
		
		if (guiObjectContainer == null)
		{
			_guiObject = getParent() as GUIObject;
		}
		else
		{
			_guiObject = guiObjectContainer.NeuronRef as GUIObject;
		}
		
		if (_guiObject == null)
		{
			Debug.LogError("A GUIInputButton must be a child of a GUIObject");
		}
		

        VerifyProperty(ENABLED_STRING, true);
		
		_internalEvents = new Events(this);
	}
	#endregion
	
	#region onMessage
	public override void onMessage (Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		
		string name = messageItem.getName();
		
		switch (name)
		{
		case TICK_STRING:
			Update();
			break;
		case INSIDE_CLIPPING_AREA_STRING:
			_clippingArea = (IGUIClippingArea)getNeuron(messageItem.Text);
			break;	
		case INTERACTIVE_STRING:
			_interactive = true;
			Enabled = _active && _interactive;
			break;			
		case NONINTERACTIVE_STRING:
			// Ownership is released before going noninteractive, so in one-button mode this button
			// does not keep other buttons locked out.
			if (IsCurrentButton)
			{
				EndButtonInteraction();
			}
			
			_interactive = false;
			Enabled = _active && _interactive;
			break;
		case ACTIVATE_STRING:
			_active = true;
			Enabled = _active && _interactive;
			break;
		case DEACTIVATE_STRING:
			if (IsCurrentButton)
			{
				EndButtonInteraction();
			}
			
			_active = false;
			Enabled = _active && _interactive;
			
            // Update returns early once Enabled is false, so no tick will report Leave. The editor
            // object is therefore told directly when the button was Over or Held.
            if (_editorObject != null)
            {
                if (_interaction == InteractionType.Over || _interaction == InteractionType.Held)
                {
                    _editorObject.ObjectStateChanged("Leave");
                }
            }
			break;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Hides the press, release, held and over visuals and shows the leave visual only when active
	/// is true. _editorObject must already be set through SetEditorObject, because its states are
	/// read without a null check.
	/// </summary>
	public void ResetState(bool active = true)
	{
        _internalEvents.SetStateVis(_editorObject.onPressState, false);
        _internalEvents.SetStateVis(_editorObject.onReleaseState, false);
        _internalEvents.SetStateVis(_editorObject.onHeldState, false);
        _internalEvents.SetStateVis(_editorObject.onOverState, false);
        _internalEvents.SetStateVis(_editorObject.onLeaveState, active);
	}
	
	#region Update
	void Update()
	{
        // Clearing the button stops a stale value from being read as previousButton after the
        // button is enabled again.
        if (!Enabled ) //if disabled, don't respond to events in any way.
		{
			_mouseButton = MOUSE_NONE;
			return;
		}

		if (_guiObject.initialised && Facades<GUILayoutFacade>.Instance.interactive)
		{
			ProcessInput(_guiObject.screenBounds);				
		}
	}
	#endregion
	
	#region UIOneButtonMode
	/// <summary>
	/// True when one-button mode is off, when no button owns the interaction, or when this button
	/// owns it.
	/// </summary>
	bool CanInteract
	{
		get
		{
			return (!UIOneButtonMode || _currentButtonPath == string.Empty || IsCurrentButton);
		}
	}
	
	void StartButtonInteraction()
	{
		ValidateButtonPath();
		
		_currentButtonPath = _thisButtonPath;		
	}
	
	void EndButtonInteraction()
	{
		_currentButtonPath = string.Empty;
	}
	
	bool IsCurrentButton
	{
		get
		{
			if (!UIOneButtonMode)
			{
				return true;
			}
			
			ValidateButtonPath();
			return (_currentButtonPath == _thisButtonPath);
		}
	}
	
	void ValidateButtonPath()
	{
		if (_guiObject != null && _guiObject.monoObject != null)
		{
			_thisButtonPath = _guiObject.monoObject.path;
		}		
	}
	#endregion
	
	#region ProcessInput
	void ProcessInput(Rect? bounds)
	{
		// Touch devices use their touches, other players the mouse.
		_interaction = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ? ProcessTouches(bounds) : ProcessMouse(bounds);
		
		// A button that owns the interaction but reports nothing gives up ownership so other
		// buttons can take over.
		if (IsCurrentButton && _interaction == InteractionType.None)
		{
			EndButtonInteraction();
		}
		
		// Leave passes even while another button owns the interaction. It claims ownership briefly
		// and gives it back after triggering, so onLeave and the leave visual still fire.
		if ( (CanInteract && _interaction != InteractionType.None) || _interaction == InteractionType.Leave)
		{
			StartButtonInteraction();

            if (_editorObject != null)
            {
                _editorObject.ObjectStateChanged(_interaction.ToString());
            }

			if (_interaction == InteractionType.Press)
			{
				_pressPosition = _currentPosition;
				_pressXOffset = _guiObject.bounds.xoffset;
				_pressYOffset = _guiObject.bounds.yoffset;
			}
			
			if (_interaction == InteractionType.Held)
			{
				if (_guiObject.getBoolean(DRAG_ON_HELD_STRING))
				{
					ProcessDrag();
				}
				else if (_guiObject.getBoolean(LEAVE_ON_DRAG_STRING))
				{
					// For example, a press at (100,100) held at (115,115) is about 21.2 pixels
					// away, so the touch is cancelled.
					if (Vector2.Distance(_pressPosition, _currentPosition) > 20.0f)
						_touchCancelled = true;
				}
			}
			
			_internalEvents.Trigger(_interaction);
			
			if (_interaction == InteractionType.Leave && IsCurrentButton)
			{
				EndButtonInteraction();
			}			
		} 
	}
	#endregion
	
	Vector3 GetTouchPosition(Touch touch)
	{
		Vector2 positionOffset = Vector2.zero;
			
		if (_clippingArea != null && _clippingArea.cursorIsInsideArea)
		{
			positionOffset = _clippingArea.inputPositionOffset;
		}							
		
		return new Vector2(touch.position.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - touch.position.y) + positionOffset;
	}	
	
	/// <summary>
	/// Returns the first touch in Input.touches that has not ended or been cancelled and whose
	/// position lies inside the bounds. Returns null when the bounds are null or no such touch
	/// exists.
	/// </summary>
	Touch? FindNewTouch(Rect? bounds)
	{		
		if (bounds == null)
		{
			return null;
		}
		
		for	(int i = 0; i < Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];			
			
			if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
			{
				continue;
			}
					
			if (bounds.Value.Contains(GetTouchPosition(touch)))
			{
				return touch;
			}
		}
		
		return null;		
	}			
	
	/// <summary>
	/// Looks up the tracked finger. inside is set whenever the finger is found, even for an ended
	/// touch, and the touch is returned only when it is still active and inside. If the finger is
	/// missing, inside is left unchanged.
	/// </summary>
	Touch? FindTouch(int fingerId, Rect? bounds, ref bool inside)
	{		
		if (bounds == null)
		{
			return null;
		}
		
		for	(int i = 0; i < Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];			
			
			if (touch.fingerId == fingerId)
			{				
				inside = bounds.Value.Contains(GetTouchPosition(touch));
				
				if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
				{
					return null;
				}
				
				if (inside)
				{
					return touch;
				}
				
				return null;
			}
		}
		
		return null;
	}
	
	#region Inputs
	/// <summary>
	/// With no tracked finger, a new touch inside the bounds becomes a Press and its finger is
	/// tracked. While tracked, an active touch inside gives Held, or Leave once cancelled. A lost
	/// finger gives Release if it was last inside and Leave otherwise, and tracking stops.
	/// </summary>
	InteractionType ProcessTouches(Rect? bounds)
	{
		// Only non-None results are stored, so OneShotInteraction compares against the last real
		// event and not against an idle tick.
		if (_interaction != InteractionType.None)
		{
			_previousInteraction = _interaction;
		}
		Touch? newTouch = null;
		
		bool outside = false;
		bool heldOutside = false;
		bool mouse0 = false;
		bool mouse1 = false;
		
		
		if (_fingerId == -1)
		{		
			_touchCancelled = false;
			newTouch = FindNewTouch(bounds);
			
			if (newTouch != null)
			{
				_currentPosition = GetTouchPosition(newTouch.Value);
				_fingerId = newTouch.Value.fingerId;
				return OneShotInteraction(InteractionType.Press);
			}
		}
		else
		{
			// Reset first, since FindTouch leaves it unchanged when the finger is no longer
			// present.
			_touchInside = false;
			newTouch = FindTouch(_fingerId, bounds, ref _touchInside);
						
			if (newTouch != null)
			{
				// The finger stays tracked. Leave fires once, and following ticks give None until
				// the finger lifts.
				if (_touchCancelled)
				{
					return OneShotInteraction(InteractionType.Leave);
				}
					
				_currentPosition = GetTouchPosition(newTouch.Value);
				return InteractionType.Held;
			}
			else
			{
				_fingerId = -1;
				
				if (_touchInside)
				{
					return OneShotInteraction(InteractionType.Release);
				}
				else
				{
					return OneShotInteraction(InteractionType.Leave);
				}
			}
		}

		return InteractionType.None;
	}
	
	/// <summary>
	/// Returns None when current equals the previous real interaction. A Leave already reported
	/// therefore becomes None on the next tick.
	/// </summary>
	InteractionType OneShotInteraction(InteractionType current)
	{
		if (_previousInteraction == current)
		{
			return InteractionType.None;
		}
		
		return current;
	}
	#endregion
	
	#region ProcessForces
	/// <summary>
	/// The new offset is the offset at press plus the pointer movement, negated on right- or
	/// bottom-anchored axes, then clamped to 0 through parent size minus own size. For example, a
	/// press offset of 40 moved 200 with parent 300 and own 100 has a maximum of 200. It gives
	/// offset 200 and stores an overflow of 40 as dragOverflowX.
	/// </summary>
	void ProcessDrag()
	{
		// Work out drag distance from touch position on press and current position
		Vector2 distance = _currentPosition - _pressPosition;
		
		if (_guiObject.anchor.right)
		{
			distance.x = -distance.x;
		}
		
		if (_guiObject.anchor.bottom)
		{
			distance.y = -distance.y;
		}
		
		IGUIObject parent = _guiObject.getParent() as IGUIObject;
		
		Rect myBounds = _guiObject.screenBounds;
		Rect parentBounds = parent.screenBounds;
		
		float resultXOffset = _pressXOffset + distance.x;
		float resultYOffset = _pressYOffset + distance.y;
		
		float maxX = parentBounds.width - myBounds.width;
		float maxY = parentBounds.height - myBounds.height;		
		
		float newXOffset = Mathf.Clamp(resultXOffset, 0, maxX);
		float newYOffset = Mathf.Clamp(resultYOffset, 0, maxY);
		
		_guiObject.bounds.xoffset = newXOffset;
		_guiObject.bounds.yoffset = newYOffset;
		
		_guiObject.setValue("dragOverflowX", Mathf.Abs(resultXOffset - newXOffset));
		_guiObject.setValue("dragOverflowY", Mathf.Abs(resultYOffset - newYOffset));
	}

    /// <summary>
    /// The editor object supplies the state visuals and signals used by Events and receives state
    /// names from ProcessInput.
    /// </summary>
    public void SetEditorObject(GUIEd_Object editorObject)
    {
        _editorObject = editorObject;
    }
	
	/// <summary>
	/// Each tick this stores the previous interaction and button, clears _mouseButton and computes
	/// the top-down cursor position with any clipping offset. Outside the bounds it reports Leave
	/// or Release once on exit. Inside, it tests in order left press, left release, left held, then
	/// the same for the right button, then Over on entry, so the left button wins when both apply.
	/// </summary>
	InteractionType ProcessMouse(Rect? bounds)
	{					
	    _previousInteraction = _interaction;
		int previousButton = _mouseButton;
		
		_mouseButton = MOUSE_NONE;
				
		Vector2 positionOffset = Vector2.zero;
			
		if (_clippingArea != null && _clippingArea.cursorIsInsideArea)
		{
			positionOffset = _clippingArea.inputPositionOffset;
		}							
		
		_currentPosition = new Vector2(Input.mousePosition.x, Facades<GUILayoutFacade>.Instance.ScreenHeight - Input.mousePosition.y) + positionOffset;
		
		if (!bounds.HasValue || bounds.Value.Contains(_currentPosition) == false)
		{							
			// Leaving during Held without releasing this frame records the button. A later release
			// outside the bounds forgets it.
			if (_heldOutside == MOUSE_NONE)
			{
				// The button is down, but the cursor has moved outside the bounds
				if (_previousInteraction == InteractionType.Held)
				{
					if (!Input.GetMouseButtonUp(previousButton))
					{
						_heldOutside = previousButton;
					}
				}
			}
			else if (_heldOutside == MOUSE_RIGHT && Input.GetMouseButtonUp(MOUSE_RIGHT))
			{				
				_heldOutside = MOUSE_NONE;
			}
			else if (_heldOutside == MOUSE_LEFT && Input.GetMouseButtonUp(MOUSE_LEFT))
			{				
				_heldOutside = MOUSE_NONE;
			}
			
			// _over records whether the previous tick was inside the bounds, so the exit is
			// reported only once.
			if (_over)
			{
				// Previous mouse position was inside the bounds
				_over = false;

				if (_releaseOutside)
				{
					return InteractionType.Release;
				}
				
				return InteractionType.Leave;					
			}
			else
			{
				// Previous mouse position was outside the bounds					
				_over = false;
				return InteractionType.None;
			}
		}
		else
		{
			// The carried-over button is read and cleared together, so re-entry produces exactly
			// one Press.
			int heldOutside = _heldOutside;
		    _heldOutside = MOUSE_NONE;
			// The mouse position is inside the button bounds
			if (Input.GetMouseButtonDown(MOUSE_LEFT) || heldOutside == MOUSE_LEFT)
			{
				_over = true;
				_mouseButton = MOUSE_LEFT;

				return InteractionType.Press;
			} 
			else
			if ((_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held) && previousButton == MOUSE_LEFT && Input.GetMouseButtonUp(MOUSE_LEFT))
			{
				_over = false;
				_mouseButton = MOUSE_LEFT;
					
				return InteractionType.Release;
			}
			else
			if ((_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held) && previousButton == MOUSE_LEFT && Input.GetMouseButton(MOUSE_LEFT))
			{
				_mouseButton = MOUSE_LEFT;

				return InteractionType.Held;
			}
			else
			if (Input.GetMouseButtonDown(MOUSE_RIGHT) || heldOutside == MOUSE_RIGHT)
			{
				_over = true;
				_mouseButton = MOUSE_RIGHT;

				return InteractionType.Press;
			} 
			else
			if ((_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held) && previousButton == MOUSE_RIGHT && Input.GetMouseButtonUp(MOUSE_RIGHT))
			{
				_over = false;
				_mouseButton = MOUSE_RIGHT;
					
				return InteractionType.Release;
			}
			else
			if ((_previousInteraction == InteractionType.Press || _previousInteraction == InteractionType.Held) && previousButton == MOUSE_RIGHT && Input.GetMouseButton(MOUSE_RIGHT))
			{
				_mouseButton = MOUSE_RIGHT;

				return InteractionType.Held;
			}
			else
			if (!_over)
			{
				_over = true;
				return InteractionType.Over;
			}
		}
		
		return InteractionType.None;
	}
	#endregion
	
	
	/// <summary>
	/// Holds the optional synapse children and maps an interaction onto visuals, a synapse and the
	/// editor signals, in that order.
	/// </summary>
	internal class Events
	{
		GUIInputButton _button;
		Synapse _onOver;
		Synapse _onLeave;
		Synapse _onPress;
		Synapse _onRelease;
		Synapse _onHeld;
		
		internal Events(GUIInputButton button)
		{
			_button = button;
			
			_onOver = _button.tryGetChild("onOver") as Synapse;
			_onLeave = _button.tryGetChild("onLeave") as Synapse;
			_onPress = _button.tryGetChild("onPress") as Synapse;
			_onRelease = _button.tryGetChild("onRelease") as Synapse;
			_onHeld = _button.tryGetChild("onHeld") as Synapse;			
		}
		
		public void SetStateVis( GUIEd_Object state, bool vis)
		{
            // Skips null states and the editor object itself, so the button's own object is never
            // hidden by a state change.
            if (state != null && state != _button._editorObject)
            {
                
                state._object.active = vis;
                
            }
		}

		internal void Trigger(InteractionType interactionType)
		{
            // All five visuals are hidden and then the one matching the event is shown;
            // ProcessInput never passes None. A button without an editor object has no visuals
            // or signals, and only sends its synapses.
            if (_button._editorObject != null)
            {
                SetStateVis(_button._editorObject.onPressState, false);
                SetStateVis(_button._editorObject.onReleaseState, false);
                SetStateVis(_button._editorObject.onHeldState, false);
                SetStateVis(_button._editorObject.onOverState, false);
                SetStateVis(_button._editorObject.onLeaveState, false);
            }
			switch (interactionType)
			{
				case InteractionType.None:
				break;
				case InteractionType.Press:
                    if (_button._editorObject != null)
                    {
                        SetStateVis(_button._editorObject.onPressState, true);
                    }
					Send(_onPress);

                    if (_button._editorObject != null && _button._editorObject.onPressSignals != null)
                    {
                        _button._editorObject.onPressSignals.SendSignals(_button._editorObject);
                    }
				break;
				case InteractionType.Release:
                    if (_button._editorObject != null)
                    {
                        SetStateVis(_button._editorObject.onReleaseState, true);
                    }
					Send(_onRelease);

                    if (_button._editorObject != null && _button._editorObject.onReleaseSignals != null)
                    {
                        _button._editorObject.onReleaseSignals.SendSignals(_button._editorObject);
                    }
				break;
				case InteractionType.Held:					
                    if (_button._editorObject != null)
                    {
                        SetStateVis(_button._editorObject.onHeldState, true);
                    }
					Send(_onHeld);

                    if (_button._editorObject != null && _button._editorObject.onHeldSignals != null)
                    {
                        _button._editorObject.onHeldSignals.SendSignals(_button._editorObject);
                    }
				break;
				case InteractionType.Over:
                    if (_button._editorObject != null)
                    {
                        SetStateVis(_button._editorObject.onOverState, true);
                    }
					Send(_onOver);

                    if (_button._editorObject != null && _button._editorObject.onOverSignals != null)
                    {
                        _button._editorObject.onOverSignals.SendSignals(_button._editorObject);
                    }
				break;
				case InteractionType.Leave:
                    if (_button._editorObject != null)
                    {
                        SetStateVis(_button._editorObject.onLeaveState, true);
                    }
					Send(_onLeave);

                    if (_button._editorObject != null && _button._editorObject.onLeaveSignals != null)
                    {
                        _button._editorObject.onLeaveSignals.SendSignals(_button._editorObject);
                    }
				break;
			}
		}
		
		private void Send(Synapse synapse)
		{
			if (synapse != null)
			{
				synapse.Send();
			}
		}
	}
}
