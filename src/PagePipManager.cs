/*
 * Lays out a row of page pips centred on a pagination background and highlights the current page.
 * The pips are found by name and their spacing scales with screen width.
 */
using UnityEngine;
using System.Collections.Generic;

public class PagePipManager
{
	private const float ICON_GAP = 2f;
	private List<PageIcon> pageIcons;
	
	private GUIObject paginationBGGUIObject;
	private GUIObject iconGUIObject;
	
	
	/// <summary>
	/// Collects "paginationPage01", "paginationPage02", and so on until one is missing. The first
	/// pip found supplies the icon width, so at least one pip must exist before setNumPages is
	/// called.
	/// </summary>
	public PagePipManager(GUIEd_Object paginationBG)
	{
		paginationBGGUIObject = paginationBG._object;
		pageIcons = new List<PageIcon>();
		
		GUIEd_Object tempIconIndicator = null;
		int iconNum = 0;
		do
		{
			if(tempIconIndicator != null)
			{
				pageIcons.Add(new PageIcon(tempIconIndicator));
				
				if(iconGUIObject == null)
				{
					iconGUIObject = tempIconIndicator._object;
				}
			}
			
			iconNum ++;
			
			string iconName = string.Format ("paginationPage{0:D2}", iconNum);	

			tempIconIndicator = paginationBG.GetGUIObject(iconName);
			
		}while(tempIconIndicator != null);
	}
	
	/// <summary>
	/// numPages must not exceed the number of pips, because the layout loop indexes pageIcons
	/// directly.
	/// </summary>
	public void setNumPages(int numPages)
	{
		for (int pageIdx = 0; pageIdx < pageIcons.Count; pageIdx++)
		{
			pageIcons[pageIdx].isVisible = pageIdx < numPages;
		}
		
		float iconWidths = iconGUIObject.screenBounds.width;
		float bGWidth = paginationBGGUIObject.screenBounds.width;
		float gap = ICON_GAP * (Screen.width / 640f);
		
		// Example: 3 pages, icon width 20, gap 2*(1280/640) = 4 gives 68. A background 100 wide
		// gives a left offset of 16, placing the pips at 16, 40 and 64.
		float totalIconWidths = numPages*iconWidths + (numPages - 1) * gap;
		
		float offsetXLeft = (bGWidth - totalIconWidths) * 0.5f;
		
		for (int pageNum = 0; pageNum < numPages; pageNum++)
		{
			pageIcons[pageNum].pageIcon.xOffsetAsPixels = offsetXLeft + pageNum * (iconWidths + gap);
			pageIcons[pageNum].pageIcon.PollBounds();
		}
	}
	
	public void setCurrentIndex(int currentIndex)
	{
		for (int pageIdx = 0; pageIdx < pageIcons.Count; pageIdx++)
		{
			pageIcons[pageIdx].isCurrentPage = pageIdx == currentIndex;
		}
	}
}
