/*
 * update claims one finger on the pad, scales its offset from the pad centre by half the pad's
 * larger side, clamps it to length 1 and shifts the stick from its rest offset to match. The
 * finger is kept until no unlifted touch has its id.
 */
using UnityEngine;

/// <summary>
/// An on-screen thumb stick: a touch that starts on the pad steers, and the stick follows it. The
/// result is the stick's deflection, up to 1 each way, in screen directions (y down).
/// </summary>
public class ControlStickManager
{
	private GUIObject _pad;
	private GUIObject _stick;
	private Vector2 _stickRestOffset;
	/// <summary>
	/// -1 means no finger owns the stick.
	/// </summary>
	private int _fingerId = -1;
	private bool _enabled = true;

	public ControlStickManager(GUIObject pad, GUIObject stick)
	{
		_pad = pad;
		_stick = stick;
		_stickRestOffset = stick.monoObject.offsetAsPixels;
	}

	public void enableDisable(bool doEnable)
	{
		_enabled = doEnable;
		_pad.monoObject.SetActive(doEnable);
		_pad.active = doEnable;

		if (!doEnable)
		{
			MoveStick(Vector2.zero);
			_fingerId = -1;
		}
	}

	public Vector2 update()
	{
		if (!_enabled)
		{
			return Vector2.zero;
		}

		Rect padBounds = _pad.screenBounds;
		float screenHeight = Facades<GUILayoutFacade>.Instance.ScreenHeight;
		Vector2 deflection = Vector2.zero;
		bool held = false;

		foreach (Touch touch in Input.touches)
		{
			// Touch y counts from the bottom of the screen; flipping it gives y-down positions.
			Vector2 position = new Vector2(touch.position.x, screenHeight - touch.position.y);
			bool lifted = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;

			if (_fingerId == -1 && !lifted && padBounds.Contains(position))
			{
				_fingerId = touch.fingerId;
			}

			if (touch.fingerId == _fingerId && !lifted)
			{
				float radius = Mathf.Max(padBounds.width, padBounds.height) * 0.5f;
				Vector2 centre = new Vector2(padBounds.x + padBounds.width * 0.5f, padBounds.y + padBounds.height * 0.5f);
				// Pad 200x100 at the origin: radius 100, centre (100,50); a touch at (300,50)
				// gives (2,0), which is clamped to (1,0).
				deflection = (position - centre) * (1.0f / radius);

				if (deflection.magnitude > 1.0f)
				{
					deflection = deflection.normalized;
				}
				held = true;
			}
		}

		if (!held)
		{
			_fingerId = -1;
		}

		// Full deflection moves the stick half the pad width from its rest offset.
		MoveStick(deflection * (padBounds.width * 0.5f));
		return deflection;
	}

	private void MoveStick(Vector2 offset)
	{
		_stick.monoObject.offsetAsPixels = _stickRestOffset + offset;
		_stick.monoObject.PollBounds();
	}
}
