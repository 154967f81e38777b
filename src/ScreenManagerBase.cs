/*
 * Base behaviour for GUI screens: it finds the GUIEd_Screen component and its dock on demand, runs
 * the one-time initialise hook on whichever comes first of Update, activation or deactivation, and
 * only calls updateScreen while the screen is marked visible. Subclasses plug in through the
 * virtual hooks initialise, onShow, onHide, updateScreen, onSignInSuccess and onSignInFail. The
 * sign-in path goes from OnLoginPressed through an internet check to PostLoginPressed, which opens
 * BuildingScreen with an empty scene name and shows the spinner; NotifySignInSuccess or
 * NotifySignInFail later leave that screen and undo the spinner and music fade. Static helpers log
 * neuron trees, split camel case and swap textures on GUI objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

public class ScreenManagerBase : MonoBehaviour
{
	public const string BLACK_TEXTURE_RESOURCES_LOCATION = "black";
	/// <summary>
	/// Static, so every screen manager shares one cached dock. It stays null until a lookup
	/// succeeds, and showFadeIn retries the lookup on each call until then.
	/// </summary>
	protected static GUIScreenDock fadeInScreenDock;

	protected GUIEd_Screen _screen;
	protected GUIScreenDock _screenDock;
	/// <summary>
	/// Caches the component and its dock the first time the dock is found. While the dock is null,
	/// the lookup runs again on every access.
	/// </summary>
	public GUIScreenDock screenDock{
		get{
			if(_screenDock == null){
				if(_screen == null){
					_screen = gameObject.GetComponent<GUIEd_Screen>();
				}
				_screenDock = _screen._object;
			}
			return _screenDock;
		}
	}

	protected DeepThought.Neuron screenVisibilityNeuron;
	protected TopBarManager topBarManager;

	protected bool isVisible = false;
	protected bool isInitialised = false;

	/// <summary>
	/// The component and dock are resolved before initialise runs, so subclass overrides can use
	/// _screen. isInitialised is set only afterwards, and every caller checks it first, so
	/// initialise runs once.
	/// </summary>
	private void realInit(){
		if(_screen == null) _screen = gameObject.GetComponent<GUIEd_Screen>();
		if(_screenDock == null && _screen != null) _screenDock = _screen._object;
		initialise();
		isInitialised = true;
	}

	protected virtual void initialise(){
	}

	// Update is called once per frame
	void Update ()
	{
		// Until the dock can be resolved the screen neither initialises nor updates.
		if(screenDock == null){
			return;
		}

		if(isInitialised == false){
			realInit();
		}

		if(isVisible == false){
			return;
		}
		updateScreen();
	}

	/// <summary>
	/// Initialises first if Update has not yet done so, which ensures initialise always runs before
	/// onShow. isVisible is set last, so updateScreen starts only after onShow.
	/// </summary>
	private void OnScreenActivated(){
		if(isInitialised == false){
			realInit();
		}
		if(topBarManager != null){
			topBarManager.updateCurrency();
		}
		showFadeIn();
		onShow();
		isVisible = true;
	}
	/// <summary>
	/// When the screen component exists, every incentive pop-up flag is cleared and the pop-up is
	/// redrawn, so hiding any screen also hides all incentives.
	/// </summary>
	private void OnScreenDeactivated(){
		if(isInitialised == false){
			realInit();
		}
		onHide();
		isVisible = false;
		if(_screen != null){
			for(int i=0; i< ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES.Length; ++i){
				ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[i] = false;
			}
			ScreenManagerIncentivePopUp.RefreshDisplay();
		}
	}

	/// <summary>
	/// The fade type is set before the dock is activated, so the fade screen reads FADE_IN when it
	/// becomes active. If no "FadeIn" dock exists, only the type is set.
	/// </summary>
	protected virtual void showFadeIn(){
		ScreenManagerFadeIn.NextFadeType = FadeType.FADE_IN;
		if(fadeInScreenDock == null){
			fadeInScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("FadeIn");
		}
		if(fadeInScreenDock == null){
			return;
		}
		fadeInScreenDock.active = true;
	}

	protected virtual void onShow(){
	}
	protected virtual void onHide(){
	}
	protected virtual void updateScreen(){
	}

	protected virtual void onSignInSuccess(){
	}
	protected virtual void onSignInFail(){
	}


	public void OnFullScreenPressed(){
		Facades<GUILayoutFacade>.Instance.ToggleFullscreen();
	}


	public void OnSelectButtonRelease(){
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_select");
		}
	}
	public void OnBackButtonRelease(){
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_back");
		}
	}
	public void OnNavigateButtonRelease(){
		if(GUISounds.Instance != null){
			GUISounds.Instance.PlaySound("gui_navigate");
		}
	}


	/// <summary>
	/// Does nothing when the user is already signed in or sign-in is switched off. Otherwise it
	/// records the sign-in incentive click, and the connection check continues asynchronously in
	/// OnLoginPressed_online.
	/// </summary>
	public void OnLoginPressed(){
		if(Facades<BrainUserAccountFacade>.Instance.isSignedIn || GameFacade.DO_ENABLE_SIGN_IN == false){
			return;
		}
		
		Facades<PlayerDataFacade>.Instance.clickedIncentive(ScreenManagerIntroMenu.CLICK_INCENTIVE_SIGN_IN);
		
		ExternalMessageHandler.Instance.RequestInternetConnection(OnLoginPressed_online);
	}
	/// <summary>
	/// When offline, it shows an alert with only an accept button, because a null refuse name hides
	/// the refuse option. Accepting routes to OnConnectRequestMessage, and no navigation takes
	/// place.
	/// </summary>
	private void OnLoginPressed_online(bool online){
		if(online == false){
			LocalisationFacade localisationFacade = Facades<LocalisationFacade>.Instance;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisationFacade.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
			ExternalMessageHandler.Instance.ShowAlert(localisationFacade.GetStringOrEmpty("SaveFlow.Prompt4_LEGOID"), localisationFacade.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
			return;
		}
		PostLoginPressed();
	}
	/// <summary>
	/// An empty scene name makes BuildingScreen skip its unload and load chain, which needs a
	/// non-empty name. The screen then serves only as a waiting screen while sign-in runs.
	/// </summary>
	private void PostLoginPressed(){
		if(topBarManager != null){
			topBarManager.updateCurrency();
		}
		
		ScreenManagerBuildingScreen.setForLevelLoad(string.Empty);
		Facades<FlowFacade>.Instance.FollowLink("BuildingScreen");
		
		EnterLoginState();
	}
	/// <summary>
	/// EnterLoginState is undone by ResumeAfterLogin, which both sign-in callbacks call.
	/// </summary>
	protected void CheckLogedIn(){
		Facades<BrainUserAccountFacade>.Instance.CheckSignIn(NotifySignInSuccess, NotifySignInFail);
		EnterLoginState();
	}

	/// <summary>
	/// Leaves BuildingScreen only if it is the current location, which is the waiting screen
	/// PostLoginPressed opened.
	/// </summary>
	public void NotifySignInSuccess(){
		Facades<PlayerDataFacade>.Instance.clickedIncentive(ScreenManagerIntroMenu.CLICK_INCENTIVE_SIGN_IN);
		onSignInSuccess();
		if(Facades<FlowFacade>.Instance.CurrentLocation == "BuildingScreen"){
			Facades<FlowFacade>.Instance.GoBack(string.Empty);
		}
		if(topBarManager != null){
			topBarManager.updateCurrency();
		}
		ResumeAfterLogin();
	}
	public void NotifySignInFail(){
		onSignInFail();
		if(Facades<FlowFacade>.Instance.CurrentLocation == "BuildingScreen"
		   && Facades<FlowFacade>.Instance.PreviousLocation != "CopyrightInfoScreen"
		   ){
			Facades<FlowFacade>.Instance.GoBack(string.Empty);
		}
		ResumeAfterLogin();
	}

	private void EnterLoginState(){
		Facades<AudioFacade>.Instance.fadeOutMusic(0.5f);
		ExternalMessageHandler.ShowSpinner();
	}
	/// <summary>
	/// Restores GUI input and the "mu_intro" music clip, then hides the spinner that
	/// EnterLoginState showed.
	/// </summary>
	private void ResumeAfterLogin(){
		Facades<GUILayoutFacade>.Instance.interactive = true;
		Facades<AudioFacade>.Instance.playNewMusicClip("mu_intro", true, 0.5f, 0f);
		ExternalMessageHandler.HideSpinner();
	}



	/// <summary>
	/// Lists direct children only, and logs only in debug builds.
	/// </summary>
	public static void listChildrenOfNeuron(DeepThought.Neuron neuronToListChildrenOf){
		List<DeepThought.Neuron> children = new List<DeepThought.Neuron>();
		neuronToListChildrenOf.getChildren(children);
		foreach(DeepThought.Neuron child in children){
			if(Debug.isDebugBuild) Debug.Log("Child name [" + child.getName() + "]");
		}
	}

	/// <summary>
	/// Depth 0 logs only children, and depth 1 also logs grandchildren. The prefix builds up the
	/// path: root A with child B logs "[A] [B]", and grandchild C logs "[A] [B] [C]". Only the top
	/// call has an empty prefix, so only the root name gets seeded.
	/// </summary>
	public static void listChildrenOfNeuronToDepth(DeepThought.Neuron neuronToListChildrenOf, int depth, string prefix=""){
		if(prefix.Length <= 0){
			prefix = "[" + neuronToListChildrenOf.getName() + "] ";
		}
		
		List<DeepThought.Neuron> children = new List<DeepThought.Neuron>();
		neuronToListChildrenOf.getChildren(children);
		foreach(DeepThought.Neuron child in children){
			if(Debug.isDebugBuild) Debug.Log(prefix + "[" + child.getName() + "]");
			if(depth > 0){
				listChildrenOfNeuronToDepth(child, depth-1, prefix + "[" + child.getName() + "] ");
			}
		}
	}
	
	/// <summary>
	/// Capitalises the first character and puts a space before each later character that ToUpper
	/// leaves unchanged, which includes digits and punctuation. For example, "fadeInTime" becomes
	/// "Fade In Time" and "level2" becomes "Level 2". The input needs at least one character.
	/// </summary>
	public static string formatCamelCaseForDebug(string camelCase){
		string retVal = camelCase.Substring(0,1).ToUpper();
		for (int i=1; i < camelCase.Length; i++) {
			string currentCharacter = camelCase.Substring(i,1);
			if(currentCharacter == currentCharacter.ToUpper()){
				retVal += " " + currentCharacter;
			}else{
				retVal += currentCharacter;
			}
		}
		return retVal;
	}


	public static void changeGUIObjectTexture(GUIObject objectToChange, string resourcesLocation){
		if(objectToChange == null) return;
		changeGUIObjectTexture(objectToChange.monoObject, resourcesLocation);
	}
	/// <summary>
	/// In low-memory mode it tries "&lt;location&gt;_LOW_RES" first and falls back to the
	/// full-resolution path. If neither loads, it logs the failure in debug builds and leaves the
	/// object unchanged.
	/// </summary>
	public static void changeGUIObjectTexture(GUIEd_Object objectToChange, string resourcesLocation){
		
		Texture2D newTexture = null;
		if(GameFacade.IS_LOW_MEMORY_MODE)
		{
			string	lowResolutionResources		= resourcesLocation + "_LOW_RES";
			newTexture = Resources.Load(lowResolutionResources) as Texture2D;
		}
		if(newTexture == null){
			newTexture = Resources.Load(resourcesLocation)as Texture2D;
		}
		if(newTexture == null){
			if(Debug.isDebugBuild) Debug.Log("ScreenManagerBase: Cannot change GUI texture. Unable to find texture [" + resourcesLocation + "] in resources.");
			return;
		}
		changeGUIObjectTexture(objectToChange, newTexture);
	}

	public static void changeGUIObjectTexture(GUIObject objectToChange, Texture newTexture){
		if(objectToChange == null) return;
		changeGUIObjectTexture(objectToChange.monoObject, newTexture);
	}
	/// <summary>
	/// The texture is set on both the inner object and the editor object. The image data is then
	/// created if needed and reinitialised so the new texture is used.
	/// </summary>
	public static void changeGUIObjectTexture(GUIEd_Object objectToChange, Texture newTexture){
		if(objectToChange == null){
			return;
		}
		objectToChange._object.SetImageAsset(newTexture);
		objectToChange.image = newTexture;
		objectToChange._object.CheckForImageData();
		objectToChange._object.imageData.Initialise(true);
	}

	/// <summary>
	/// The first pack entry that exactly equals the ID supplies the index. The direct image is
	/// cleared before the pack is assigned. If no entry matches, it logs in all builds and leaves
	/// the object unchanged.
	/// </summary>
	public static void changeGUIObjectTextureFromPack(GUIEd_Object objectToChange, TexturePack pack, string packImageID){
		if(objectToChange == null || pack == null || string.IsNullOrEmpty(packImageID)){
			return;
		}
		string[] names = pack.GetNames();
		bool wasImageFoundInPack = false;
		for(int i=0; i < names.Length; ++i){
			if(names[i] != packImageID){
				continue;
			}
			objectToChange._object.SetImageAsset(null);
			objectToChange.image = null;
			objectToChange._object.SetTexturePackAsset(pack);
			objectToChange.texturePack = pack;
			objectToChange.texturePackIndex = i;
			objectToChange.PollImageProperties();
			objectToChange._object.imageData.Initialise(true);
			
			wasImageFoundInPack = true;
			break;
		}
		if(wasImageFoundInPack == false){
			Debug.Log("ScreenManagerBase: Could not find image [" + packImageID + "] in texture pack [" + pack.name + "]. Unable to change image on gui object [" + objectToChange.name + "]");
		}
	}
}
