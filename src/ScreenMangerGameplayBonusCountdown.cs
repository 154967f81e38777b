/*
 * Shows a countdown to the next incentive upgrade and moves on once it runs out. Each frame,
 * updateScreen asks the incentive facade for the seconds left. At zero or below it follows the
 * "GamePlayBonus" link; otherwise it writes the time as HH:MM:SS into the label found in
 * initialise. OnSubmitPressed leaves for the building screen instead.
 */
using UnityEngine;

public class ScreenMangerGameplayBonusCountdown : ScreenManagerBase {
	
	private const string PATH_TO_TIME_TEXT = "contentPanel/codePanelBG/timePanelBG/timeLbl";

	private GUIEd_Object timeTextObj;
	private TopBarManager topBarManager;
	
	protected override void initialise()
	{
		timeTextObj = _screen.GetGUIObject(PATH_TO_TIME_TEXT);
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		base.initialise();
	}

	protected override void onShow ()
	{
		topBarManager.updateCurrency();
	}

	protected override void updateScreen ()
	{
		float totalSecondsUntilNextIncentive = Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade();
		// The link is followed on every frame in which the time left is zero or less, not only on
		// the frame it first reaches zero.
		if(totalSecondsUntilNextIncentive <= 0) {

			Facades<FlowFacade>.Instance.FollowLink("GamePlayBonus");

		} else {
			timeTextObj.textid = formatTime(totalSecondsUntilNextIncentive);
			timeTextObj.PollTextProperties();
		}
	}

	private string formatTime(float totalSeconds)
	{
		if (totalSeconds <= 0)
		{
			return "00:00:00";
		}
		
		// Example: 3725 seconds gives hours 1, minutes 62 - 60 = 2 and seconds 5, so "01:02:05".
		// Hours are not wrapped, so 100 hours or more print three digits.
		int hours = Mathf.FloorToInt(totalSeconds / 3600);
		int minutes = Mathf.FloorToInt(totalSeconds / 60) - hours * 60;
		int seconds = (int)totalSeconds % 60;

		return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
	}

	private void OnSubmitPressed() {
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_upgrade_question_window");
		}
		
		Facades<AudioFacade>.Instance.fadeOutMusic(.5f, null);
		PickupManager.Instance.setItemToDefault();
		// The scene name is built as "Level_" followed by the current level name.
		ScreenManagerBuildingScreen.setForLevelLoad("Level_"+Facades<GameFacade>.Instance.getCurrentLevelName());
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
}
