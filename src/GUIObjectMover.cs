/*
 * Animates a GUI object's pixel offset and its on-screen size over time along an eased curve. A
 * caller starts an animation with move or resize, which record start and end values and reset the
 * timer, and then must call update every frame. move and resize share one delay, duration and
 * elapsed time, so starting one restarts the timing of the other. Sizes are given in screen-bounds
 * pixels and converted to the object's own bounds units through a ratio.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remembers a text object's world offset from its parent's starting position, so it can be placed
/// again after the parent has moved.
/// </summary>
public class TextChildRef
{
	Vector3 relativeStartingPosition;
	GUIObject textChild;
	GUIEd_Object textObj;

	public TextChildRef (GUIObject textChild, Vector3 parentStartPos)
	{
		this.textChild = textChild;
		this.relativeStartingPosition = textChild.gameObject.transform.position - parentStartPos;
		this.textObj = textChild.monoObject;
	}

	public void moveWithParent(Vector3 parentRelativePosToStart)
	{
		// The text id is reassigned while the object sits at the origin, and only then is the
		// object placed at its recorded offset plus the parent's displacement.
		textChild.gameObject.transform.position = Vector3.zero;
		string currentText = textObj.textid;
		textObj.textid = string.Empty;
		textObj.textid = currentText;
		textChild.gameObject.transform.position = relativeStartingPosition + parentRelativePosToStart;
	}
}

public class GUIObjectMover
{
	GUIObject guiObject;
	Vector3 startTransformPos;

	float delay;
	float moveTime;
	float currentMoveTime;

	Vector2 startPos;
	Vector2 endPos;

	Vector2 sizeRatio;
	Vector2 startSize;
	Vector2 endSize;

	bool isMoving;
	bool isResizing;

	List<TextChildRef> textChildren;

	public GUIObjectMover(GUIEd_Object guiEdObject)
	{
		this.guiObject = guiEdObject._object;
		this.startTransformPos = this.guiObject.gameObject.transform.position;

		this.textChildren = new List<TextChildRef>();

		getTextChildren(guiObject.monoObject);
	}

	/// <summary>
	/// Walks every descendant depth-first. A child with no GUIEd_Object is passed down as null and
	/// ends that branch, so its own children are not visited.
	/// </summary>
	void getTextChildren(GUIEd_Object parent)
	{
		if(parent == null)
		{
			return;
		}

		for(int i = 0; i < parent.transform.childCount; i++)
		{
			Transform child = parent.transform.GetChild(i);

			GUIEd_Object edObject = child.GetComponent<GUIEd_Object> ();
			if(edObject != null && edObject._object.textData != null)
			{
				textChildren.Add(new TextChildRef(edObject._object, startTransformPos));
			}

			getTextChildren(edObject);
		}
	}

	public void move(float moveTime, Vector2 newPos, float delay = 0f)
	{
		this.delay = delay;

		currentMoveTime = 0;

		this.moveTime = moveTime;
		isMoving = true;

		// The start point is read from the absolute offset, while setPosition writes the relative
		// offsetAsPixels.
		startPos = guiObject.monoObject.absoluteOffsetAsPixels;
		endPos = newPos;
	}

	public void setPosition(Vector2 position)
	{
		this.guiObject.monoObject.offsetAsPixels = position;
		this.guiObject.monoObject.PollBounds ();
	}

	public void setSize(Vector2 newSize)
	{
		setSizeRatio();

		// Example: bounds width 0.25 against a screen width of 200 gives a ratio of 0.00125, so a
		// newSize.x of 400 sets the width to 0.5. The floor keeps the width above zero.
		guiObject.bounds.width = Mathf.Max(newSize.x * sizeRatio.x, 0.000001f);
		guiObject.bounds.height = Mathf.Max(newSize.y * sizeRatio.y, 0.000001f);

		guiObject.monoObject.PollBounds ();
	}

	public Rect getRect()
	{
		return guiObject.screenBounds;
	}

	void setSizeRatio()
	{
		Vector2 fromSize = new Vector2 (guiObject.bounds.width, guiObject.bounds.height);
		Rect rect = guiObject.screenBounds;
		Vector2 toSize = new Vector2 (rect.width, rect.height);

		this.sizeRatio = new Vector2 (fromSize.x / toSize.x, fromSize.y / toSize.y);
	}

	public void resize(float moveTime, Vector2 newSize, float delay = 0f)
	{
		this.delay = delay;

		currentMoveTime = 0;

		this.moveTime = moveTime;
		isResizing = true;

		// The start size is taken in screen pixels, the same units as endSize.
		startSize = new Vector2 (guiObject.screenBounds.width, guiObject.screenBounds.height);
		endSize = newSize;
	}

	public void update()
	{
		// This also returns when nothing was started, because a zero duration and zero elapsed
		// time compare equal.
		if(currentMoveTime >= moveTime)
		{
			return;
		}

		if(delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}

		// The delay counts down with Time.deltaTime, but the animation itself advances with
		// AudioFacade.REAL_DELTA_TIME.
		currentMoveTime += AudioFacade.REAL_DELTA_TIME;
		float t = Mathf.Clamp01(currentMoveTime/moveTime);
		t = EaseFunc_FAST_IN_SLOW_OUT(t);


		if(isMoving)
		{
			Vector2 offset = Vector2.Lerp(startPos, endPos, t);

			guiObject.monoObject.absoluteOffsetAsPixels = offset;


		guiObject.monoObject.PollBounds ();
		}

		if(isResizing)
		{
			// The ratio is recomputed every frame, because the screen bounds change as the size
			// changes.
			setSizeRatio();
			Vector2 newSize = Vector2.Lerp(startSize, endSize, t);

			guiObject.bounds.width = Mathf.Max(newSize.x * sizeRatio.x, 0.000001f);
			guiObject.bounds.height = Mathf.Max(newSize.y * sizeRatio.y, 0.000001f);
		}

		// Both flags clear together, so the next update returns early once the elapsed time
		// reaches the duration.
		if(t >= 1f)
		{
			isMoving = false;
			isResizing = false;
		}
	}

	void moveWithChildren(Transform parent, Vector2 move)
	{
		Vector3 moveVector = new Vector3 (move.x, move.y, 0);
		parent.position = parent.position + moveVector;
	}

	void setTextChildrenPosition(Vector3 parentPosRelativeToStart)
	{
		foreach(TextChildRef textChild in textChildren)
		{
			textChild.moveWithParent(parentPosRelativeToStart);
		}
	}

	/// <summary>
	/// Maps 0 to 0, 0.5 to 0.875 and 1 to 1: at t = 0.5, cos(π/2) is 0, giving 1 − 0.5³ = 0.875.
	/// </summary>
	float EaseFunc_FAST_IN_SLOW_OUT(float t)
	{
		return 1.0f - Mathf.Pow((1-Mathf.Cos((1-t)*Mathf.PI))/2.0f, 3.0f);
	}
}
