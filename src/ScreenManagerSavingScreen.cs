/*
 * Saves the game behind a wait screen: showing it fades the music out, then pauses audio, shows
 * the external spinner and starts the save. When the save returns, the flow follows PostSaveLink
 * if it is set and goes back otherwise. Hiding the screen resumes audio with music chosen by
 * whether the save was entered from the HUD.
 */
using UnityEngine;

public class ScreenManagerSavingScreen : ScreenManagerBase
{
	private GUIEd_Object loadingSpinner;
	private GUIEd_Object pleaseWaitLabel;
	/// <summary>
	/// One-shot target for after the save; OnSaveGameComplete clears it, so each caller has to set
	/// it again.
	/// </summary>
	public static string PostSaveLink = null;
	private bool doPlayInGameMusic;

	protected override void initialise()
	{
		pleaseWaitLabel = _screen.GetGUIObject("Label");
		loadingSpinner = _screen.GetGUIObject("LoadingSpinner");
		base.initialise();
	}

	protected override void onShow()
	{
		pleaseWaitLabel.textid = Facades<LocalisationFacade>.Instance.GetString("SaveFlow/SavingPrompt");
	
		pleaseWaitLabel.PollTextProperties();
		
		// Captured at show so onHide can pick in-game music after a save entered from the HUD, and
		// intro music otherwise.
		doPlayInGameMusic = (Facades<FlowFacade>.Instance.PreviousLocation == "HUD");
		if (loadingSpinner != null)
			loadingSpinner.isActive = false;
		
		// With no audio facade there is nothing to fade, so the save starts at once, inside
		// onShow.
		if (Facades<AudioFacade>.Instance == null)
			OnFadeOutMusicComplete();
		else
			Facades<AudioFacade>.Instance.fadeOutMusic(0.5f, OnFadeOutMusicComplete);
	}
	
	private void OnFadeOutMusicComplete()
	{
		ExternalMessageHandler.ShowSpinner();
		setAudioListenerEnabled(false);
		Facades<BrainUserAccountFacade>.Instance.SaveGame(OnSaveGameComplete);
	}

	private void OnSaveGameComplete(bool success)
	{		
		// The success flag is not checked: success and failure take the same route.
		if (PostSaveLink == null || PostSaveLink == string.Empty)
			Facades<FlowFacade>.Instance.GoBack(string.Empty);
		else
			Facades<FlowFacade>.Instance.FollowLink( PostSaveLink );
		
		PostSaveLink = null;
	}
	
	private void setAudioListenerEnabled(bool isEnabled)
	{
		AudioListener.pause = !isEnabled;
	}
	
	protected override void onHide()
	{
		// Skips the resume when the screen was not showing, so music is not restarted twice; a save
		// that ends within onShow (no audio facade) hides before the screen counts as showing, with
		// the audio still paused.
		if (!isVisible && !AudioListener.pause) return;
		
		setAudioListenerEnabled(true);
		
		if (Facades<AudioFacade>.Instance != null)
			Facades<AudioFacade>.Instance.playNewMusicClip(doPlayInGameMusic ? "mu_ingame" : "mu_intro", true, 0.5f, 0f, false);
		ExternalMessageHandler.HideSpinner();
	}
	
	protected override void updateScreen()
	{
	}
}
