/*
 * Fills a promotional panel for an upgrade pack: a coloured star price tag plus localised title
 * and subtitle texts.
 */
using UnityEngine;
using System.Collections.Generic;

public class PromotionalPanelManager
{
    private GUIEd_Object redPanelImageObj;
    private GUIEd_Object bluePanelImageObj;
	private GUIEd_Object purplePanelImageObj;
	
	private GUIEd_Object panelTitleTextObj;
	private GUIEd_Object panelSubTitleTextObj;
	
	private GUIEd_Object promotionalPanelObj;
	
	private static Dictionary<string, int> dc;

	public PromotionalPanelManager(GUIEd_Object promotionalPanel)
	{
		promotionalPanelObj = promotionalPanel;
		redPanelImageObj = promotionalPanel.GetGUIObject("RedStarPriceTag");
		bluePanelImageObj = promotionalPanel.GetGUIObject("BlueStarPriceTag");
		purplePanelImageObj = promotionalPanel.GetGUIObject("PurpleStarPriceTag");
		panelTitleTextObj = promotionalPanel.GetGUIObject("RedStarLabel");
		panelSubTitleTextObj = promotionalPanel.GetGUIObject("GreenCircleLabel");
	}
	
	/// <summary>
	/// All three tags are switched off first. The texts are active only when the pack is not
	/// available, so an available pack leaves the whole panel empty. A pack name not listed below
	/// leaves the texts active with their previous content and shows no tag.
	/// </summary>
	public void setProperties(bool isAvalible, string packName)
	{
    	redPanelImageObj.isActive = false;
    	bluePanelImageObj.isActive = false;
		purplePanelImageObj.isActive = false;
		
		panelTitleTextObj.isActive = !isAvalible;
		panelSubTitleTextObj.isActive = !isAvalible;
		
		if (isAvalible)
		{
			return;
		}
		
		switch (packName)
		{
			case "weaponPackOne":
			{
				redPanelImageObj.isActive = true;
				// Each textid assignment is followed by PollTextProperties, as on the other
				// screens here.
				panelTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page01Title");
				panelTitleTextObj.PollTextProperties();
				panelSubTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page01Upgrade");
				panelSubTitleTextObj.PollTextProperties();
				break;
			}
			case "armourPackOne":
			{
				redPanelImageObj.isActive = true;
				panelTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page02Title");
				panelTitleTextObj.PollTextProperties();
				panelSubTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page02Upgrade");
				panelSubTitleTextObj.PollTextProperties();
				break;
			}
			
			case "weaponPackThree":
			{
				bluePanelImageObj.isActive = true;
				panelTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/SportsPack");
				panelTitleTextObj.PollTextProperties();
				panelSubTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/SportsPackDescription");
				panelSubTitleTextObj.PollTextProperties();
				break;
			}
			
			case "weaponPackTwo":
			{
				purplePanelImageObj.isActive = true;
				panelTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Title");
				panelTitleTextObj.PollTextProperties();
				panelSubTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Upgrade1");
				panelSubTitleTextObj.PollTextProperties();
				break;
			}
			
			case "armourPackTwo":
			{
				purplePanelImageObj.isActive = true;
				// Shares its title key with weaponPackTwo; only the subtitle differs.
				panelTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Title");
				panelTitleTextObj.PollTextProperties();
				panelSubTitleTextObj.textid = Facades<LocalisationFacade>.Instance.GetString("Upgrade/Page09Upgrade3");
				panelSubTitleTextObj.PollTextProperties();
				break;
			}
		}
	}

}
