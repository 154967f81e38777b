/*
 * Wraps a page pip and its current-page highlight so the highlight never shows on a hidden pip:
 * hiding the pip also hides the highlight, and marking a pip current also shows it.
 */
using UnityEngine;

public class PageIcon
{
	public GUIEd_Object pageIcon;
	public GUIEd_Object pageIndicator; 
	
	public PageIcon(GUIEd_Object pageIcon_)
	{
		pageIcon = pageIcon_;
		pageIndicator = pageIcon.GetGUIObject("currentPageIndicator");
	}
	
	public bool isVisible
	{
		get {return pageIcon.isVisible;}
		set {pageIcon.isVisible = value; if(value == false){pageIndicator.isVisible = value;}}
	}
	
	public bool isCurrentPage
	{
		get {return pageIndicator.isVisible && pageIcon.isVisible;}
		set {pageIndicator.isVisible = value; if(value == true){pageIcon.isVisible = value;}}
	}
}
