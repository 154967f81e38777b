/*
 * Exposes a GUI object's active flag as a visibility property, read and written directly.
 */
using UnityEngine;

public class VisibilityGroup {
	public GUIEd_Object edObject;

	public VisibilityGroup(GUIEd_Object obj) {
		edObject = obj;
	}

	public bool isVisible {
		get { return edObject.isActive; }
		set { edObject.isActive = value; }
	}	
}
