/*
 * Achievements screen that lists achievements four per page, with page pips, a page label and a
 * completed count. initialise looks up the GUI objects and builders once. onShow rebuilds the list
 * on every showing, skipping season-two achievements when they are disabled, and reopens the last
 * page viewed. The button handlers navigate through FlowFacade links.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenManagerAchievements : ScreenManagerBase
{
	/// <summary>
	/// Matches the bar objects "AchievementBar01" to "AchievementBar04".
	/// </summary>
	private const int NUM_ACH_BARS = 4;
	
	private List<Achievement> allAchievements;
	private AchievementBar[] achBars;
	
	private PagePipManager pagePipManager;
	private TopBarManager topBarManager;
	
	private GUIEd_Object highScoresButton;
	private GUIEd_Object highScoresButtonLabel;
	
	private GUIEd_Object highScoresButtonDisabled;
	private GUIEd_Object highScoresButtonDisabledLabel;
	
	private GUIEd_Object pageCountLabelText;
	private GUIEd_Object achievementCountLabelText;
	
	private int currentPageIndex;
	private int numPages;
	
	private int numAchievementsCompleted;

	public ScreenManagerAchievements ()
	{
	}
	
	protected override void initialise ()
	{
		highScoresButton = _screen.GetGUIObject("HiScoresButton");
		highScoresButtonDisabled = _screen.GetGUIObject("HiScoresButtonDisabled");		
		highScoresButtonLabel = _screen.GetGUIObject("HiScoresButton/Label");
		highScoresButtonDisabledLabel = _screen.GetGUIObject("HiScoresButtonDisabled/Label");
		pageCountLabelText = _screen.GetGUIObject("mainPanel/paginationBG/pageLbl");
		achievementCountLabelText = _screen.GetGUIObject("mainPanel/backdrop/panelTitle/achieveCountLbl");
		
		pagePipManager = new PagePipManager(_screen.GetGUIObject("mainPanel/paginationBG"));
		topBarManager = new TopBarManager (_screen.GetGUIObject("titleBar"));
		
		achBars = new AchievementBar[NUM_ACH_BARS];
		
		for (int i = 0; i < NUM_ACH_BARS; i++)
		{
			achBars[i] = new AchievementBar (_screen.GetGUIObject("mainPanel/AchievementBar" + (i+1).ToString("D2")));			
		}
		
		base.initialise ();
	}
	
	protected override void onShow ()
	{
		numAchievementsCompleted = 0;
		allAchievements = new List<Achievement>();
		
		// Only one of the two buttons is active, chosen by the high-scores flag.
		highScoresButton.isActive = GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN;
		highScoresButtonDisabled.isActive = !GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN;
		
		topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("MyAccount/MyAccount");
		
		highScoresButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Statistics/title");
		highScoresButtonDisabledLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Statistics/title");
		
		highScoresButtonLabel.PollTextProperties();
		highScoresButtonDisabledLabel.PollTextProperties();
		
		// The display order is the enumeration order of AchievementLookup.Values.
		foreach (Achievement achievement in Facades<AchievementsFacade>.Instance.AchievementLookup.Values)
		{
			// if we're not doing season 2, then skip adding them
			if (!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && achievement.HasTag ("SeasonTwo"))
			{
				continue;
			}
			
			allAchievements.Add (achievement);
			
			if (achievement.HasCompleted)
			{
				numAchievementsCompleted++;
			}
		}
		
		topBarManager.updateCurrency();
		
		// Example: 10 achievements / 4 = 2.5, rounded up to 3 pages; 0 achievements gives 0 pages.
		numPages = Mathf.CeilToInt(allAchievements.Count / (float)NUM_ACH_BARS);
		pagePipManager.setNumPages(numPages);
		
		// Example: "[3/10]" for 3 of 10 completed.
		achievementCountLabelText.textid = "[" + numAchievementsCompleted + "/" + allAchievements.Count + "]";
		achievementCountLabelText.PollTextProperties();
		
		// currentPageIndex persists between showings and is clamped if the list has shrunk.
		displayAchievementsForPage(currentPageIndex);
	}
	
	private void displayAchievementsForPage (int pageIndex)
	{
		// With numPages at 0 the upper bound is held at 0, so the first page shows with every bar off.
		currentPageIndex = Mathf.Clamp(pageIndex, 0, Mathf.Max(0, numPages - 1));
		// Example: index 2 starts at 8, so with 10 achievements bars 0 and 1 show items 8 and 9
		// and bars 2 and 3 are disabled.
		int startingAchievementIdx = currentPageIndex * NUM_ACH_BARS;
			
		for (int i = 0; i < NUM_ACH_BARS; i++)
		{
			if ( allAchievements.Count > i + startingAchievementIdx )
			{
				achBars[i].enableDisable (true);
				achBars[i].displayAchievement (allAchievements[ i + startingAchievementIdx ]);
			}
			else
			{
				achBars[i].enableDisable (false);
			}
		}
		
		pageCountLabelText.textid = (currentPageIndex + 1) + "/" + numPages;
		pageCountLabelText.PollTextProperties();
		
		pagePipManager.setCurrentIndex(currentPageIndex);
	}
	
	/// <summary>
	/// Pressing past either end is clamped to the first or last page; it does not wrap.
	/// </summary>
	private void OnLeftPressed ()
	{
		displayAchievementsForPage (currentPageIndex - 1);
	}
		
	private void OnRightPressed ()
	{
		displayAchievementsForPage (currentPageIndex + 1);
	}
	
	public void OnBackPressed ()
	{
		// Each navigation handler calls OnNavigateButtonRelease before following its link.
		OnNavigateButtonRelease();
		
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}
	
	public void OnHighScoresPressed ()
	{
		OnNavigateButtonRelease();
		
		if (GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN)
		{
			Facades<FlowFacade>.Instance.FollowLink("HighScoresScreen");
		}
		else
		{
			// The pop-up type is set first, then the link to the pop-up is followed.
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		}
	}
	
	public void OnOptionsPressed ()
	{
		OnNavigateButtonRelease();

		Facades<FlowFacade>.Instance.FollowLink("OptionsScreen");
	}
}
