/*
 * Runs the pause menu: showing it freezes game time, sizes the music and effects bars from the
 * audio volumes and sets the mute buttons, and hiding it restores time. Each volume or mute button
 * writes to the audio facade and then redraws the bars or mute buttons from it, so the display
 * follows the facade's stored values. Back input goes through updateScreen, which ignores it until
 * a short real-time delay after each show has run out.
 */
using UnityEngine;

public class ScreenManagerPauseMenu : ScreenManagerBase
{
	private MuteButton muteOnButton;        
    private MuteButton muteOffButton;
    private GUIObjectMover musicBarMover;
    private GUIObjectMover sfxBarMover;
    private GUIEd_Object   versionTextField;
    
    /// <summary>
    /// Seconds of real time after each show during which back input is ignored; also the music fade
    /// time when leaving for the menu.
    /// </summary>
    private const float BUTTON_DELAY = 0.5f;
    /// <summary>
    /// Full bar width for a 640-pixel-wide screen; setBarSizes scales it to the current screen
    /// width.
    /// </summary>
    private const float BAR_WIDTH = 307.8125f;

    private float buttonDelay = BUTTON_DELAY;

	protected override void initialise()
	{
		base.initialise();
	
        muteOnButton    = new MuteButton( _screen.GetGUIObject("Background/SoundOnButton") );
        muteOffButton   = new MuteButton( _screen.GetGUIObject("Background/SoundOffButton") );
        musicBarMover   = new GUIObjectMover( _screen.GetGUIObject("Background/MusicBar") );
        sfxBarMover     = new GUIObjectMover( _screen.GetGUIObject("Background/SFXBar") );
        versionTextField= _screen.GetGUIObject("Background/contentPanel/Version");
        
	}
	
	private void setBarSizes()
	{
		// Example: on a 1280-wide screen barWidth is 307.8125 * 2 = 615.625. A musicVolume of 0.2
		// gives 0.2 / 0.4 = half of that width, while the effects bar reaches full width at an
		// sfxVolume of 1.
		float barWidth = BAR_WIDTH * (Screen.width / 640f);
		float barHeight = musicBarMover.getRect().height;
		musicBarMover.setSize( new Vector2 ( barWidth * (Facades<AudioFacade>.Instance.musicVolume / 0.4f), barHeight ) );
		sfxBarMover.setSize(   new Vector2 ( barWidth * (Facades<AudioFacade>.Instance.sfxVolume   / 1f), barHeight ) );
	}

	private void setMuteButtonStates()
	{
		// Only one button of the pair is on at a time: muted lights the sound-off button, unmuted
		// lights the sound-on button.
		if ( Facades<AudioFacade>.Instance.isMute )
		{
			muteOffButton.turnOn();
			muteOnButton.turnOff();
		}
		else
		{
			muteOffButton.turnOff();
			muteOnButton.turnOn();
		}
	}

	protected override void onShow()
	{
	    // Freezes scaled game time while the menu is open; onHide sets it back to 1.
	    Time.timeScale = 0f;
        setBarSizes();
		setMuteButtonStates();
		// Restarts the input delay on every show, refreshes included.
		buttonDelay = BUTTON_DELAY;
		versionTextField.textid = "BRASAVEX Solronia - v133";
		versionTextField.PollTextProperties();
	}

    protected override void updateScreen()
    {
        if (buttonDelay > 0)
        {
            // Real delta time is used because with timeScale at 0 the scaled frame time is 0, and
            // the delay would never run out.
            buttonDelay -= AudioFacade.REAL_DELTA_TIME;
            return;
        }
        // The back input does the same as the continue button.
        if (Facades<UserInputFacade>.Instance.back)
        {
            onContinueButtonPressed();
        }
    }

    private void OnRefresh ()
    {
        // A refresh re-runs the whole show setup, which also freezes time again and restarts the
        // input delay.
        onShow();
    }
    
    protected override void onHide()
    {
        Time.timeScale = 1f;
    }

    public void onContinueButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_navigate");
        }
		Facades<FlowFacade>.Instance.FollowLink("ResumeGame");
	}

	public void onMenuButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_navigate");
        }
		Facades<AudioFacade>.Instance.fadeOutMusic(BUTTON_DELAY,null);
        ScreenManagerBuildingScreen.setForMenuLoad("Quit");
        ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
	}

	public void onMusicUpButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_select");
        }
		// Reads the volume on the bar's scale (divided by 0.4, as setBarSizes does), adds a 0.05
		// step, writes it back and redraws both bars.
		Facades<AudioFacade>.Instance.musicVolume = Facades<AudioFacade>.Instance.musicVolume / 0.4f + 0.05f;
		setBarSizes();
	}

    public void onMusicDownButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_select");
        }
		Facades<AudioFacade>.Instance.musicVolume = Facades<AudioFacade>.Instance.musicVolume / 0.4f - 0.05f;
		setBarSizes();
	}
	
	public void onSFXUpButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_select");
        }
		// The effects volume uses a scale of 1, matching its bar, with the same 0.05 step.
		Facades<AudioFacade>.Instance.sfxVolume = Facades<AudioFacade>.Instance.sfxVolume / 1f + 0.05f;
		setBarSizes();
	}

    public void onSFXDownButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_select");
        }
		Facades<AudioFacade>.Instance.sfxVolume = Facades<AudioFacade>.Instance.sfxVolume / 1f - 0.05f;
		setBarSizes();
	}

	public void onSoundOnButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_sound_on");
        }
		Facades<AudioFacade>.Instance.isMute = false;
		setMuteButtonStates();
	}
	
	public void onSoundOffButtonPressed()
	{
        if (GUISounds.Instance != null)
        {
            GUISounds.Instance.PlaySound("gui_sound_off");
        }
		Facades<AudioFacade>.Instance.isMute = true;
		setMuteButtonStates();
	}	

	public void onCookieButtonPressed()
	{
		Application.OpenURL(Facades<LocalisationFacade>.Instance.GetString("Url.CookiePolicyURL"));
	}

	public void onTermsButtonPressed()
	{
		Facades<TermsAndConditionsFacade>.Instance.showPage("termsAndConditions");
    }

	public void onPrivacyButtonPressed()
	{
		Application.OpenURL(Facades<LocalisationFacade>.Instance.GetString("Url.PrivacyPolicyURL"));
    }
}
