/*
 * Runs the intro menu, whose buttons start play, sign in or enter a code, open the account page
 * and reach the upgrade shop; each press is guarded by a short click delay that updateScreen
 * counts down. setButtons picks the active button variants from the game flags, sign-in state and
 * whether shop product data has arrived, and sets the incentive flags shared with
 * ScreenManagerIncentivePopUp; if the flow is elsewhere, the request is stored and replayed by
 * onShow. Upgrade and enter-code presses first ask for an internet connection and continue in
 * callbacks that navigate only while this menu is still the current location.
 */
using UnityEngine;
using DeepThought;
using System.Text;

public class ScreenManagerIntroMenu : ScreenManagerBase
{
	// ---------- Constants ----------
	public static string CLICK_INCENTIVE_UPGRADE       = "IntroMenuUpgradeButton";
	public static string CLICK_INCENTIVE_MY_ACCOUNT    =  "IntroMenuMyAccountButton";
	public static string CLICK_INCENTIVE_ENTER_CODE    = "IntroMenuEnterCodeButton";
	public static string CLICK_INCENTIVE_SIGN_IN       = "IntroMenuSignInButton";

	/// <summary>
	/// Seconds during which further presses are ignored, after a press or after the menu is shown.
	/// </summary>
	private const float CLICK_DELAY = 0.5f;
	private const string BRAIN_IMAGE_RESOURCE_LOCATION  = "brainAttackLogo";
	private const string LEGO_BANNER_RESOURCE_LOCATION  = "newHFLogo";

	// ---------- References ----------
	private ButtonManager		enterCodeButton;
	private ButtonManager		enterCodeDisabledButton;
	private ButtonManager		legoLoginButton;
	private ButtonManager		legoLoginDisabledButton;
	private ButtonManager		myAccountButton;
	private ButtonManager		upgradeButton;
	private ButtonManager		upgradeDisabledButton;

	private GUIEd_Object		upgradeButtonLabel;

	private GUIEd_Object 		brainImageObject;
	private GUIEd_Object 		legoBanerObject;

	private static bool 		_hasAutoCheckedLogin;
	/// <summary>
	/// Last sign-in state seen by updateScreen. It starts false, so a player who is already signed
	/// in triggers one extra setButtons on the first frame.
	/// </summary>
	private bool				wasSignedIn;
	/// <summary>
	/// Set only once RefreshDisplay succeeds, so updateScreen keeps retrying until the incentive
	/// dock exists and its groups are built.
	/// </summary>
	private bool 				hasSetIncentiveScreenToActive;

	private float               _clickDelay = CLICK_DELAY;
	private bool                hasDoneButtonOverride;

	// Members.
	private bool _pendingSetButtonRequest;
	private bool _pendingSetButtonValue;
	/// <summary>
	/// Guards against subscribing OnGotProductData more than once.
	/// </summary>
	private bool addedProductDataCallback;
	// End of members.

	protected override void initialise()
	{
		enterCodeButton				= new ButtonManager(_screen.GetGUIObject("EnterCodeButton"));
		enterCodeDisabledButton		= new ButtonManager(_screen.GetGUIObject("EnterCodeDisabledButton"));

		legoLoginButton				= new ButtonManager(_screen.GetGUIObject("LegoLoginButton"));
		legoLoginDisabledButton		= new ButtonManager(_screen.GetGUIObject("LegoLoginDisabledButton"));

		myAccountButton				= new ButtonManager(_screen.GetGUIObject("MyAccountButton"));
		upgradeButton				= new ButtonManager(_screen.GetGUIObject("UpgradeButton"));
		upgradeDisabledButton		= new ButtonManager(_screen.GetGUIObject("UpgradeDisabledButton"));

		upgradeButtonLabel			= _screen.GetGUIObject("UpgradeButton/Label");

		topBarManager				= new TopBarManager(_screen.GetGUIObject("titleBar"));

		brainImageObject				= _screen.GetGUIObject("BrainAttack");
		legoBanerObject					= _screen.GetGUIObject("HeroFactory");

		base.initialise();
	}

	void OnRefresh()
	{
		if (UnityEngine.Debug.isDebugBuild) {
			UnityEngine.Debug.Log("Intro Screen Refreshed After Resolution Changed!");
		}

		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
	}

	protected override void onShow()
	{
		// Restores the system's screen-sleep timeout while this menu is shown.
		UnityEngine.Screen.sleepTimeout = SleepTimeout.SystemSetting;

		if (UnityEngine.Debug.isDebugBuild) {
			UnityEngine.Debug.Log("Intro Screen Shown!");
		}

		topBarManager.updateCurrency();

		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);


		if (!GameFacade.DO_ENABLE_UPGRADES) {
			upgradeButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetString("MainMenu/Mobile");
			upgradeButtonLabel.PollTextProperties();
		}
		changeGUIObjectTexture(brainImageObject, BRAIN_IMAGE_RESOURCE_LOCATION);
		changeGUIObjectTexture(legoBanerObject, LEGO_BANNER_RESOURCE_LOCATION);

		if (UnityEngine.Debug.isDebugBuild) {
			UnityEngine.Debug.LogWarning(string.Format("---> Took {0:0.00} secs to get here", Time.realtimeSinceStartup));
		}

		// Restarting the delay here ignores presses during the first half second after the menu
		// appears.
		_clickDelay   = CLICK_DELAY;
		this.isVisible = true;

		// Replays a button refresh that was requested while another screen was current.
		if (_pendingSetButtonRequest) {
			setButtons(_pendingSetButtonValue);
		}
	}

	protected override void onHide()
	{
		// One black texture replaces both logos while the menu is hidden; onShow loads the logos
		// back.
		Texture2D blackTexture = Resources.Load(BLACK_TEXTURE_RESOURCES_LOCATION) as Texture2D;
		changeGUIObjectTexture(brainImageObject, blackTexture);
		changeGUIObjectTexture(legoBanerObject, blackTexture);

		base.onHide();
	}

	public void UpdateCurrency()
	{
		topBarManager.updateCurrency();
	}


	protected override void onSignInSuccess()
	{
		setButtons(Facades<BrainUserAccountFacade>.Instance.isSignedIn);
	}



	private void setButtons(bool isSignedIn)
	{
		// Buttons are only touched while this menu is the flow's current location. Otherwise the
		// latest value is kept for onShow.
		if (Facades<FlowFacade>.Instance.CurrentLocation != "IntroMenu") {
			_pendingSetButtonRequest = true;
			_pendingSetButtonValue   = isSignedIn;
		} else {
			_pendingSetButtonRequest = false;

			enterCodeButton.enableDisable(GameFacade.DO_ENABLE_SIGN_IN);
			enterCodeDisabledButton.enableDisable(false);

			myAccountButton.enableDisable(true);

			legoLoginButton.enableDisable(false);
			legoLoginDisabledButton.enableDisable(false);

			// Reduces to: not all upgrades enabled by default, and either upgrades off or product
			// data received. With upgrades off the button still shows, and onShow relabels it.
			upgradeButton.enableDisable(!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
				&& (!GameFacade.DO_ENABLE_UPGRADES
				|| (GameFacade.DO_ENABLE_UPGRADES && ScreenManagerUpgradeScreen.HasGotProductData)));

			// Outside demo mode, the disabled twin covers the case the line above excludes:
			// upgrades on but no product data yet. updateScreen swaps the two once the data
			// arrives.
			upgradeDisabledButton.enableDisable(!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
				&& !GameFacade.IS_DEMO_MODE
				&& GameFacade.DO_ENABLE_UPGRADES
				&& !ScreenManagerUpgradeScreen.HasGotProductData);

			// Incentive 0 marks the upgrade button, 1 the account button and 2 the enter-code
			// button, which needs a signed-in player. Each incentive clears once its click is
			// recorded.
			ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[0] = !GameFacade.IS_DEMO_MODE && !Application.isWebPlayer
				&& GameFacade.DO_ENABLE_UPGRADES && !GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
				&& !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_UPGRADE);

			ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[1] = !GameFacade.IS_DEMO_MODE
				&& !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_MY_ACCOUNT);

			ScreenManagerIncentivePopUp.DO_SHOW_INCENTIVES[2] = !GameFacade.IS_DEMO_MODE && GameFacade.DO_ENABLE_UPGRADES && isSignedIn
				&& !Facades<PlayerDataFacade>.Instance.hasClickedIncentive(CLICK_INCENTIVE_ENTER_CODE);

			ScreenManagerIncentivePopUp.RefreshDisplay();
		}
	}

	public void OnUpgradePressed()
	{
		// Presses made during the click delay are ignored.
		if (_clickDelay > 0f) {
			return;
		}

		_clickDelay = CLICK_DELAY;

		OnNavigateButtonRelease();

		// Subscribes at most once, so product data that arrives after this press opens the shop
		// while this menu is still current; an offline answer drops the subscription.
		if (!addedProductDataCallback && !ScreenManagerUpgradeScreen.HasGotProductData) {
			addedProductDataCallback = true;
			ScreenManagerUpgradeScreen.onGotProductData += OnGotProductData;
		}
		// Continues in OnUpgradePressed_online. If product data is still missing when the player
		// is online, OnGotProductData finishes the navigation when the data arrives.
		ExternalMessageHandler.Instance.RequestInternetConnection(OnUpgradePressed_online);
	}

	private void OnGotProductData()
	{
		OnPostUpgradePressed();
	}

	private void OnUpgradePressed_online(bool isOnline)
	{
		// Restarts the click delay when the connection answer arrives.
		_clickDelay = CLICK_DELAY;

		if (!isOnline) {
			ScreenManagerUpgradeScreen.onGotProductData -= OnGotProductData;
			addedProductDataCallback = false;
			LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;

			string warningTitle = localisation.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle_GooglePlay");
			string warningMessage = localisation.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet");
			// The alert's accept button is labelled with the localised OK and runs
			// OnConnectRequestMessage; the refuse button gets no name.
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisation.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
			ExternalMessageHandler.Instance.ShowAlert(warningTitle, warningMessage);
		} else {
			if (ScreenManagerUpgradeScreen.HasGotProductData) {
				OnPostUpgradePressed();
			}
		}
	}

	private void OnPostUpgradePressed()
	{
		// An answer that comes after the player has left this menu opens nothing.
		if (Facades<FlowFacade>.Instance.CurrentLocation != "IntroMenu") {
			return;
		}
		// Without product data, the next question pop-up is set to the unable-to-connect-to-shop
		// type and opened instead of the shop.
		if (!ScreenManagerUpgradeScreen.HasGotProductData) {
			ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP);
			Facades<FlowFacade>.Instance.FollowLink("QuestionPopUp");
		} else {
			// Recording the click hides the upgrade incentive the next time setButtons runs.
			Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_UPGRADE);

			Facades<FlowFacade>.Instance.FollowLink("Upgrade");
		}
	}

	public void OnEnterCodePressed()
	{
		if (_clickDelay > 0f) {
			return;
		}

		_clickDelay = CLICK_DELAY;
		// Signed-out players are sent to sign-in instead, which matches the enter-code incentive
		// being shown only to signed-in players.
		if (!Facades<BrainUserAccountFacade>.Instance.isSignedIn) {
			OnLoginPressed();
		} else {
			Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_ENTER_CODE);
			Debug.Log("IntroMenu: Enter code button pressed");

			ExternalMessageHandler.Instance.RequestInternetConnection(OnEnterCodePressed_online);
		}
	}

	private void OnEnterCodePressed_online(bool isOnline)
	{
		_clickDelay = CLICK_DELAY;

		if (!isOnline) {
			LocalisationFacade localisation = Facades<LocalisationFacade>.Instance;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = ExternalMessageHandler.OnConnectRequestMessage;
			ExternalMessageHandler.Instance.userNotificationCallback_accept.name = localisation.GetStringOrEmpty("Lure.OK");
			ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
			ExternalMessageHandler.Instance.ShowAlert(localisation.GetStringOrEmpty("Shop.CodeEntry"), localisation.GetStringOrEmpty("SaveFlow.FeatureNeedsInternet"));
		} else {
			OnPostEnterCodePressed();
		}
	}

	private void OnPostEnterCodePressed()
	{
		// Same guard as OnPostUpgradePressed: there is no navigation once the flow has moved on.
		if (Facades<FlowFacade>.Instance.CurrentLocation != "IntroMenu") {
			return;
		}
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Enter Code");
	}

	public void OnMyAccountPressed()
	{
		if (_clickDelay > 0f) {
			return;
		}

		_clickDelay = CLICK_DELAY;
		OnNavigateButtonRelease();
		Facades<PlayerDataFacade>.Instance.clickedIncentive(CLICK_INCENTIVE_MY_ACCOUNT);

		Facades<FlowFacade>.Instance.FollowLink("My Account");
	}

	public void OnPlayPressed()
	{
		if (_clickDelay > 0f) {
			return;
		}

		_clickDelay = CLICK_DELAY;
		OnNavigateButtonRelease();
		Facades<FlowFacade>.Instance.FollowLink("Play");
	}

	protected override void updateScreen()
	{
		// Counts the click delay down by frame time until it reaches zero or below.
		if (_clickDelay > 0f) {
			_clickDelay -= Time.deltaTime;
		}

		if (!hasSetIncentiveScreenToActive) {

			// The incentive dock is looked up as a sibling under this screen's parent dock and
			// activated before the flags are applied.
			GUIScreenDock dock = screenDock.getParent().tryGetNeuron("IncentivePopUp") as GUIScreenDock;
			if (dock != null) {
				dock.active = true;
				hasSetIncentiveScreenToActive = ScreenManagerIncentivePopUp.RefreshDisplay();
			}
		}

		// Product data can arrive after setButtons has run. This swaps the disabled upgrade button
		// for the active one, using the same condition that chose the disabled twin.
		if (!GameFacade.DO_ENABLE_ALL_UPGRADES_BY_DEFAULT
		    && !GameFacade.IS_DEMO_MODE
		    && GameFacade.DO_ENABLE_UPGRADES
		    && !upgradeButton.buttonGUIObject.active
		    && ScreenManagerUpgradeScreen.HasGotProductData) {

			upgradeButton.enableDisable(true);
			upgradeDisabledButton.enableDisable(false);
		}

		// Editor-only shortcut: releasing 4 and 2 in the same frame forces the signed-in button
		// layout.
		if (Application.isEditor && Input.GetKeyUp(KeyCode.Alpha4) && Input.GetKeyUp(KeyCode.Alpha2))
		{
			setButtons(true);
		}

		// Any change in sign-in state, in either direction, rebuilds the buttons.
		if (wasSignedIn != Facades<BrainUserAccountFacade>.Instance.isSignedIn) {
			wasSignedIn = Facades<BrainUserAccountFacade>.Instance.isSignedIn;
			setButtons(wasSignedIn);
		}

	}
}
