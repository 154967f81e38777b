/*
 * Runs the wave-select screen for the current level: it wraps the buttons Button01 to Button20,
 * enables those the player's progress has reached, flashes the furthest reachable one after a
 * short delay, and starts gameplay at the chosen wave. onShow reads the progress and per-wave
 * statistics, updateScreen runs the flash timer and keyboard shortcuts, and OnButtonPress takes
 * the wave number from the pressed object's name.
 */
using System;
using UnityEngine;

public class ScreenManagerWaveSelect : ScreenManagerBase
{	
	private const int NUM_BUTTONS = 20;
	
	private WaveButtonManager[] waveButtons;
	private TopBarManager topBarManager;
	private GUIEd_Object buttonProgress;
	private GUIEd_Object buttonProgressLabel;
	private GUIObject buttonProgressFade;
	private float leveProgress;
	
	private const float FLASH_DELAY = 0.3f;
	private float flashDelay = FLASH_DELAY;
	
	protected override void initialise() {
		waveButtons = new WaveButtonManager[NUM_BUTTONS];
		for(int i = 0; i < NUM_BUTTONS; i++) {
			// Button i wraps the object "Background/Button" plus i + 1 in two digits, so index 0
			// is Button01 and index 19 is Button20.
			waveButtons[i] = new WaveButtonManager(_screen.GetGUIObject("Background/Button" + (i + 1).ToString("D2")));
		}
		
		topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
		buttonProgress = _screen.GetGUIObject("Background/ButtonProgress");
		buttonProgressFade = _screen.GetGUIObject("Background/ButtonProgress/Fade")._object;
		buttonProgressLabel = _screen.GetGUIObject("Background/ButtonProgress/Label");
		
		base.initialise();
	}
	
	protected override void updateScreen() {
		
		// In the editor only, releasing 4 and 2 in the same frame enables every button regardless
		// of progress.
		if (Application.isEditor) {
            if (Input.GetKeyUp(KeyCode.Alpha4) && Input.GetKeyUp(KeyCode.Alpha2)) {
                for (int i = 0; i < NUM_BUTTONS; i++) {
                    waveButtons[i].enableDisable(true);
                }
            }
        }
 
        // The timer runs once per show; when it crosses zero the button at floor(progress), capped
        // at the last index, flashes: progress 3.6 flashes index 3 (Button04), and progress 25
        // flashes index 19.
        if (flashDelay > 0)
        {
            flashDelay -= Time.deltaTime;
            if (flashDelay <= 0)
            {
                waveButtons[Mathf.Min(Mathf.FloorToInt(leveProgress), waveButtons.Length - 1)].flash();
            }
        }
 
        if (Input.GetKeyUp(KeyCode.Alpha1) && waveButtons[0].buttonObject.isActive)
        {
            OnButtonPress(waveButtons[0].buttonObject.gameObject);
        }
 
        if (Input.GetKeyUp(KeyCode.Alpha2) && waveButtons[1].buttonObject.isActive)
        {
            OnButtonPress(waveButtons[1].buttonObject.gameObject);
        }
 
        if (Input.GetKeyUp(KeyCode.Alpha3) && waveButtons[2].buttonObject.isActive)
        {
            OnButtonPress(waveButtons[2].buttonObject.gameObject);
        }
 
        if (Input.GetKeyUp(KeyCode.Alpha4) && waveButtons[3].buttonObject.isActive)
        {
            OnButtonPress(waveButtons[3].buttonObject.gameObject);
        }
 
        if (Input.GetKeyUp(KeyCode.Alpha5) && waveButtons[4].buttonObject.isActive)
        {
            OnButtonPress(waveButtons[4].buttonObject.gameObject);
        }
 
        // Return presses the highest-numbered active button, that is the furthest wave reached.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            for (int i = waveButtons.Length - 1; i >= 0; --i)
            {
                if (waveButtons[i].buttonObject.isActive)
                {
                    OnButtonPress(waveButtons[i].buttonObject.gameObject);
                    break;
                }
            }
        }
	}
	
	protected override void onHide() {
		// Stops the same button index that the flash timer animates.
		waveButtons[Mathf.Min(Mathf.FloorToInt(leveProgress), waveButtons.Length - 1)].stopAnimating();
	}

 	private void OnRefresh()
    {
        onShow();
    }
	
	protected override void onShow() {
        topBarManager.updateCurrency();
        string currentLevel = Facades<GameFacade>.Instance.getCurrentLevelName();
        int currentLevelNumber = Facades<GameFacade>.Instance.getCurrentLevelNumber();
        LevelSetting lvlSettings = Facades<LevelSettingsFacade>.Instance.getLevelSettings(currentLevel);
        float currentProgress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(currentLevel, "progress").StatValue;
        leveProgress = Facades<LevelSettingsFacade>.Instance.getWaveByProgress(currentLevel, currentProgress);
        flashDelay = FLASH_DELAY;

        buttonProgress.isActive = false;
        buttonProgress.isVisible = false;
 
        for (int i = 0; i < NUM_BUTTONS; ++i)
        {
            Statistic data = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(currentLevel, "wave" + (i + 1).ToString("D2"));
            WaveSettings waveSettings = lvlSettings.getWaveSettings(i);
 
            // Button i is enabled when progress is at least i: progress 3.6 enables indices 0 to
            // 3, and any progress of 0 or more enables the first button.
            waveButtons[i].enableDisable(leveProgress >= i);
            if (waveButtons[i].isEnabled)
            {
                waveButtons[i].setIcons(data, waveSettings, currentLevelNumber);
            }
		}
	}
	
	public void OnButtonPress(UnityEngine.Object sender) {
		int waveNumber = 1;
    	// The wave number is the last two characters of the object name: "Button07" gives 7.
    	int.TryParse(sender.name.Substring(sender.name.Length - 2), out waveNumber);
		
		Facades<GameFacade>.Instance.setWaveNumber(waveNumber);
		Facades<GameFacade>.Instance.isLevelPreview= false;
		Facades<FlowFacade>.Instance.FollowLink("GamePlayBonus");
		
		if(GUISounds.Instance != null) {
			GUISounds.Instance.PlaySound("gui_start_game");
		}
	}
	
	public void OnBackPressed() {
		// Releases the navigation button state before leaving by the "Back" link.
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Back");
	}
}
