/*
 * Presents the player's current incentive on the left panel and the next one on the right, with a
 * countdown to the next upgrade. onShow first upgrades the incentive when IncentiveLevel is 0 or
 * its timer has run out, then fills both panels from the incentive facade. updateScreen keeps the
 * countdown current and calls onShow again once the time reaches zero. The left arrow takes the
 * current incentive and the right arrow waits for the next; both log a metric, save incentive data
 * and load the current level through the building screen.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScreenMangerGameplayBonusScreen : ScreenManagerBase {
	
	private const string PANEL_BACKGROUND_RESOURCES_LOCATION = "gameplayBonusBG";

	private const string CURRENT_BONUS_GUI_OBJECT_NAME = "leftPanel/";
	private const string NEXT_BONUS_GUI_OBJECT_NAME = "rightPanel/";

	private const string TITLE_PATH = "innerPanel/innerTitleBar/bonusTitleLbl";
	private const string NUMBER_PATH = "innerPanel/innerTitleBar/bonusNumber";
	private const string TIME_PATH = "picturePanelBorder/bonusTimeBG/bonusTimeLbl";
	private const string DESCRIPTION_PATH = "bonusDescriptionBG/bonusDescriptionLbl";
	private const string ICON_PATH = "picturePanelBorder/bonusIcon";

	/// <summary>
	/// Maps the part of an incentive name before its first underscore to the texture used as its
	/// icon. Weapon and NoveltyWeapon share one texture, and NoValidIncentive gets the mystery
	/// icon.
	/// </summary>
	private Dictionary<string,string> bounusKeyToTextureName;

	private GUIEd_Object rightPanelBackgroundObj;
	private GUIEd_Object leftPanelBackgroundObj;
	
	private GUIEd_Object currentBonusTitleTextObj;
	private GUIEd_Object currentBonusNumberTextObj;
	private GUIEd_Object currentBonusTimeTextObj;
	private GUIEd_Object currentBonusDescriptionTextObj;
	
	private GUIEd_Object nextBonusTitleTextObj;
	private GUIEd_Object nextBonusNumberTextObj;
	private GUIEd_Object nextBonusTimeTextObj;
	private GUIEd_Object nextBonusDescriptionTextObj;
	private GUIEd_Object nextBonusTimeLabelObj;
	
	private GUIObject leftPanelBounusIcon;
	private GUIObject rightPanelBounusIcon;

	private TopBarManager topBarManager;

	public ScreenMangerGameplayBonusScreen() {
		Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
		tempDictionary.Add("HealthPickup", "healthBonus");
		tempDictionary.Add("SpeedPickup", "speedBonus");
		tempDictionary.Add("PowerPickup", "weaponPowerBonus");
		tempDictionary.Add("Strike", "airstrikeBonus");
		tempDictionary.Add("TurretGun", "turretBonus");
		tempDictionary.Add("AutoFirePickup", "autofireBonus");
		tempDictionary.Add("TeamAssemble", "teamBonus");
		tempDictionary.Add("Armour", "armourBonus");
		tempDictionary.Add("Weapon", "weaponBonus");
		tempDictionary.Add("NoveltyWeapon", "weaponBonus");
		tempDictionary.Add("GrabSomeCash", "gamepointBonus");
		tempDictionary.Add("PointsMultiplier", "x2Bonus");
		tempDictionary.Add("DamageMultiplier", "damageBonus");
		tempDictionary.Add("NoValidIncentive", "mysteryBonus");
		bounusKeyToTextureName = tempDictionary;
	}
	
	protected override void initialise()
	{
		currentBonusTitleTextObj = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+TITLE_PATH);
		currentBonusNumberTextObj = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+NUMBER_PATH);
		currentBonusTimeTextObj = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+TIME_PATH);
		currentBonusDescriptionTextObj = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+DESCRIPTION_PATH);
		
		nextBonusTitleTextObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+TITLE_PATH);
		nextBonusNumberTextObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+NUMBER_PATH);
		nextBonusTimeTextObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+TIME_PATH);
		nextBonusDescriptionTextObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+DESCRIPTION_PATH);
		// Built from the same path as nextBonusTimeTextObj. This field is the one onShow
		// recolours, and the one onShow and updateScreen write the countdown into.
		nextBonusTimeLabelObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+TIME_PATH);
		
		leftPanelBounusIcon = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+ICON_PATH)._object;
		rightPanelBounusIcon = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+ICON_PATH)._object;

		rightPanelBackgroundObj = _screen.GetGUIObject(NEXT_BONUS_GUI_OBJECT_NAME+"picturePanelBorder/bonusImg");
		leftPanelBackgroundObj = _screen.GetGUIObject(CURRENT_BONUS_GUI_OBJECT_NAME+"picturePanelBorder/bonusImg");

		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));

		base.initialise();
	}

	protected override void onShow ()
	{
		// The upgrade comes before any panel is filled, so the panels below always show the state
		// after any due upgrade.
		if (Facades<PlayerIncentiveFacade>.Instance.IncentiveLevel == 0 || Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade() <= 0) {
			Facades<PlayerIncentiveFacade>.Instance.upgradeIncentive();
		}
		
		// This runs on every onShow at level 9, including calls from OnRefresh and from
		// updateScreen when the timer expires, so the "theWaitingGame" stat can be raised more
		// than once.
		if(Facades<PlayerIncentiveFacade>.Instance.IncentiveLevel == 9) {
			Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "theWaitingGame").modifyStat(1);
		}
		
		string localisedName = Facades<PlayerIncentiveFacade>.Instance.LocalisedIncentiveName;
		currentBonusTitleTextObj.textid = localisedName;
		currentBonusTitleTextObj.PollTextProperties();
		currentBonusNumberTextObj.textid = "[" + Facades<PlayerIncentiveFacade>.Instance.IncentiveLevel +"/9]";
		currentBonusNumberTextObj.PollTextProperties();
		currentBonusDescriptionTextObj.textid = Facades<PlayerIncentiveFacade>.Instance.LocalisedIncentiveDescription;
		currentBonusDescriptionTextObj.PollTextProperties();
		// The text before the first underscore of IncentiveName is the dictionary key. A prefix
		// missing from bounusKeyToTextureName throws KeyNotFoundException, so each new incentive
		// type needs an entry in the constructor.
		ScreenManagerBase.changeGUIObjectTexture(leftPanelBounusIcon, bounusKeyToTextureName[Facades<PlayerIncentiveFacade>.Instance.IncentiveName.Split('_')[0]]);
		
		
		string localisedNextName = Facades<PlayerIncentiveFacade>.Instance.LocalisedNextIncentiveName;

		nextBonusTitleTextObj.textid = localisedNextName;
		nextBonusTitleTextObj.PollTextProperties();
		nextBonusNumberTextObj.textid = "["+ Facades<PlayerIncentiveFacade>.Instance.NextIncentiveLevel +"/9]";
		nextBonusNumberTextObj.PollTextProperties();
		nextBonusDescriptionTextObj.textid = Facades<PlayerIncentiveFacade>.Instance.LocalisedNextIncentiveDescription;
		nextBonusDescriptionTextObj.PollTextProperties();
		ScreenManagerBase.changeGUIObjectTexture(rightPanelBounusIcon, bounusKeyToTextureName[Facades<PlayerIncentiveFacade>.Instance.NextIncentiveName.Split('_')[0]]);


		// One background texture is loaded and applied to both panels. The as cast yields null if
		// the resource is not a Texture2D.
		Texture panelBackgroundTexture = Resources.Load( PANEL_BACKGROUND_RESOURCES_LOCATION ) as Texture2D;
		
		ScreenManagerBase.changeGUIObjectTexture(leftPanelBackgroundObj, panelBackgroundTexture );
		ScreenManagerBase.changeGUIObjectTexture(rightPanelBackgroundObj, panelBackgroundTexture );

		topBarManager.updateCurrency();

		// The label turns red whenever the time left differs from SECONDS_BETWEEN_UPGRADES, a
		// value OnNextIncentivePressed treats as the timer not yet started. At exactly that value
		// the label stays white. All four corner colours get the same value.
		bool showRed = (Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade() != PlayerIncentiveFacade.SECONDS_BETWEEN_UPGRADES);
		nextBonusTimeLabelObj.bottomLeft = showRed ? Color.red : Color.white;
		nextBonusTimeLabelObj.bottomRight = showRed ? Color.red : Color.white;
		nextBonusTimeLabelObj.topLeft = showRed ? Color.red : Color.white;
		nextBonusTimeLabelObj.topRight = showRed ? Color.red : Color.white;
		nextBonusTimeLabelObj.textid = formatTime(Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade());
		nextBonusTimeLabelObj.PollTextProperties();
	}
	
	protected override void onHide ()
	{
		// Every icon and background is swapped to the black texture on hide; onShow loads the real
		// textures back each time it runs.
		Texture2D blackTexture = Resources.Load(BLACK_TEXTURE_RESOURCES_LOCATION) as Texture2D;
		ScreenManagerBase.changeGUIObjectTexture(rightPanelBounusIcon, blackTexture);
		ScreenManagerBase.changeGUIObjectTexture(leftPanelBounusIcon, blackTexture);
		ScreenManagerBase.changeGUIObjectTexture(leftPanelBackgroundObj, blackTexture);
		ScreenManagerBase.changeGUIObjectTexture(rightPanelBackgroundObj, blackTexture);

		base.onHide();
	}

	
	private void OnRefresh() {
		// Rebuilds both panels. Because onShow also checks for a due upgrade, a refresh after the
		// timer ends advances the incentive.
		onShow();
	}
	
	protected override void updateScreen ()
	{
		nextBonusTimeLabelObj.textid = formatTime(Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade());
		nextBonusTimeLabelObj.PollTextProperties();

		if (Input.GetKeyUp(KeyCode.LeftArrow)) {
			OnIncentivePressed();
		}
		
		if (Input.GetKeyUp(KeyCode.RightArrow)) {
			OnNextIncentivePressed();
		}
		
		// While the countdown is at or below zero, onShow runs this frame, and its first check
		// upgrades the incentive before the panels are redrawn.
		if (Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade() <= 0) {
			onShow();
		}

		if (Debug.isDebugBuild) {
			// Only in a debug build, and both keys must report a release in the same frame.
			if (Input.GetKeyUp(KeyCode.Alpha4) && Input.GetKeyUp(KeyCode.Alpha2))
			{
				Facades<PlayerIncentiveFacade>.Instance.cheat();
			}
		}
	}
	
	private void OnIncentivePressed() {
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_upgrade_question_window");
		}
		
		// The name is logged before useIncentive runs, so the metric records the incentive that
		// was on screen when it was taken.
		Facades<TrackingFacade>.Instance.setMetricData("incentive", Facades<PlayerIncentiveFacade>.Instance.IncentiveName);
		Facades<TrackingFacade>.Instance.LogCustomMetric ("IncentiveTaken");
		Facades<PlayerIncentiveFacade>.Instance.useIncentive();
		Facades<PlayerIncentiveFacade>.Instance.saveIncentiveData ();
		navigate();
	}
	
	private void OnNextIncentivePressed() {
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_upgrade_question_window");
		}
		
		Facades<TrackingFacade>.Instance.setMetricData("incentive", Facades<PlayerIncentiveFacade>.Instance.NextIncentiveName);
		Facades<TrackingFacade>.Instance.LogCustomMetric ("IncentiveWait");
		
		// The timer starts only when the time left equals the full interval, so waiting again
		// while a countdown is running does not restart it.
		if (Facades<PlayerIncentiveFacade>.Instance.getSecondsUntilNextUpgrade() == PlayerIncentiveFacade.SECONDS_BETWEEN_UPGRADES){
			Facades<PlayerIncentiveFacade>.Instance.startTimer();
		}
		Facades<PlayerIncentiveFacade>.Instance.saveIncentiveData();
		
		navigate();
	}
	
	private void navigate() {
		// Fades the music over half a second and resets the pickup item. It then enables hints on
		// the building screen and points it at the scene id from the current level's settings
		// before following the link.
		Facades<AudioFacade>.Instance.fadeOutMusic(.5f, null);
		PickupManager.Instance.setItemToDefault();
		LevelSetting levelSetting = Facades<LevelSettingsFacade>.Instance.getLevelSettings(Facades<GameFacade>.Instance.getCurrentLevelName());
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		ScreenManagerBuildingScreen.setForLevelLoad(levelSetting.sceneId);
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
	
	/// <summary>
	/// Same conversion as the countdown screen. For example, 59.9 seconds gives "00:00:59" because
	/// the fraction is dropped, and zero or less gives "00:00:00".
	/// </summary>
	private string formatTime(float totalSeconds)
	{
		if (totalSeconds <= 0)
		{
			return "00:00:00";
		}
		
		int hours = Mathf.FloorToInt(totalSeconds / 3600);
		int minutes = Mathf.FloorToInt(totalSeconds / 60) - hours * 60;
		int seconds = (int)totalSeconds % 60;

		return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");
	}
}
