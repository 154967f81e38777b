using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stages run in the order the update switch drives them, not declaration order;
/// PRE_MIREVEX_DELAY, PRE_LEGOID_DELAY and INTRO_MOVIE are never entered by the shown transitions.
/// </summary>
public enum CopyrightDisplayStage {
	LEGO_FADE_IN,
	LEGO_SHOWING,
	LEGO_FADE_OUT,
	PRE_MIREVEX_DELAY,
	MIREVEX_FADE_IN,
	MIREVEX_SHOWING,
	MIREVEX_FADE_OUT,
	WAITING_FOR_LOAD,
	INTRO_MOVIE,
	FINISHED,
	PRE_LEGOID_DELAY,
    LEGOID_FADE_IN,
    LEGOID_SHOWING,
    LEGOID_FADE_OUT
}

/// <summary>
/// Overrides initialise, showFadeIn, onShow, onHide and updateScreen from ScreenManagerBase.
/// </summary>
public class ScreenManagerCopyrightScreen : ScreenManagerBase
{
	/// <summary>
	/// All durations are in seconds and are counted down by Time.deltaTime.
	/// </summary>
	private const float FADE_TIME = 0.75f;
    private const float LEGO_SHOW_TIME = 3.5f;
    private const float LEGOID_SHOW_TIME = 3.5f;
	private const float PRE_MIREVEX_DELAY = 0.0f;
    private const float PRE_LEGOID_DELAY = 0.0f;
	private const float MIREVEX_SHOW_TIME = 3.0f;
	// Enums
	public CopyrightDisplayStage currentStage = CopyrightDisplayStage.LEGO_FADE_IN;
	/// <summary>
	/// Time left in the current stage; every transition resets it to the next stage's duration.
	/// </summary>
	private float currentStageTime = FADE_TIME;
	/// <summary>
	/// Fraction of a showing stage that has elapsed, from 0 to 1; the stage ends when it reaches 1.
	/// </summary>
	private float ratio;


	// GUI Objects
	private GUIEd_Object loadingAnim;
	private GUIEd_Object mirevexLogo;
    private GUIEd_Object legoLogo;
    private GUIEd_Object legoIdLogo;
    private GUIEd_Object copyrightText;
    private GUIEd_Object copyrightText2;
    private GUIEd_Object foreground;

	// Intro Movie
	private bool hasLoadedWebResourceGroup = false;
    private bool hasLoadedMenuResourceGroup = false;
	private bool isPlayingIntroMovie = false;
	private bool hasStarted = false;
	private MovieTextureInfo introMovie;
	
	/// <summary>
	/// Overlay alpha: 1 hides the logos and 0 reveals them.
	/// </summary>
	private float currentAlpha = 1.0f;

	/// <summary>
	/// Number of updateScreen calls to skip after onShow.
	/// </summary>
	private int skipFrames = 2;

	//progress
	private float progress = 0.0f;
	private float delta = 0.04f;
	/// <summary>
	/// Looked up in onShow and may be null, so each use here checks it first.
	/// </summary>
	private LoadingBarGUITexture loadingBar;

	public ScreenManagerCopyrightScreen ()
	{
	}

	/// <summary>
	/// Initialises only once, then activates the dock at once or polls for it until it exists.
	/// </summary>
	private void Start()
	{
		if (isInitialised)
		{
			return;
		}

		initialise();			
		_screen = this.gameObject.GetComponent<GUIEd_Screen>();
		
		if (screenDock != null){
			screenDock.active = true;
		} else {
			StartCoroutine (ActivateScreen ());
		}
	}

	/// <summary>
	/// Checks every 0.2 s, with no time limit, until screenDock has been assigned.
	/// </summary>
	IEnumerator ActivateScreen(){
		do{
			yield return new WaitForSeconds(.2f);
		} while (screenDock == null);

		screenDock.active = true;
		yield return null;
	}
	
	/// <summary>
	/// Looks up the GUI objects by name; onShow and the stages dereference them without null
	/// checks, so each name must exist on the screen.
	/// </summary>
	protected override void initialise()
	{
		_screen = this.gameObject.GetComponent<GUIEd_Screen>();
		
		mirevexLogo = _screen.GetGUIObject("norvevanLogo");
        legoLogo = _screen.GetGUIObject("legoLogo");
        copyrightText = _screen.GetGUIObject("copyLabel");
        copyrightText2 = _screen.GetGUIObject("copyLabel2");
		foreground = _screen.GetGUIObject("Foreground");
        legoIdLogo = _screen.GetGUIObject("LEGOid");


		
		base.initialise();
	}
	
	/// <summary>
	/// Left empty; all fading is done through the overlay alpha in updateScreen.
	/// </summary>
	protected override void showFadeIn()
	{
	}

	protected override void onShow()
	{
		// OnMovieComplete clears this flag, so a second show before the sequence ends does not
		// restart it.
		if (hasStarted) return;

		GameObject blackBackground = GameObject.Find ("BlackBackground");
		if (blackBackground != null)
			Destroy (blackBackground);

		loadingBar = FindObjectOfType (typeof(LoadingBarGUITexture)) as LoadingBarGUITexture;
		if (loadingBar != null)
			loadingBar.SetWidthPercentage (0);
		
		hasStarted = true;
		// The first LEGO_FADE_IN frame resets the alpha to the remaining fraction, which is about
		// 1, and from there it falls toward 0.
		currentAlpha = 0.0f;
		currentStageTime = FADE_TIME;
		currentStage = CopyrightDisplayStage.LEGO_FADE_IN;
		
		// Loading stays paused for the first fade; LEGO_FADE_IN waits until the loader reports
		// HAS_PAUSED.
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
		skipFrames = 2;
        legoIdLogo.isActive = false;
		mirevexLogo.isActive = false;
		legoLogo.isActive=true;
		copyrightText.isActive=true;
		copyrightText2.isActive=true;
		
		if (loadingBar != null){
			loadingBar.visible = false;
			progress = 0.0f;
		}
	}

	protected override void onHide()
	{
		if (loadingBar != null)
			loadingBar.visible = false;
	}
	
	protected override void updateScreen()
	{
		// Give the loading thread time to get started.
		if(skipFrames > 0)
		{
			skipFrames--;
			return;
		}
		
		// Once DT is ready, load the menu
		if(!hasLoadedMenuResourceGroup && DeepThoughtBehaviour.IsLoadFinished)
		{
			DeepThoughtBehaviour.Instance.loadResourceGroup("MenuScreens", null);
			// The flag ensures the menu group is requested only once.
			hasLoadedMenuResourceGroup = true;
		}

		// In the editor any key skips the rest of the sequence once loading is done; asset loading
		// is let run, as EndSequence does, and the loading bar is removed first, just as in
		// WAITING_FOR_LOAD.
		if(Application.isEditor && DeepThoughtBehaviour.IsLoadFinished && Input.anyKey)
		{
			DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
			if (loadingBar != null)
				Destroy (loadingBar.gameObject);

			OnMovieComplete();
			return;
		}
		
		switch(currentStage){
			///// LEGO FADE LOGIC ////
            case CopyrightDisplayStage.LEGO_FADE_IN:
				// Returns early, which also skips the alpha write at the end, until the loader has
				// paused or loading has finished.
				if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
				currentStageTime -= Time.deltaTime;
				// Alpha is the remaining fraction of the fade: with 0.375 s of 0.75 s left it is
				// 0.5. The clamp turns negative time into exactly 0, which ends the stage.
				currentAlpha = Mathf.Clamp01((currentStageTime/(FADE_TIME)));
				if (currentAlpha == 0.0f){
                    currentStage = CopyrightDisplayStage.LEGO_SHOWING;
					currentStageTime = LEGO_SHOW_TIME;
					// Loading resumes while the logo is fully visible.
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
				}
				break;
            case CopyrightDisplayStage.LEGO_SHOWING:
				currentStageTime -= Time.deltaTime;
                // For example, 1.75 s left of 3.5 s gives a ratio of 0.5; the ratio reaches
                // exactly 1 once the time is 0 or below.
                ratio = (1.0f - Mathf.Clamp01((currentStageTime/(LEGO_SHOW_TIME))));
				if (ratio >= 1){
                    currentStage = CopyrightDisplayStage.LEGO_FADE_OUT;
					currentStageTime = FADE_TIME;
					// Loading is paused again before the fade-out, which then waits for
					// HAS_PAUSED.
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				}
				break;
            case CopyrightDisplayStage.LEGO_FADE_OUT:
				if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
				currentStageTime -= Time.deltaTime;
				// Alpha rises from 0 to 1 as the overlay covers the logo; it is exactly 1 only
				// when the clamp sees zero or negative time.
				currentAlpha = 1.0f - Mathf.Clamp01((currentStageTime/(FADE_TIME)));
				if (currentAlpha == 1.0){
                    // Going straight to MIREVEX_FADE_IN skips PRE_MIREVEX_DELAY; the logo swap
                    // happens while the overlay is fully opaque, so it is never seen.
                    currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
					currentStageTime = FADE_TIME;
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                    legoIdLogo.isActive = false;
					mirevexLogo.isActive = true;
					legoLogo.isActive=false;
					copyrightText.isActive=false;
					copyrightText2.isActive=false;
				}
				break;
            //// MIREVEX FADE LOGIC ////
			case CopyrightDisplayStage.PRE_MIREVEX_DELAY:
				currentStageTime -= Time.deltaTime;
				// PRE_MIREVEX_DELAY is 0, so this division gives infinity or NaN before clamping.
				ratio = (1.0f - Mathf.Clamp01((currentStageTime/(PRE_MIREVEX_DELAY))));
				if (ratio >= 1){
					currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
					currentStageTime = FADE_TIME;
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                    legoIdLogo.isActive = false;
					mirevexLogo.isActive = true;
					legoLogo.isActive=false;
					copyrightText.isActive=false;
					copyrightText2.isActive=false;
				}
				break;
			case CopyrightDisplayStage.MIREVEX_FADE_IN:
				if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
				currentStageTime -= Time.deltaTime;
				currentAlpha = Mathf.Clamp01((currentStageTime/(FADE_TIME)));
				// Alpha is exactly 0 only when the clamp sees zero or negative time.
				if (currentAlpha == 0.0f){
					currentStage = CopyrightDisplayStage.MIREVEX_SHOWING;
					currentStageTime = MIREVEX_SHOW_TIME;
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
				}
				break;
			case CopyrightDisplayStage.MIREVEX_SHOWING:
				currentStageTime -= Time.deltaTime;
				ratio = (1.0f - Mathf.Clamp01((currentStageTime/(MIREVEX_SHOW_TIME))));
				if (ratio >= 1){
					currentStage = CopyrightDisplayStage.MIREVEX_FADE_OUT;
					currentStageTime = FADE_TIME;
					DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
				}
				break;
			case CopyrightDisplayStage.MIREVEX_FADE_OUT:
				if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
				currentStageTime -= Time.deltaTime;
				currentAlpha = 1.0f - Mathf.Clamp01((currentStageTime/(FADE_TIME)));
				if (currentAlpha == 1.0f){
					mirevexLogo.isActive = false;
					mirevexLogo.isVisible = false;
					// Zeroes the logo's shader alpha as well as hiding it.
					mirevexLogo._object.imageData.alphaInShader = 0f;
                    // In demo mode, or with sign-in disabled, the LEGOid stages are skipped and
                    // the sequence ends here.
                    if (GameFacade.IS_DEMO_MODE || !GameFacade.DO_ENABLE_SIGN_IN) {
                        EndSequence();
                    }
                    else {
                        currentStage = CopyrightDisplayStage.LEGOID_FADE_IN;
                        currentStageTime = FADE_TIME;
                        DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                        legoIdLogo.isActive = true;
                        mirevexLogo.isActive = false;
                        legoLogo.isActive = false;
                        copyrightText.isActive = false;
                        copyrightText2.isActive = false;
                    }
				}
				break;
            case CopyrightDisplayStage.PRE_LEGOID_DELAY:
                currentStageTime -= Time.deltaTime;
                ratio = (1.0f - Mathf.Clamp01((currentStageTime / (PRE_LEGOID_DELAY))));
                if (ratio >= 1) {
                    currentStage = CopyrightDisplayStage.LEGOID_FADE_IN;
                    currentStageTime = FADE_TIME;
                    DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                    legoIdLogo.isActive = true;
                    mirevexLogo.isActive = false;
                    legoLogo.isActive = false;
                    copyrightText.isActive = false;
                    copyrightText2.isActive = false;
                }
                break;
            //// LEGOID FADE LOGIC ////
            case CopyrightDisplayStage.LEGOID_FADE_IN:
                if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
                currentStageTime -= Time.deltaTime;
                currentAlpha = Mathf.Clamp01((currentStageTime / (FADE_TIME)));
                if (currentAlpha == 0.0f) {
                    currentStage = CopyrightDisplayStage.LEGOID_SHOWING;
                    currentStageTime = LEGOID_SHOW_TIME;
                    DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
                }
                break;
            case CopyrightDisplayStage.LEGOID_SHOWING:
                currentStageTime -= Time.deltaTime;
                ratio = (1.0f - Mathf.Clamp01((currentStageTime / (LEGOID_SHOW_TIME))));
                if (ratio >= 1) {
                    currentStage = CopyrightDisplayStage.LEGOID_FADE_OUT;
                    currentStageTime = FADE_TIME;
                    DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                }
                break;
            case CopyrightDisplayStage.LEGOID_FADE_OUT:
                if (!DeepThoughtBehaviour.HAS_PAUSED && !DeepThoughtBehaviour.IsLoadFinished) return;
                currentStageTime -= Time.deltaTime;
                currentAlpha = 1.0f - Mathf.Clamp01((currentStageTime / (FADE_TIME)));
                if (currentAlpha == 1.0) {
                    // EndSequence, called a few lines below, overwrites this stage with
                    // WAITING_FOR_LOAD.
                    currentStage = CopyrightDisplayStage.MIREVEX_FADE_IN;
                    currentStageTime = FADE_TIME;
                    DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = true;
                    legoIdLogo.isActive = false;
                    mirevexLogo.isActive = false;
                    legoLogo.isActive = false;
                    copyrightText.isActive = false;
                    copyrightText2.isActive = false;
                    EndSequence();
                }
                break;
            //// END OF SEQUENCE ////
			case CopyrightDisplayStage.WAITING_FOR_LOAD:
				// Checked every frame; the overlay alpha keeps the value EndSequence left it at
				// until loading completes.
				if (DeepThoughtBehaviour.IsLoadFinished){
					if (loadingBar != null)
						Destroy (loadingBar.gameObject);
					
					if (!Application.isEditor){
						// On a device the intro movie plays, then the blank movie; either can be
						// cancelled by input. In the editor both are skipped.
						Handheld.PlayFullScreenMovie("IntroMovie.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
						Handheld.PlayFullScreenMovie("blank.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
					}
					OnMovieComplete();
				}
				break;
			// Any key press ends the movie stage.
			case CopyrightDisplayStage.INTRO_MOVIE:
				if (Input.anyKey){
					OnMovieComplete();
				}
				break;
			case CopyrightDisplayStage.FINISHED:
				break;
		}	
		
		// Runs after every frame that does not return early, so the overlay follows currentAlpha;
		// it is skipped when the overlay has no image data.
		if (foreground._object != null && foreground._object.imageData != null){
			foreground._object.imageData.alphaInShader = currentAlpha;
		}
	}
	
	/// <summary>
	/// Resets the flags and follows the "LoadComplete" flow link. Outside low-memory mode it also
	/// kills the dock and destroys this object. The stage becomes FINISHED so later updates do
	/// nothing, and unused assets are unloaded.
	/// </summary>
	private void OnMovieComplete()
	{
		if(Debug.isDebugBuild) Debug.Log("On Movie Complete");

		isPlayingIntroMovie = false;
		hasStarted = false;
		Facades<FlowFacade>.Instance.FollowLink("LoadComplete");
		if (!GameFacade.IS_LOW_MEMORY_MODE){
			_screenDock.kill();
			Destroy(this.gameObject);
		}

		currentStage = CopyrightDisplayStage.FINISHED;
		
		Resources.UnloadUnusedAssets ();		
	}

	/// <summary>
	/// Switches to waiting and lets loading run at full pace, since no more fades need it paused.
	/// </summary>
	private void EndSequence()
	{
		currentStage = CopyrightDisplayStage.WAITING_FOR_LOAD;
		DeepThoughtBehaviour.DO_PAUSE_ASSET_LOADING = false;
		
		// Check if DeepThought has completed loading
		if(!DeepThoughtBehaviour.IsLoadFinished)
		{
			// The bar and its coroutine are started only when loading is still running and a bar
			// exists.
			if (loadingBar != null){
				loadingBar.visible = true;
				progress = DeepThoughtBehaviour.LoadProgress;
				StartCoroutine (UpdateLoadingBar());
			}
			
			// Show loading screen
			currentAlpha = 0.0f;
		}
	}

	/// <summary>
	/// Every 0.25 s, progress moves toward LoadProgress by at most 0.0025. For example, going from
	/// 0.5 to 0.9 takes 160 steps, which is 40 s. A value above 1 wraps back to 0. The loop ends
	/// once the bar is hidden.
	/// </summary>
	IEnumerator UpdateLoadingBar()
	{
		// Waits one frame after the bar is made visible before the first width update.
		yield return new WaitForEndOfFrame();
		while (loadingBar.visible) {
			if (progress < DeepThoughtBehaviour.LoadProgress){
				progress = Mathf.Min (progress + 0.0025f, DeepThoughtBehaviour.LoadProgress);
			}
			
			if (progress > 1){
				progress = 0;
			}
			
			loadingBar.SetWidthPercentage (progress);
			yield return new WaitForSeconds (0.25f);
		}
		
		yield return null;
	}

	
	/// <summary>
	/// Draws the intro movie during each GUI pass while the flag is set and a movie is assigned.
	/// </summary>
	private void OnGUI()
	{
		if(isPlayingIntroMovie && introMovie != null)
		{
			introMovie.onGUI();
		}
	}
}
