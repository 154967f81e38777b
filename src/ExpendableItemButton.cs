/*
 * Wraps a GUI button together with its "QuantityLabel" child, so an item name and quantity text
 * can be stored and the button and label shown or hidden together. The constructor resolves and
 * caches every reference once, and enableDisable and setProperties then act only on those cached
 * objects.
 */
using UnityEngine;

public class ExpendableItemButton
{
	public string itemName;
	private GUIObject buttonObject;
	private GUIObject quantityLabelObject;
	private GUIEd_Object quantityLabelTextObj;
	private GUIEd_Object buttonVisibilityObj;
	private GUIEd_Object buttonInputButtonEnabledObj;
	private GUIEd_Object quantityLableVisibilityObj;

	public ExpendableItemButton (GUIEd_Object buttonObj)
	{
		// If the passed object is null, this only warns in debug builds and returns, leaving every
		// reference unset.
		if (buttonObj == null) {
			if (Debug.isDebugBuild) {
				Debug.LogWarning ("Button neuron was not a GUIObject.");
			}
			return;
		}
		buttonObject = buttonObj._object;

		// The quantity label is found by its child name under the button; its underlying GUIObject
		// is cached alongside it.
		quantityLabelTextObj = buttonObj.GetGUIObject ("QuantityLabel");
		quantityLabelObject = quantityLabelTextObj._object;

		buttonVisibilityObj = buttonObj;
		buttonInputButtonEnabledObj = buttonObj;
		quantityLableVisibilityObj = quantityLabelTextObj;
	}

	public void enableDisable(bool doEnable)
	{
		buttonVisibilityObj.isVisible = doEnable;
		// Visibility and input are switched together, so a hidden button also stops taking
		// presses.
		buttonInputButtonEnabledObj.button.Enabled = doEnable;
		quantityLableVisibilityObj.isVisible = doEnable;
	}

	public void setProperties(string itemName, string quantity)
	{
		this.itemName = itemName;
		quantityLabelTextObj.textid = quantity;
		// The new text id is written first and then polled, so the label shows the quantity passed
		// in.
		quantityLabelTextObj.PollTextProperties ();
	}
}
