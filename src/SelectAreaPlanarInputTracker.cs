/*
 * Mouse input is checked before touch, and a non-zero mouse result skips the touch pass. A drag
 * held exactly at its start also returns zero, which lets touches through. A press that ends
 * within SWIPE_TIME is classified by inputSwipe into one of four optional callbacks; a press held
 * longer becomes a drag whose offset from its start ratioByRect scales. stopTracking drops the
 * current press without firing a swipe.
 */
using UnityEngine;

/// <summary>
/// Turns mouse or touch input inside a rect into either a swipe callback or a continuous drag
/// ratio. The rect is in the input's screen coordinates, with y counted up from the bottom.
/// </summary>
public class SelectAreaPlanarInputTracker {

	private const float SWIPE_TIME = 0.7f;

	public delegate void SwipeDirectionReturnFunction();

	/// <summary>
	/// Each callback may be null; inputSwipe skips null ones.
	/// </summary>
	private SwipeDirectionReturnFunction onUpFunction, onDownFunction, onLeftFunction, onRightFunction;

	private bool wasMouseDown = false;
	private Vector2 previousTouchPos;
	private Vector2 touchStartPos, mouseStartPos;
	private float fingerTouchStartTime, mousePressStartTime;
	/// <summary>
	/// fingerId of the followed touch, or -1 when none is followed.
	/// </summary>
	private int touchTracked = -1;

	public SelectAreaPlanarInputTracker() {
	}

	public Vector2 update(Rect screenRectToTrackIn)
	{
		Vector2 tempVector = trackMouse(screenRectToTrackIn);
		if (tempVector != Vector2.zero)
			return tempVector;

		tempVector = trackTouches(screenRectToTrackIn);
		if (tempVector != Vector2.zero)
			return tempVector;
		
		
		return Vector2.zero;
	}

	private Vector2 trackMouse(Rect screenRectToTrackIn) {
		// Leaving the rect with the button still held counts as a release, which can fire a swipe.
		if (Input.GetMouseButton(0) && screenRectToTrackIn.Contains(Input.mousePosition)) {
			if (!wasMouseDown) {
				wasMouseDown = true;
				mousePressStartTime = Time.realtimeSinceStartup;
				mouseStartPos = Input.mousePosition;
				return Vector2.zero;
			}
			// For the first SWIPE_TIME seconds the press could still be a swipe, so no drag value
			// is returned.
			if (Time.realtimeSinceStartup - mousePressStartTime < SWIPE_TIME)
				return Vector2.zero;

			return ratioByRect(Input.mousePosition, mouseStartPos, screenRectToTrackIn);
		}

		if (wasMouseDown && Time.realtimeSinceStartup - mousePressStartTime < SWIPE_TIME)
			inputSwipe(((Vector2)Input.mousePosition - mouseStartPos).normalized);

		wasMouseDown = false;
		return Vector2.zero;
	}

	private Vector2 trackTouches(Rect screenRectToTrackIn) {

		if (touchTracked != -1){
			bool trackingTouch = false;

			foreach(Touch newTouch in Input.touches) {
				if (newTouch.fingerId == touchTracked) {
					trackingTouch = true;
					break;
				}
			}

			if (!trackingTouch) {
				touchTracked = -1;
				// The direction uses the last position seen while the finger was down, since a
				// lifted touch is no longer in Input.touches.
				if (Time.realtimeSinceStartup - fingerTouchStartTime < SWIPE_TIME)
					inputSwipe((previousTouchPos - touchStartPos).normalized);
			}
		}

		foreach(Touch newTouch in Input.touches) {
			// A tracked finger is followed even outside the rect; a new touch is taken only when
			// none is tracked and it starts inside the rect.
			if (newTouch.fingerId != touchTracked && (touchTracked != -1 || !screenRectToTrackIn.Contains(newTouch.position)))
				continue;

			if (touchTracked == -1) {
				touchStartPos = newTouch.position;
				fingerTouchStartTime = Time.realtimeSinceStartup;
			}
			
			touchTracked = newTouch.fingerId;
			previousTouchPos = newTouch.position;

			if (Time.realtimeSinceStartup - fingerTouchStartTime < SWIPE_TIME)
				return Vector2.zero;

			return ratioByRect(previousTouchPos, touchStartPos, screenRectToTrackIn);
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Each axis maps to -1..1, with 0 at the start point and ±1 at the rect edges. Example: with
	/// rect x 0, width 100 and start x 40, position 70 gives 30 / 60 = 0.5, and position 20 gives
	/// 20 / 40 - 1 = -0.5.
	/// </summary>
	private Vector2 ratioByRect(Vector2 position, Vector2 start, Rect containingRect) {
		Vector2 ratio = Vector2.zero;

		if (position.x > start.x) {
			float positiveXRange = containingRect.width - (start.x - containingRect.x);
			ratio.x = Mathf.Clamp01((position.x - start.x) / positiveXRange);
		}
		else {
			float negativeXRange = start.x - containingRect.x;
			ratio.x = Mathf.Clamp01((position.x - containingRect.x) / negativeXRange) - 1;
		}
		
		if (position.y > start.y) {
			float positiveYRange = containingRect.height - (start.y - containingRect.y);
			ratio.y = Mathf.Clamp01((position.y - start.y) / positiveYRange);
		}
		else {
			float negativeYRange = start.y - containingRect.y;
			ratio.y = Mathf.Clamp01((position.y - containingRect.y) / negativeYRange) - 1;
		}
		
		return ratio;
	}

	private void inputSwipe(Vector2 swipeNormal) {
		// A component above 0.75 is needed, so diagonal swipes (about 0.707 per axis) fire
		// nothing. x is checked first: positive x calls the left callback and negative x the right
		// one.
		if (swipeNormal.x > .75f) {
			if (onLeftFunction != null)
				onLeftFunction();
		}
		else if (swipeNormal.x < -.75f) {
			if (onRightFunction != null)
				onRightFunction();
		}
		else if (swipeNormal.y > .75f) {
			if (onUpFunction != null)
				onUpFunction();
		}
		else if (swipeNormal.y < -.75f) {
			if (onDownFunction != null)
				onDownFunction();
		}
	}

	public void stopTracking() {
		touchTracked = -1;
		wasMouseDown = false;
	}

	public void setOnLeftSwipeFunction(SwipeDirectionReturnFunction onLeftFunction) {
		this.onLeftFunction = onLeftFunction;
	}
	
	public void setOnRightSwipeFunction(SwipeDirectionReturnFunction onRightFunction) {
		this.onRightFunction = onRightFunction;
	}
	
	public void setOnUpSwipeFunction(SwipeDirectionReturnFunction onUpFunction) {
		this.onUpFunction = onUpFunction;
	}

	public void setOnDownSwipeFunction(SwipeDirectionReturnFunction onDownFunction) {
		this.onDownFunction = onDownFunction;
	}

}
