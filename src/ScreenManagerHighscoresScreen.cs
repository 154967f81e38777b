/*
 * Shows a paged statistics screen: page 0 holds the general statistics tagged "Global", and each
 * later page holds the statistics tagged with one level's name. Left and right presses move a
 * wrapping page index and call refreshScreen, which rebuilds the pagination pips, page label,
 * level title, level image and the list of localised name/value pairs handed to the scroll area.
 * Each frame the scroll bar's position is fed to the scroll area. initialise must run before
 * onShow, which sets the page count that every later refresh and arrow press relies on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ScreenManagerHighscoresScreen : ScreenManagerBase 
{
	// ---------- References ----------
	private	TopBarManager	        topBarManager;
	private PagePipManager			pagePipManager;

	private GUIEd_Object			levelImage;
	private GUIEd_Object			levelNameText;
	private GUIEd_Object			pageCountLabelText;
	private GUIEd_Object			highScoresButtonLabel;
	
	private StatisticScrollArea	    statArea;
	private ScrollBar			    scrollBar;
	// -------------------------------	

	// ---------- Members ----------
	private int             numLevels;
	/// <summary>
	/// Current page, where 0 is the general page and n is the level returned by getLevelName(n). It
	/// is not reset in onShow, so the screen reopens on the last page viewed.
	/// </summary>
	private int				index;

	/// <summary>
	/// Indexed by page, so entry 0 is the general image and entry n belongs to level page n.
	/// </summary>
	private static string[] LEVEL_IMAGE_RESOURCE_LOCATIONS = new string[] {	"statsImages/stats_General",
																			"statsImages/stats_CityStreets", 
																			"statsImages/stats_ShoppingMall", 
																			"statsImages/stats_SpacePort", 
																			"statsImages/stats_ScrapYard", 
																			"statsImages/stats_Stadium",
																			"statsImages/stats_Sewers",
																			"statsImages/stats_PowerStation" };
	// -----------------------------
	protected override void initialise()
	{
		base.initialise();

		topBarManager		= new TopBarManager(_screen.GetGUIObject("titleBar"));

		pagePipManager		= new PagePipManager(_screen.GetGUIObject("paginationBG"));

		pageCountLabelText	= _screen.GetGUIObject("paginationBG/pageLbl");
		levelNameText		= _screen.GetGUIObject("statsPanel/levelNamePanel/LevelName");
		levelImage			= _screen.GetGUIObject("statsPanel/levelImage");

		statArea			= new StatisticScrollArea(_screen.GetGUIObject("statsPanel/statArea"));
		scrollBar			= new ScrollBar(_screen.GetGUIObject("statsPanel/scrollButton"), _screen.GetGUIObject("statsPanel/scrollBarBg"));

		highScoresButtonLabel = _screen.GetGUIObject("HiScoresButton/Label");
	}

	protected override void onShow ()
	{
		topBarManager.updateCurrency();

		topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("MyAccount/MyAccount");
		// One page per level plus the general page. For example, seven levels give 8 pages, then 5
		// with both packs disabled or 6 with only season two disabled.
		numLevels = Facades<LevelSettingsFacade>.Instance.numLevels+1;
		if (!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && !GameFacade.DO_ENABLE_SPORTS_PACK_LEVEL) {
			numLevels-=3;
		} else if (!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS) {
			numLevels-=2;
		}

		refreshScreen();

		highScoresButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("Statistics/title");
		highScoresButtonLabel.PollTextProperties();
	}

	protected override void onHide()
	{
		// Swaps the level picture for the black texture while the screen is hidden; refreshScreen
		// loads the right picture again on the next show.
		changeGUIObjectTexture(levelImage, BLACK_TEXTURE_RESOURCES_LOCATION);

		base.onHide();
	}

	protected override void updateScreen()
	{
		// The scroll bar's position drives the stat list on every frame.
		float scroll = scrollBar.update();

		statArea.update(scroll);
	}

	private void refreshScreen()
	{
		pagePipManager.setNumPages(numLevels);
		pagePipManager.setCurrentIndex(index);
		
		// The page number is shown 1-based, so index 2 of 6 pages reads "[3/6]".
		pageCountLabelText.textid = string.Format("[{0}/{1}]",(index+1).ToString(), numLevels.ToString());
		pageCountLabelText.PollTextProperties();

		List<Statistic> stats;
		if (index != 0)
		{
			string levelName = Facades<LevelSettingsFacade>.Instance.getLevelName(index);
			levelNameText.textid = Facades<LocalisationFacade>.Instance.GetString(string.Format("Level/{0}", levelName));
			levelNameText.PollTextProperties();
			stats = Facades<StatisticsFacade>.Instance.getStatisticsWithTag(levelName);
		}
		else
		{
			levelNameText.textid = Facades<LocalisationFacade>.Instance.GetString("Level/General");
			levelNameText.PollTextProperties();
			stats = Facades<StatisticsFacade>.Instance.getStatisticsWithTag("Global");
		}

		// Walks backwards so that RemoveAt does not shift an unchecked entry into the slot just
		// checked.
		for (int i = stats.Count - 1; i >= 0; i--) {
			if (!GameFacade.DO_ENABLE_SEASON_TWO_LEVELS && stats[i].tags.Contains("SeasonTwo")) {
				stats.RemoveAt(i);
			}
		}

		changeGUIObjectTexture(levelImage, LEVEL_IMAGE_RESOURCE_LOCATIONS[index]);

		List<string> statNames	= new List<string>();
		List<string> statValues	= new List<string>();

		string statName = string.Empty;
		string statValue = string.Empty;
		bool isTimeStat = false;
		for (int i = 0; i < stats.Count; i++)
		{
			// Any stat whose name contains "time", in any letter case, is treated as seconds and
			// shown as hours:minutes:seconds.
			isTimeStat = stats[i].name.ToLower().Contains("time");

			statName = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(string.Format("Statistics/{0}", stats[i].name));
			statValue = isTimeStat ? formatTime(stats[i].StatValue) : stats[i].StatValue.ToString();

			// Stats without a localised name are dropped. Names and values are added together, so
			// the two lists stay aligned by position.
			if (!string.IsNullOrEmpty(statName) && !string.IsNullOrEmpty(statValue)) {
				statNames.Add(statName);
				statValues.Add(statValue);
			}
		}
		
		statArea.setStatBars(statNames,statValues,2f);
	}

	public void OnLeftPressed()
	{
		// Wraps both ways: with 6 pages, left from 0 goes to 5 and right from 5 goes to 0.
		index = (index == 0) ?  numLevels -1 : index-1;
		refreshScreen();
	}

	public void OnRightPressed()
	{
		index =    (index+1) % numLevels;
		refreshScreen();
	}

	public void OnBackPressed()
	{
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}

	public void OnAchievementsPressed()
	{
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("AchievementsScreen");
	}

	public void OnOptionsPressed()
	{
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("OptionsScreen");
	}

	private string formatTime(float totalSeconds)
	{
		// Zero and negative totals both show as all zeros.
		if (totalSeconds <= 0) {
			return "00:00:00";
		}

		// For example, 3725 seconds gives 1 hour, 62 - 60 = 2 minutes and 5 seconds, returned as
		// "01:02:05". Hours are not capped at 24.
		int hours = Mathf.FloorToInt(totalSeconds / 3600f);
		int minutes = Mathf.FloorToInt(totalSeconds / 60f) - (hours * 60);
		int secs = (int)totalSeconds % 60;

		return string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), secs.ToString("D2"));
	}
}
