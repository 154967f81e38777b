/*
 * Places an icon at the screen edge, rotated to point toward a tracked GameObject, while that
 * object is outside the camera view. startTracking sets the target and restarts a slide-in timer.
 * updateTracking, called each frame, returns true only when it has positioned the icon. It returns
 * false when the target is gone or inactive, in which case it clears the target, or when the
 * target is within the viewport margin. Projection uses CameraFollowScript.CurrentCamera, not the
 * camera passed to startTracking.
 */
using UnityEngine;

public class IconManager
{
	private const float MOVE_IN_TIME = 1.5f;

	private GUIObject iconGUIObject;

	public GameObject objectTracked;

	private Vector2 iconSize;

	private float currentMoveInTime;
	protected GUIEd_Object icon;
	public IconManager (GUIEd_Object iconBase)
	{
		iconGUIObject = iconBase._object;
		Rect rect = iconGUIObject.screenBounds;
		iconSize = new Vector2 (rect.width, rect.height);
		icon = iconBase;
	}

	public virtual void startTracking(GameObject objectToTrack, Camera cameraToUseForTracking)
	{
		objectTracked = objectToTrack;
		currentMoveInTime = MOVE_IN_TIME;
	}

	public void refreshIconSize()
	{
		iconGUIObject.Refresh (true);
		Rect rect = iconGUIObject.screenBounds;
		iconSize = new Vector2 (rect.width, rect.height);
	}
	
	public bool updateTracking ()
	{
		if (objectTracked == null || !objectTracked.active) {
			objectTracked = null;
			return false;
		}

		Vector3 screenPos = CameraFollowScript.CurrentCamera.WorldToViewportPoint (objectTracked.transform.position);
		// A 1% margin past each viewport edge still counts as on-screen, so no icon is needed
		// there.
		if (screenPos.x > -0.01f && screenPos.x < 1.01f && screenPos.y > -0.01f && screenPos.y < 1.01f ) {
			return false;
		}

		screenPos.x *= Screen.width;
		screenPos.y *= Screen.height;

		//If the object is behind us, we need to flip the screen co-ordinates
		Vector3 toObject = objectTracked.transform.position - CameraFollowScript.CurrentCamera.transform.position;
		// Points behind the camera project mirrored, so both axes are negated to keep the icon on
		// the correct side.
		if(Vector3.Dot(CameraFollowScript.CurrentCamera.transform.forward, toObject) <= 0)
		{
			screenPos.x = -screenPos.x;
			screenPos.y = -screenPos.y;
		}

		float iconWidthScale = iconSize.x * 0.85f;
		float iconHeightScale = iconSize.y * 0.85f;

		// Lets 15% of the icon hang off the edge. With a 100-pixel icon, x is held between -15 and
		// Screen.width − 85. The y value is also flipped here to a top-origin offset.
		screenPos.x = Mathf.Clamp (screenPos.x, iconWidthScale - iconSize.x, Screen.width - iconWidthScale);
		screenPos.y = Mathf.Clamp (Screen.height - screenPos.y, iconHeightScale - iconSize.y, Screen.height - iconHeightScale);

		// Right after startTracking, lerpVal is near 1 and pushes the icon 85% of its size outward
		// toward the nearer edge; that push shrinks to zero over 1.5 seconds.
		if (currentMoveInTime > 0) {
			currentMoveInTime -= Time.deltaTime;
			float lerpVal = currentMoveInTime / MOVE_IN_TIME;
			screenPos.x += screenPos.x > Screen.width * 0.5f ? iconWidthScale * lerpVal : -iconWidthScale * lerpVal;
			screenPos.y += screenPos.y > Screen.height * 0.5f ? iconHeightScale * lerpVal : -iconHeightScale * lerpVal;
		}
		
		iconGUIObject.monoObject.xoffset = screenPos.x;
		iconGUIObject.monoObject.yoffset = screenPos.y;
		
		// The position is converted back to a bottom-origin point to get its direction from the
		// screen centre. The angle from straight up is mirrored by the sign of x, and an x of
		// exactly 0 leaves the rotation unchanged.
		Vector2 target = new Vector2 (screenPos.x, Screen.height - screenPos.y);
		Vector2 motion = target - new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f);
		motion = motion.normalized;
		Vector2 upDir = new Vector2 (0, 1);
		float angle = Vector2.Angle (upDir, motion);
		if (motion.x < 0) {
			iconGUIObject.monoObject.imagerot = angle;
		} else if (motion.x > 0) {
			iconGUIObject.monoObject.imagerot = -angle;
		}
		
		iconGUIObject.monoObject.PollImageProperties ();
		iconGUIObject.monoObject.PollBounds();
		return true;
	}

	public virtual bool isVisible
	{
		get
		{
			return icon.isActive;
		}
		set
		{
			icon.isActive = value;
		}
	}

	public Vector2 screenPosition
	{
		get
		{
			return new Vector2(iconGUIObject.bounds.rect.xMin, iconGUIObject.bounds.rect.yMin);
		}
	}
}
