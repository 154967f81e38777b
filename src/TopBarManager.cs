/*
 * Manages a title bar: its title text, its visibility, and a left-to-right row of a full-screen
 * button, a sign-in button, a currency icon and the currency amount. updateCurrency decides which
 * buttons apply to the platform and account state. It then places each present and shown element
 * at a running x offset and writes the current currency.
 */
using UnityEngine;

public class TopBarManager {

	private const string PATH_TO_LEGO_ID_BUTTON = "LEGOIDBtn";
	private const string PATH_TO_TITLE_LABEL = "TitleLabel";
	private const string PATH_TO_CURRENCY_ICON = "heroPointsIcon";
	private const string PATH_TO_CURRENCY_LABEL = "PointsLabel";
	private const string PATH_TO_FULL_SCREEN_BUTTON = "fullScreenBtn";

	private const float ICON_GAP = 5;

	private VisibilityGroup barVisibilityGroup;

	private GUIEd_Object titleTextObj;
	private GUIEd_Object currencyTextObj;
	private GUIObject currencyIconGUIObject;
	private GUIObject legoIDButtonGUIObject;
	private GUIObject fullScreenButtonGUIObject;

	public TopBarManager(GUIEd_Object topBar) {
		barVisibilityGroup = new VisibilityGroup(topBar);
		currencyTextObj = topBar.GetGUIObject(PATH_TO_CURRENCY_LABEL);
		titleTextObj = topBar.GetGUIObject(PATH_TO_TITLE_LABEL);
		GUIEd_Object currencyIconTemp = topBar.GetGUIObject(PATH_TO_CURRENCY_ICON);
		// The icon and both buttons are optional. Their GUIObject fields stay null when the child
		// is absent, and updateCurrency skips them.
		if (currencyIconTemp)
			currencyIconGUIObject = currencyIconTemp._object;
		GUIEd_Object fullScreenButtonTemp = topBar.GetGUIObject(PATH_TO_FULL_SCREEN_BUTTON);
		if (fullScreenButtonTemp != null)
			fullScreenButtonGUIObject = fullScreenButtonTemp._object;
		GUIEd_Object legoIDButtonTemp = topBar.GetGUIObject(PATH_TO_LEGO_ID_BUTTON);
		if (legoIDButtonTemp != null)
			legoIDButtonGUIObject = legoIDButtonTemp._object;
	}
	
	public void updateCurrency()
	{
		// The sign-in button shows only for a player who is not signed in, and only when
		// GameFacade.DO_ENABLE_SIGN_IN is set. The full-screen button shows only in the web
		// player, the Windows player or the editor.
		bool showSignInButton = !Facades<BrainUserAccountFacade>.Instance.isSignedIn && GameFacade.DO_ENABLE_SIGN_IN;

		bool showFullScreenButton = Application.isWebPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor;
		if (legoIDButtonGUIObject != null) {
			legoIDButtonGUIObject.monoObject.isVisible = showSignInButton;
			legoIDButtonGUIObject.monoObject.isActive = showSignInButton;
		}
		if (fullScreenButtonGUIObject != null) {
			fullScreenButtonGUIObject.monoObject.isVisible = showFullScreenButton;
			fullScreenButtonGUIObject.monoObject.isActive = showFullScreenButton;
		}
		
		// Hidden buttons take no space. Example: with a 30 px full-screen button and no sign-in
		// button, that button sits at 5 and the currency icon at 5 + 30 + 5 = 40. The label
		// follows the icon after another 5.
		float iconOffset = ICON_GAP;
		if (fullScreenButtonGUIObject != null && showFullScreenButton) {
			fullScreenButtonGUIObject.monoObject.xOffsetAsPixels = iconOffset;
			// Bounds are polled after the move, so the width read next comes from the refreshed
			// bounds.
			fullScreenButtonGUIObject.monoObject.PollBounds();
			Rect screenBounds = fullScreenButtonGUIObject.screenBounds;
			iconOffset += screenBounds.width + ICON_GAP;
		}
		if (legoIDButtonGUIObject != null && showSignInButton) {
			legoIDButtonGUIObject.monoObject.xOffsetAsPixels = iconOffset;
			legoIDButtonGUIObject.monoObject.PollBounds();
			Rect screenBounds = legoIDButtonGUIObject.screenBounds;
			iconOffset += screenBounds.width + ICON_GAP;
		}
		if (currencyIconGUIObject != null) {
			currencyIconGUIObject.monoObject.xOffsetAsPixels = iconOffset;
			currencyIconGUIObject.monoObject.PollBounds();
			Rect screenBounds = currencyIconGUIObject.screenBounds;
			iconOffset += screenBounds.width + ICON_GAP;
		}
		if (currencyTextObj != null) {
			currencyTextObj.xOffsetAsPixels = iconOffset;
			currencyTextObj.PollBounds();
			int currency = Facades<PlayerDataFacade>.Instance.getCurrency();
			// The label is moved before its text changes, so only its left edge depends on the
			// elements before it.
			currencyTextObj.textid = currency.ToString();
			currencyTextObj.PollTextProperties();

			Rect screenBounds = currencyTextObj._object.screenBounds;
			iconOffset += screenBounds.width + ICON_GAP;
		}
	}

	public bool isVisible {
		get { return barVisibilityGroup.isVisible; }
		set { barVisibilityGroup.isVisible = value; }
	}

	public string titleText {
		get { return titleTextObj.textid; }
		set {
			titleTextObj.textid = value;
			titleTextObj.PollTextProperties();
		}
	}
}
