/*
 * Item menu with six fixed buttons filled from the expendable item list, each showing an item name
 * and owned count. A press uses that item on the current player, if there is one, then sets the
 * time scale back to 1 and follows the ResumeGame link.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManagerItemMenu : ScreenManagerBase
{
	// ---------- References ----------
	private ExpendableItemButton[]	itemButtons;
	// -------------------------------

    protected override void initialise()
    {
        base.initialise();

		// The button objects are named ItemButton1 to ItemButton6 under Background.
		itemButtons	= new ExpendableItemButton[6];
		for(int i=0; i<6; i++)
		{
			itemButtons[i]	= new ExpendableItemButton(_screen.GetGUIObject("Background/ItemButton" + (i+1)));
		}
    }

	protected override void onShow()
	{
		// Get the item list.
		List<ExpenadableItem> items	= Facades<ExpendableItemFacade>.Instance.getItems();

		// Only six buttons exist; slots beyond the owned item list are disabled.
		for(int i = 0; i < 6; i++){
			if( i >= items.Count ){
				itemButtons[i].enableDisable (false);
			}else{
				itemButtons[i].enableDisable (true);

				ExpenadableItem item	= items[i];
				// The owned count is shown as text.
				itemButtons[i].setProperties(item.GetName(), item.numberOwned+"");
			}
		}
	}

	/// <summary>
	/// Reruns onShow so the counts reflect items used since the menu was last shown.
	/// </summary>
	void OnRefresh()
	{
		onShow();
	}

	/// <summary>
	/// When no player controller exists the item is not used, but normal time speed is still
	/// restored and the game resumes.
	/// </summary>
	private void useItem(string itemName)
	{
		if(PlayerController.Instance != null)
		{
			PlayerController.Instance.useItem(itemName);
		}
		Time.timeScale = 1;
		Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
	}

	public void onBackButtonPressed()
	{
		Time.timeScale = 1;
		Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
	}
	public void onButton01Pressed()
	{
		useItem(itemButtons[0].itemName);
	}
	public void onButton02Pressed()
	{
		useItem(itemButtons[1].itemName);
	}
	public void onButton03Pressed()
	{
		useItem(itemButtons[2].itemName);
	}
	public void onButton04Pressed()
	{
		useItem(itemButtons[3].itemName);
	}
	public void onButton05Pressed()
	{
		useItem(itemButtons[4].itemName);
	}
	public void onButton06Pressed()
	{
		useItem(itemButtons[5].itemName);
	}

}
