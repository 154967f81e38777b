/*
 * Runs the options screen. initialise looks up the high-score buttons, the music and sound-effect
 * volume bars, the two mute buttons and the top bar. onShow fills their texts and states from the
 * feature switches and AudioFacade. Each volume or mute button writes a setting to AudioFacade and
 * then redraws the bars or buttons from the stored values.
 */
using UnityEngine;

public class ScreenManagerOptionsMenu : ScreenManagerBase 
{
	/// <summary>
	/// Full bar length on a 640-pixel-wide reference screen; setBarSizes scales it by the actual
	/// screen width.
	/// </summary>
	private const float BAR_WIDTH = 336f;

	private GUIObjectMover musicBarMover;
	private GUIObjectMover sfxBarMover;
    private MuteButton muteOnButton;
    private MuteButton muteOffButton;
    private TopBarManager topBarManager;
    private GUIEd_Object highScoresButton;
    private GUIEd_Object highScoresButtonLabel;
    private GUIEd_Object highScoresButtonDisabled;
    private GUIEd_Object highScoresButtonDisabledLabel;
    
    protected override void initialise()
    {
        base.initialise();

        this.highScoresButton = _screen.GetGUIObject("HiScoresButton");
        this.highScoresButtonDisabled = _screen.GetGUIObject("HiScoresButtonDisabled");
        this.highScoresButtonLabel = _screen.GetGUIObject("HiScoresButton/Label");
        this.highScoresButtonDisabledLabel = _screen.GetGUIObject("HiScoresButtonDisabled/Label");
        this.musicBarMover = new GUIObjectMover(_screen.GetGUIObject("mainPanel/MusicBar"));
        this.sfxBarMover = new GUIObjectMover(_screen.GetGUIObject("mainPanel/SFXBar"));
        this.muteOnButton = new MuteButton(_screen.GetGUIObject("mainPanel/SoundOnButton"));
        this.muteOffButton = new MuteButton(_screen.GetGUIObject("mainPanel/SoundOffButton"));
        this.topBarManager = new TopBarManager(_screen.GetGUIObject("titleBar"));
    }

    protected override void onShow()
    {
        // Exactly one of the two high-score buttons is active, chosen by the feature switch.
        this.highScoresButton.isActive = GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN;
        this.highScoresButtonDisabled.isActive = !GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN;

        this.topBarManager.titleText = Facades<LocalisationFacade>.Instance.GetString("MyAccount/MyAccount");
        this.highScoresButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("MyAccount/HighScore");
        this.highScoresButtonDisabledLabel.textid = Facades<LocalisationFacade>.Instance.GetString("MyAccount/HighScore");
        this.highScoresButtonLabel.PollTextProperties();
        this.highScoresButtonDisabledLabel.PollTextProperties();

        // Bars and mute buttons are drawn from the values AudioFacade holds when the screen shows.
        this.setBarSizes();
        this.setMuteButtonStates();

        this.topBarManager.updateCurrency();
    }

    private void OnRefresh()
    {
        onShow();
    }

    private void setBarSizes()
    {
        // Music volume 0.4 or sound-effect volume 1 fills the bar. Example: on a 1280-wide screen
        // the full length is 336 × 2 = 672, so music volume 0.2 gives 672 × 0.5 = 336; the height
        // is kept.
        float maximumLength = ScreenManagerOptionsMenu.BAR_WIDTH * (Screen.width / 640f);
        float barHeight = this.musicBarMover.getRect().height;

        this.musicBarMover.setSize(new Vector2(maximumLength * (Facades<AudioFacade>.Instance.musicVolume / 0.4f), barHeight));
        this.sfxBarMover.setSize(new Vector2(maximumLength * (Facades<AudioFacade>.Instance.sfxVolume / 1f), barHeight));
    }

    protected override void onHide()
    {
    }

    private void setMuteButtonStates()
    {
        // When muted, the sound-off button is turned on and the sound-on button off; otherwise it
        // is the reverse.
        if (Facades<AudioFacade>.Instance.isMute == true)
        {
            this.muteOffButton.turnOn();
            this.muteOnButton.turnOff();
            
        }
        else
        {
            this.muteOffButton.turnOff();
            this.muteOnButton.turnOn();
        }
    }

    public void onMusicUpButtonPressed()
    {
		if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_select");
        // Assigns the current volume as a fraction of 0.4 plus 0.05; a stored 0.2 is assigned as
        // 0.55.
        Facades<AudioFacade>.Instance.musicVolume = (Facades<AudioFacade>.Instance.musicVolume / 0.4f) + 0.05f;
        this.setBarSizes();
    }

    public void onMusicDownButtonPressed()
    {
		if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_select");
        // Same scaling as the up button: a stored 0.2 is assigned as 0.5 − 0.05 = 0.45.
        Facades<AudioFacade>.Instance.musicVolume = (Facades<AudioFacade>.Instance.musicVolume / 0.4f) - 0.05f;
        this.setBarSizes();
    }

    public void onSFXUpButtonPressed()
    {

		if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_select");
        // Sound-effect volume steps by 0.05 on its own scale; for example, 0.5 becomes 0.55.
        Facades<AudioFacade>.Instance.sfxVolume = (Facades<AudioFacade>.Instance.sfxVolume / 1.0f) + 0.05f;
        this.setBarSizes();
    }

    public void onSFXDownButtonPressed()
    {
		if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_select");

        Facades<AudioFacade>.Instance.sfxVolume = (Facades<AudioFacade>.Instance.sfxVolume / 1.0f) - 0.05f;
        this.setBarSizes();
    }

    /// <summary>
    /// Each mute handler plays its sound, sets the mute flag, then redraws both buttons.
    /// </summary>
    public void onSoundOnButtonPressed()
    {
		if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_sound_on");
        Facades<AudioFacade>.Instance.isMute = false;
        this.setMuteButtonStates();
    }

    public void onSoundOffButtonPressed()
    {
        if (GUISounds.Instance != null)
            GUISounds.Instance.PlaySound("gui_sound_off");
        Facades<AudioFacade>.Instance.isMute = true;
        this.setMuteButtonStates();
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

    /// <summary>
    /// Releases navigation first; with the high-score screen disabled, the coming-soon popup
    /// appears instead.
    /// </summary>
    public void OnHighScoresPressed()
    {
        OnNavigateButtonRelease();
        if (GameFacade.DO_ENABLE_HIGH_SCORES_SCREEN == true)
        {
            Facades<FlowFacade>.Instance.FollowLink("HighScoresScreen");
        }
        else
        {
            ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.COMING_SOON);
            Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
        }
    }
}
