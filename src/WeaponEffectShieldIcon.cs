/*
 * Controls one effect badge holding five type icons, acid, fire, virus, freeze and knockback,
 * under a parent object. Setting isVisible shows or hides the parent and makes at most the icon
 * matching the stored type visible. setSpecialType stores a new type and, if the badge is already
 * showing, reapplies visibility so the icon switches at once.
 */
using UnityEngine;

public class WeaponEffectShieldIcon  
{	
	private ESpecialType specialTypeToDisplay;
	private GUIEd_Object acidIconVisibilityObj;
	private GUIEd_Object fireIconVisibilityObj;
	private GUIEd_Object virusIconVisibilityObj;
	private GUIEd_Object freezeIconVisibilityObj;
	private GUIEd_Object knockbackIconVisibilityObj;
	private GUIEd_Object effectVisibilityObj;
	public GUIObjectMover movement;

	public WeaponEffectShieldIcon(GUIEd_Object effectObj)
	{
		movement = new GUIObjectMover(effectObj);
		effectVisibilityObj = effectObj;
		acidIconVisibilityObj = effectObj.GetGUIObject("acidIcon");
		fireIconVisibilityObj = effectObj.GetGUIObject("fireIcon");
		virusIconVisibilityObj = effectObj.GetGUIObject("virusIcon");
		freezeIconVisibilityObj = effectObj.GetGUIObject("freezeIcon");
		knockbackIconVisibilityObj = effectObj.GetGUIObject("knockbackIcon");
	}

	public bool isVisible
	{
		get
		{
			return effectVisibilityObj.isVisible;
		}

		set
		{
			effectVisibilityObj.isVisible = value;
			// Each child is visible only when the badge is and its type matches, so a type outside
			// these five shows the badge with no icon.
			acidIconVisibilityObj.isVisible =    (value && (specialTypeToDisplay == ESpecialType.ACID)      );
			fireIconVisibilityObj.isVisible =    (value && (specialTypeToDisplay == ESpecialType.FIRE)      );
			virusIconVisibilityObj.isVisible =   (value && (specialTypeToDisplay == ESpecialType.VIRUS)     );
			freezeIconVisibilityObj.isVisible =  (value && (specialTypeToDisplay == ESpecialType.FREEZE)    );
			knockbackIconVisibilityObj.isVisible = (value && (specialTypeToDisplay == ESpecialType.KNOCK_BACK));
		}
	}

	public void setSpecialType(ESpecialType specialType)
	{
		specialTypeToDisplay = specialType;

		// Assigning true again reruns the setter to refresh the child icons; while hidden, the new
		// type waits for the next show.
		if(isVisible)
			isVisible = true;
	}
}
