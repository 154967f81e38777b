/*
 * Shows the end-of-wave results screen. While it is up, game time is frozen. onShow fills in the
 * level image, the wave-unlock progress, up to three achievement bars and four sets of rank
 * medals, and updateScreen then animates the unlock percentage and reads arrow-key shortcuts.
 * Every button handler returns early until clickDelay, set at the end of onShow, has counted down
 * in real time. Next and Replay either restart play through GameFacade and the "ResumeGame" link
 * or send the player to the bonus menu after enough consecutive waves, while the other handlers
 * store a destination in nextFlowLocation and go through startNavigation.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerEndOfWave : ScreenManagerBase
{
	/// <summary>
	/// Filled with the lower-cased level name, so a level named "Forest" loads "forestResultsImg".
	/// </summary>
	private const string LEVEL_IMAGE_RESOURCE_LOCATION = "{0}ResultsImg";
	
	private const string PATH_TO_VISIBILITY_NEURON = "BackgroundHolder/Background";
	private const string PATH_TO_NEXT_WAVE_BUTTON_VISIBILITY_NEURON = "NextLevelButton";
	private const string PATH_TO_NEXT_WAVE_BUTTON_INPUT_BUTTON_ENABLED_NEURON = "NextLevelButton/button";
	private const string PATH_TO_NEXT_WAVE_BUTTON_TEXT_VISIBILITY_NEURON = "NextLevelButton/Label";
	private const string PATH_TO_SURVIVAL_RANK_TEXT_NEURON = "BackgroundHolder/Background/SurvivalRankValue";
	private const string PATH_TO_TIME_RANK_TEXT_NEURON = "BackgroundHolder/Background/TimeRankValue";
	private const string PATH_TO_SOMETHING_RANK_TEXT_NEURON = "BackgroundHolder/Background/SomethingRankValue";
	private const string PATH_TO_OVERALL_RANK_TEXT_NEURON = "BackgroundHolder/Background/OverallRankValue";
	private const string PATH_TO_LEVEL_NAME_TEXT_NEURON = "BackgroundHolder/Background/LevelName";
	private const string PATH_TO_PERCENT_TEXT_NEURON = "BackgroundHolder/Background/LevelPercent";
	
	private static string[] RANKS = {"-","D","C","B","A"};
	
	/// <summary>
	/// Each button is held as an enabled/disabled pair, and onShow makes exactly one of each pair
	/// visible.
	/// </summary>
	private ButtonManager replayWaveButtonDisabledManager;
	private ButtonManager replayWaveButtonManager;
	
	private ButtonManager nextWaveButtonDisabledManager;
	private ButtonManager nextWaveButtonManager;
	
	//All of the text that could be changed (that's visible)
	private GUIEd_Object levelNameObj;
	private GUIEd_Object percentObj;
	
	//Ranks - 4 Categories to Set - Overall, Pickup, Survival & Time
	private GUIEd_Object[] overallMedalsVisibilityObjs;
	private GUIEd_Object[] pickupMedalsVisibilityObjs;
	private GUIEd_Object[] survivalMedalsVisibilityObjs;
	private GUIEd_Object[] timeMedalsVisibilityObjs;

	/// <summary>
	/// Once consecutiveWaves reaches this count, Next or Replay sends the player to the bonus menu
	/// instead of starting another wave. Replay uses one less in low-memory mode.
	/// </summary>
	private const int NUM_CONSECUTIVE_WAVES_FOR_RETURN_TO_MENUS = 6;
	
	/// <summary>
	/// Menu name passed to ScreenManagerBuildingScreen.setForMenuLoad, so it must be set before
	/// startNavigation is called.
	/// </summary>
	private string nextFlowLocation = string.Empty;

	private ButtonManager menuButton;

	private AchievementBar[] achBars;
	private const int NUM_ACH_BARS = 3;

	private TopBarManager topBarManager;
	
	private GUIEd_Object levelImageObject;
	
	/// <summary>
	/// Seconds of unscaled time during which input is ignored after the screen shows. updateScreen
	/// also uses it as the unlock bar speed, in wave fractions per second.
	/// </summary>
	private const float CLICK_DELAY = 0.333f;
	private float clickDelay = 0;

	/// <summary>
	/// Fractional wave positions. After onShow they are relative to the wave being unlocked (0 to
	/// 1), and updateScreen moves lastWave up to currentWave.
	/// </summary>
	private float lastWave;
	private float currentWave;
	private int displayWave;
	/// <summary>
	/// True on the last wave of the list or when player data still locks the next wave, and
	/// onNextButtonPressed ignores presses while it is set.
	/// </summary>
	private bool isNextWaveLocked;
	/// <summary>
	/// Makes updateScreen skip one more frame after the click delay ends before it reads keys.
	/// </summary>
	private bool doOneFramePause;
	private bool hasLevelled;


	/// <summary>
	/// Looks up every GUI object once, so onShow and updateScreen use these references without
	/// fetching them again.
	/// </summary>
	protected override void initialise()
	{
		base.initialise();
		
		nextWaveButtonManager = new ButtonManager( _screen.GetGUIObject(PATH_TO_NEXT_WAVE_BUTTON_VISIBILITY_NEURON) );
		nextWaveButtonDisabledManager = new ButtonManager( _screen.GetGUIObject("NextLevelDisabledButton") );
		replayWaveButtonManager = new ButtonManager(_screen.GetGUIObject("PlayAgainButton"));
		replayWaveButtonDisabledManager = new ButtonManager(_screen.GetGUIObject("PlayAgainDisabledButton"));
		
		levelNameObj = _screen.GetGUIObject(PATH_TO_LEVEL_NAME_TEXT_NEURON);
		percentObj = _screen.GetGUIObject(PATH_TO_PERCENT_TEXT_NEURON);		
		
		topBarManager = new TopBarManager( _screen.GetGUIObject("titleBar") );
		
		menuButton = new ButtonManager( _screen.GetGUIObject("MainMenuButton") );
		
		achBars = new AchievementBar[NUM_ACH_BARS];
		
		// Bars are found as AchievementBar01 to AchievementBar03 under BackgroundHolder.
		for(int i = 0; i < NUM_ACH_BARS; i++)
		{
			achBars[i] = new AchievementBar( _screen.GetGUIObject("BackgroundHolder/AchievementBar" + (i+1).ToString("D2")) );			
		}
		
		levelImageObject = _screen.GetGUIObject("Background/statArea/levelStatsSectionTint/level_image");
		
		setMedalVisibiltyArray("Overall", out overallMedalsVisibilityObjs);
		setMedalVisibiltyArray("Pickup", out pickupMedalsVisibilityObjs);
		setMedalVisibiltyArray("Survival", out survivalMedalsVisibilityObjs);
		setMedalVisibiltyArray("Time", out timeMedalsVisibilityObjs);
	}
	
	/// <summary>
	/// Builds paths such as "BackgroundHolder/Background/OverallMedal_01" through "_03", with array
	/// index 0 holding medal 01.
	/// </summary>
	private void setMedalVisibiltyArray(string medalName, out GUIEd_Object[] medalArray)
	{
		medalArray = new GUIEd_Object[3];
		for(int i = 0; i < 3; i++)
		{
			medalArray[i] = _screen.GetGUIObject( string.Format("BackgroundHolder/Background/{0}Medal_{1:D2}", medalName, i+1) );
		}
	}
	
	public void onMainMenuButtonPressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(GUISounds.Instance != null)
		{
			GUISounds.Instance.PlaySound("gui_back");
		}
		
		nextFlowLocation = "Exit";
		startNavigation();
	}
	
	public void onShopButtonPressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(GUISounds.Instance != null)
		{
			GUISounds.Instance.PlaySound("gui_navigate");
		}
		
		nextFlowLocation = "Shop";
		startNavigation();
	}
	
	/// <summary>
	/// Fades the music over half a second, releases the navigation button and opens the building
	/// screen with hints on, loading the menu named in nextFlowLocation.
	/// </summary>
	private void startNavigation()
	{
		Facades<AudioFacade>.Instance.fadeOutMusic(0.5f);
		
		OnNavigateButtonRelease();
		
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		ScreenManagerBuildingScreen.setForMenuLoad(nextFlowLocation);
		
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
	
	/// <summary>
	/// In demo mode the achievement bars do nothing, and otherwise all three open the achievements
	/// menu.
	/// </summary>
	public void OnAchievementBarOnePressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(GameFacade.IS_DEMO_MODE)
		{
			return;
		}
		
		nextFlowLocation = "Achievements";
		startNavigation();
	}
	
	public void OnAchievementBarTwoPressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(GameFacade.IS_DEMO_MODE)
		{
			return;
		}
		nextFlowLocation = "Achievements";
		startNavigation();
	}
	
	public void OnAchievementBarThreePressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(GameFacade.IS_DEMO_MODE)
		{
			return;
		}
		
		nextFlowLocation = "Achievements";
		startNavigation();
	}
	
	/// <summary>
	/// The stored wave number is advanced first, so even when the player is sent to the bonus menu
	/// the next play starts from the new wave.
	/// </summary>
	public void onNextButtonPressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		if(isNextWaveLocked){
			return;
		}
		if(GUISounds.Instance != null)
		{
			GUISounds.Instance.PlaySound("gui_navigate");
		}
		
		// Set new progress percentage
		Facades<GameFacade>.Instance.setWaveNumber(Facades<GameFacade>.Instance.currentWaveNumber + 1);
		
		// In low-memory mode Next always returns to the menus. Otherwise it does so once
		// consecutiveWaves reaches 6.
		if((GameFacade.IS_LOW_MEMORY_MODE || Facades<GameFacade>.Instance.consecutiveWaves >= NUM_CONSECUTIVE_WAVES_FOR_RETURN_TO_MENUS))
		{
			bootPlayerBackToBonusScreen();
			return;
		}
		
		// Do next wave
		Facades<GameFacade>.Instance.isLevelPreview = false;
		// isLevelPreview is cleared just before, so the next results screen shows Replay enabled.
		Facades<GameFacade>.Instance.startLevel();
		Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
	}
	
	public void onReplayButtonPressed()
	{
		if(clickDelay > 0){
			return;
		}
		
		// Replay shows disabled after a level preview.
		if(Facades<GameFacade>.Instance.isLevelPreview){
			return;
		}
		if(GUISounds.Instance != null)
		{
			GUISounds.Instance.PlaySound("gui_navigate");
		}
		
		// The threshold is 5 in low-memory mode and 6 otherwise. Unlike Next, the wave number is
		// left unchanged.
		if(Facades<GameFacade>.Instance.consecutiveWaves >= (GameFacade.IS_LOW_MEMORY_MODE? NUM_CONSECUTIVE_WAVES_FOR_RETURN_TO_MENUS-1 : NUM_CONSECUTIVE_WAVES_FOR_RETURN_TO_MENUS)){
			bootPlayerBackToBonusScreen();
			return;
		}

		// Do same wave
		Facades<GameFacade>.Instance.isLevelPreview = false;
		Facades<GameFacade>.Instance.startLevel();
		Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
	}
	
	/// <summary>
	/// Unlike startNavigation, this does not fade the music or release the navigation button.
	/// </summary>
	private void bootPlayerBackToBonusScreen()
	{
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		ScreenManagerBuildingScreen.setForMenuLoad("Bonus");
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}
	
	protected override void onShow()
	{
		// Freezes gameplay while the results are up, which is why the timers here run on
		// AudioFacade.REAL_DELTA_TIME.
		Time.timeScale = 0;
		
		int waveNumber = Facades<GameFacade>.Instance.getCurrentWaveNumber();
		string levelName = Facades<GameFacade>.Instance.getCurrentLevelName();
		
		ScreenManagerBase.changeGUIObjectTexture(levelImageObject, string.Format(LEVEL_IMAGE_RESOURCE_LOCATION, levelName.ToLower()));
		
		
		// On the last wave in the wave list, Next is locked whatever the player data says.
		if(EnemyWaveManager.Instance.currentWaveIdx >= EnemyWaveManager.Instance.waves.Length - 1) 
		{
			isNextWaveLocked = true;
		}
		else 
		{
			isNextWaveLocked = Facades<PlayerDataFacade>.Instance.getIsWaveLocked(waveNumber + 1, levelName);
		}
		
		nextWaveButtonManager.isVisible = !isNextWaveLocked;
		nextWaveButtonDisabledManager.isVisible = isNextWaveLocked;
		
		replayWaveButtonManager.isVisible = !Facades<GameFacade>.Instance.isLevelPreview;
		replayWaveButtonDisabledManager.isVisible = Facades<GameFacade>.Instance.isLevelPreview;
		
		topBarManager.updateCurrency();
		
		levelNameObj.textid = Facades<LocalisationFacade>.Instance.GetString( string.Format("Level/{0}", levelName) );
		levelNameObj.PollTextProperties();

		// Use to get a truth of state.
		float currentProgress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(levelName, "progress").StatValue;
		// Both the progress before this wave and the stored statistic are turned into fractional
		// wave positions. hasLevelled is true when the whole-wave part grew, meaning a wave
		// boundary was crossed.
		lastWave = Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, Facades<GameFacade>.Instance.lastProgress);
		currentWave = Facades<LevelSettingsFacade>.Instance.getWaveByProgress(levelName, currentProgress);
		hasLevelled = Mathf.FloorToInt(lastWave) < Mathf.FloorToInt(currentWave);
		
		
		if(UnityEngine.Debug.isDebugBuild)
			Debug.Log("Last Progress [" + Facades<GameFacade>.Instance.lastProgress + "], current progress [" + currentProgress + "]. Last wave [" + lastWave + "], current wave [" + currentWave + "], has levelled? [" + hasLevelled + "]");
		
		// Wave unlocked.
		if(hasLevelled)
			currentWave = Mathf.Floor(currentWave);
		
		// Example: lastWave 2.4 and currentWave 3.7 give hasLevelled true and currentWave floored
		// to 3. That makes displayWave 4, currentWave 1 and lastWave 0.4, so the text starts at
		// wave 04, 40% and animates to the unlock. Without a crossing, 2.4 and 2.7 become 0.4
		// rising to 0.7.
		displayWave = Mathf.FloorToInt(lastWave) + 2;
		currentWave = currentWave - Mathf.Floor(lastWave);
		lastWave = lastWave - Mathf.Floor(lastWave);
		
		// Past the number of waves, a fixed all-unlocked text replaces the percentage.
		if(displayWave > EnemyWaveManager.Instance.waves.Length)
		{
			percentObj.textid = Facades<LocalisationFacade>.Instance.GetString("Results/AllWavesUnlocked");
			percentObj.PollTextProperties();
		}
		else
		{
			// Set manually here. Can't do static reference for preview percentages in gui editor.
			string str = Facades<LocalisationFacade>.Instance.GetString("Results/WaveUnlockedPercent");
			// The wave is zero-padded to two digits and the percent is floored, so a fraction of
			// 0.456 shows 45.
			str = str.Replace("[waveNumber]", displayWave.ToString("D2"));
			str = str.Replace("[percent]",Mathf.FloorToInt((lastWave % 1)*100f).ToString());
			percentObj.textid = str;
			percentObj.PollTextProperties();
		}
		
		doOneFramePause = true;
		
		// Achievements:
		List<Achievement> ach = Facades<GameFacade>.Instance.getAchievementsCompletedThisWave();
		List<Achievement> otherAch = new List<Achievement>();
		
		// Spare bars are filled from Global and current-level achievements only when fewer than
		// three were completed this wave.
		if(ach.Count < NUM_ACH_BARS)
		{
			// Fill remaining spots with closest to being completed.
			otherAch.AddRange(Facades<AchievementsFacade>.Instance.GetAchievementsByCategory("Global"));
			otherAch.AddRange(Facades<AchievementsFacade>.Instance.GetAchievementsByCategory(Facades<GameFacade>.Instance.getCurrentLevelName()));
			
			// Remove completed.
			for(int i = 0; i < otherAch.Count; i++)
			{
				// i is stepped back after RemoveAt so that the element shifted into slot i is also
				// checked.
				if(otherAch[i].HasCompleted) {
					otherAch.RemoveAt(i);
					i--;
				}
			}
			
			// Sort by closest to being completed.
			bool hasCompletedPass = true;
			
			// Bubble sort by Progress, highest first, repeating passes until one makes no swap. An
			// empty or one-item list ends after a single pass.
			do
			{
				hasCompletedPass = true;
				
				for(int i = 0; i < otherAch.Count - 1; i++)
				{
					if(otherAch[i].Progress < otherAch[i+1].Progress)
					{
						Achievement temp = otherAch[i];
						otherAch[i] = otherAch[i+1];
						otherAch[i+1] = temp;
						hasCompletedPass = false;
					}
				}
				
			}while(hasCompletedPass == false);
			
		}
		
		// Display:
		for(int i = 0; i < NUM_ACH_BARS; i++)
		{
			// Each bar takes the next achievement completed this wave, then the next nearest to
			// completion, and is disabled when both lists are empty. Both lists are consumed from
			// the front.
			if(ach.Count > 0)
			{
				achBars[i].enableDisable(true);
				achBars[i].displayAchievement(ach[0]);
				ach.RemoveAt(0);
			}else if(otherAch.Count > 0)
			{
				achBars[i].enableDisable(true);
				achBars[i].displayAchievement(otherAch[0]);
				otherAch.RemoveAt(0);
			}else{
				achBars[i].enableDisable(false);
			}
		 }
		
		//Set medal images:
		setMedalsVisibility(Facades<GameFacade>.Instance.lastSurvivalRank - 1, ref survivalMedalsVisibilityObjs);
		// Ranks are 1-based, so rank 1 shows medal index 0. A rank of 0 gives -1 and hides every
		// medal in that category.
		setMedalsVisibility(Facades<GameFacade>.Instance.lastTimeRank - 1, ref timeMedalsVisibilityObjs);
		setMedalsVisibility(Facades<GameFacade>.Instance.lastPickupRank - 1, ref pickupMedalsVisibilityObjs);
		
		setMedalsVisibility(Facades<GameFacade>.Instance.lastOverallRank - 1, ref overallMedalsVisibilityObjs);
		
		// Set last, so input stays blocked for a third of a second of real time after the screen
		// is laid out.
		clickDelay = CLICK_DELAY;
	}
	
	/// <summary>
	/// Shows only the element at medalIndexToShow. Any index outside the array, such as -1 or 3,
	/// leaves all of them hidden.
	/// </summary>
	private void setMedalsVisibility(int medalIndexToShow, ref GUIEd_Object[] medalVisibilityObjArray)
	{
		for(int i = 0; i < medalVisibilityObjArray.Length; i++)
			medalVisibilityObjArray[i].isVisible = (i == medalIndexToShow);
	}
	
	protected override void onHide()
	{
		// Restores normal game speed, undoing the freeze set in onShow.
		Time.timeScale = 1;
		
		//	Return to normal (otherwise it flashes next time:
		ScreenManagerBase.changeGUIObjectTexture(levelImageObject, ScreenManagerBase.BLACK_TEXTURE_RESOURCES_LOCATION);
	}
	
	/// <summary>
	/// The click-delay countdown runs first, then one frame is skipped, and only then are keys and
	/// the animation handled. During the delay even the percentage stays still.
	/// </summary>
	protected override void updateScreen()
	{
		if(clickDelay > 0){
			clickDelay -= AudioFacade.REAL_DELTA_TIME;
			return;
		}
		
		if(doOneFramePause)
		{
			doOneFramePause = false;
			return;
		}
		
		// Check buttons 'alt' input.
		if(Input.GetKeyUp(KeyCode.LeftArrow))
		{
			onMainMenuButtonPressed();
		}
		// Right arrow picks Next when it is visible and Replay otherwise, and each handler still
		// applies its own checks.
		if(Input.GetKeyUp(KeyCode.RightArrow))
		{
			if(nextWaveButtonManager.isVisible)
			{
				onNextButtonPressed();
			}
			else
			{
				onReplayButtonPressed();		
			}
		}
		
		// Update the display of % through a wave if it has advanced.
		if(lastWave < currentWave && displayWave <= EnemyWaveManager.Instance.waves.Length)
		{
			// lastWave grows by 0.333 per real second, capped at currentWave, so a full 0-to-1
			// unlock takes about three seconds.
			lastWave = Mathf.Clamp(lastWave + AudioFacade.REAL_DELTA_TIME * CLICK_DELAY, 0, currentWave);
			// Reaching 1 means the wave boundary was crossed, so the text switches to the unlocked
			// message and the unlock flash plays.
			if(lastWave >= 1)
			{
				if(displayWave > EnemyWaveManager.Instance.waves.Length)
				{
					percentObj.textid = Facades<LocalisationFacade>.Instance.GetString("Results/AllWavesUnlocked");
					percentObj.PollTextProperties();
					
				}
				else
				{
					string str = Facades<LocalisationFacade>.Instance.GetString("Results/WaveUnlocked");
					percentObj.textid = str.Replace("[waveNumber]", displayWave.ToString("D2"));
					percentObj.PollTextProperties();
					
					// Unlocked.
					_screen.GetGUIObject("Background/statArea/levelStatsSectionTint/unlockFlash").OnPlayAnimation(1f);
				}
			}
			else
			{
				// Set manually here. Can't do static reference for preview percentages in gui editor.
				string str = Facades<LocalisationFacade>.Instance.GetString("Results/WaveUnlockedPercent");
				str = str.Replace("[waveNumber]", displayWave.ToString("D2"));
				str = str.Replace("[percent]",Mathf.FloorToInt((lastWave % 1)*100f).ToString());
				percentObj.textid = str;
				percentObj.PollTextProperties();
			}
		}

	}
}
