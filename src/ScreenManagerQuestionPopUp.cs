/*
 * Drives one shared pop-up screen that shows a different question or message for each
 * QuestionPopUpType. The type and a reward count are static, so callers can set them before the
 * screen exists. setNextPopUpType re-applies text and buttons at once when an instance is live;
 * otherwise onShow applies them. setText fills the labels, setButtons picks the visible panel,
 * logos and buttons, and UnsetButtonsAndText blanks everything on hide. The button handlers act on
 * the current type and usually close the pop-up with FlowFacade.GoBack.
 */
using UnityEngine;


public class ScreenManagerQuestionPopUp : ScreenManagerBase
{
	/// <summary>
	/// Set in initialise and cleared when the object is destroyed, so the static methods check it
	/// for null before use.
	/// </summary>
	private static ScreenManagerQuestionPopUp _instance;
	public static ScreenManagerQuestionPopUp Instance { get { return _instance; } }
	private void OnDestroy() { _instance = null; }
	
    /// <summary>
    /// Static so the chosen type lasts between shows and can be set while no screen exists.
    /// </summary>
    private static QuestionPopUpType popUpType = QuestionPopUpType.DO_YOU_WANT_TO_EQUIP;
    /// <summary>
    /// Put in place of "[points]" in the redeem-code success message.
    /// </summary>
    public static int heroPointsGained = 0;
    
    private VisibilityGroup labelAndInput;
    private VisibilityGroup labelOnly;
    private ButtonManager cancelButton;
    private ButtonManager submitButton;
    private ButtonManager okButton;

    private GUIEd_Object submitButtonLabel;
    private GUIEd_Object okButtonLabel;
    private GUIEd_Object cancelButtonLabel;
    private GUIEd_Object titleLabelTextObj;
    private GUIEd_Object labelAndInputTextObj;
    private GUIEd_Object labelAndInputInputTextObj;
    private GUIEd_Object labelOnlyTextObj ;
    private GUIEd_Object legoIDLogo;
    private GUIEd_Object laptopLogo;
	
    private GUIEd_Object legoIDProgressLabel;
    private GUIEd_Object localProgressLabel;
    private GUIEd_Object legoIDPointsLabel;
    private GUIEd_Object localPointsLabel;
    private GUIEd_Object legoIDPointsIcon;
    private GUIEd_Object localPointsIcon;

    /// <summary>
    /// Resource names loaded onto the two logos for WHICH_PROGRESS; UnsetButtonsAndText swaps both
    /// back to the base black texture.
    /// </summary>
    private const string LEGO_ID_IMAGE_RESOURCE_LOCATION = "legoIdBtn";
    private const string LAPTOP_IMAGE_RESOURCE_LOCATION = "laptop";

	public static void setNextPopUpType( QuestionPopUpType nextPopUpType )
    {
        popUpType = nextPopUpType;

        if ( _instance != null )
        {
            _instance.setText();
            _instance.setButtons();
        }
    }
	
	/// <summary>
	/// Does nothing when no instance exists, so a value sent before the screen is initialised is
	/// lost.
	/// </summary>
	public static void setCustomText( QuestionPopUpText text, string value )
	{
        if ( _instance != null )
        {
            _instance.setCustomTextValue( text, value );
        }
    }
	
	protected override void initialise()
	{
        _instance = this;
        
		labelAndInput = new VisibilityGroup ( _screen.GetGUIObject("contentPanel/labelAndInput") );
		labelOnly = new VisibilityGroup ( _screen.GetGUIObject("contentPanel/labelOnly") );
		
		cancelButton = new ButtonManager( _screen.GetGUIObject("RefuseButton") );
		submitButton = new ButtonManager( _screen.GetGUIObject("AcceptButton") );
		okButton = new ButtonManager( _screen.GetGUIObject("OkButton") );

        titleLabelTextObj = _screen.GetGUIObject("contentPanel/innerImagePanel/innerPanelTitleBar/TitleLabel");
        labelAndInputTextObj = _screen.GetGUIObject("contentPanel/labelAndInput/Label");
        labelAndInputInputTextObj = _screen.GetGUIObject("contentPanel/labelAndInput/codeEntryBG/inputTextArea/InputTextField/Text");
		labelOnlyTextObj = _screen.GetGUIObject("contentPanel/labelOnly/Label");
		legoIDLogo = _screen.GetGUIObject("contentPanel/LEGOID");
		laptopLogo = _screen.GetGUIObject("contentPanel/laptop"); 
		
		legoIDProgressLabel = _screen.GetGUIObject("contentPanel/labelAndInput/LEGOidProgress");
        localProgressLabel = _screen.GetGUIObject("contentPanel/labelAndInput/LocalProgress");
        legoIDPointsLabel = _screen.GetGUIObject("contentPanel/labelAndInput/LEGOidPoints");
        localPointsLabel = _screen.GetGUIObject("contentPanel/labelAndInput/LocalPoints");
        legoIDPointsIcon = _screen.GetGUIObject("contentPanel/labelAndInput/heroPointsLEGOid");
        localPointsIcon = _screen.GetGUIObject("contentPanel/labelAndInput/heroPointsLocal");

        submitButtonLabel = _screen.GetGUIObject("AcceptButton/Label");
        okButtonLabel = _screen.GetGUIObject("OkButton/Label");
        cancelButtonLabel = _screen.GetGUIObject("RefuseButton/Label");
		
		// Objects are fetched before base.initialise; UnsetButtonsAndText then runs so the screen
		// starts blank with all three buttons disabled.
		base.initialise();
		UnsetButtonsAndText();
	}

	protected override void onShow()
    {
		// Re-applies the stored type each time the pop-up opens, because the type may have changed
		// while it was hidden.
		setText();
		setButtons();
        if ( GUISounds.Instance != null )
        {
            GUISounds.Instance.PlaySound("gui_navigate");
        }
    }
    
    private void OnRefresh ()
    {
        setButtons();
    }

    public bool isShowing()
	{
		return isVisible;
    }

	/// <summary>
	/// Overridden with an empty body so the base class's fade-in does not run for this pop-up.
	/// </summary>
	protected override void showFadeIn()
	{
	}
 
    protected override void onHide()
    {
        UnsetButtonsAndText();
    }
	
	
	/// <summary>
	/// Results of the default branch: WAITING hides both panels and all three buttons.
	/// SIDEKICK_REQUEST shows the label-and-input panel with accept and cancel.
	/// DO_YOU_WANT_TO_EQUIP shows the label-only panel with accept and cancel. Any other type shows
	/// the label-only panel with only the OK button. The logos and progress labels appear only for
	/// WHICH_PROGRESS.
	/// </summary>
	public void setButtons()
	{
        bool showingTextInput = popUpType == QuestionPopUpType.SIDEKICK_REQUEST;
        bool showingAcceptOrCancel = popUpType == QuestionPopUpType.SIDEKICK_REQUEST || popUpType == QuestionPopUpType.DO_YOU_WANT_TO_EQUIP;
        
        bool waitingOnLEGOIDResponse = (popUpType == QuestionPopUpType.WAITING);

		switch ( popUpType )
		{
		// WHICH_PROGRESS reuses the label-and-input panel to show the two save choices, with
		// accept and cancel as the two picks.
		case QuestionPopUpType.WHICH_PROGRESS:
			labelAndInput.isVisible = true;
			labelOnly.isVisible = false;
			
			okButton.enableDisable( false );
			submitButton.enableDisable( true );
			cancelButton.enableDisable( true );
			
			ScreenManagerBase.changeGUIObjectTexture(legoIDLogo, LEGO_ID_IMAGE_RESOURCE_LOCATION);
			ScreenManagerBase.changeGUIObjectTexture(laptopLogo, LAPTOP_IMAGE_RESOURCE_LOCATION);
			
			legoIDLogo.isVisible = true;
			laptopLogo.isVisible = true;
			
			legoIDProgressLabel.isVisible = true;
			localProgressLabel.isVisible = true;
			legoIDPointsLabel.isVisible = true;
			localPointsLabel.isVisible = true;
			legoIDPointsIcon.isVisible = true;
			localPointsIcon.isVisible = true;
			break;
		default:
			labelAndInput.isVisible =  ( waitingOnLEGOIDResponse == false ) && showingTextInput;
			labelOnly.isVisible     =  ( waitingOnLEGOIDResponse == false ) && showingTextInput == false;
			
			okButton.enableDisable( waitingOnLEGOIDResponse == false && showingAcceptOrCancel == false );
			submitButton.enableDisable( waitingOnLEGOIDResponse == false && showingAcceptOrCancel == true );
			cancelButton.enableDisable( waitingOnLEGOIDResponse == false && showingAcceptOrCancel == true );

			legoIDLogo.isVisible = false;
			laptopLogo.isVisible = false;
			
            legoIDProgressLabel.isVisible = false;
			localProgressLabel.isVisible = false;
			legoIDPointsLabel.isVisible = false;
			localPointsLabel.isVisible = false;
			legoIDPointsIcon.isVisible = false;
			localPointsIcon.isVisible = false;			
			break;
		}
	}

	private void UnsetButtonsAndText()
	{
		// Does nothing until initialise has fetched the objects, so an early call cannot reach
		// null fields.
		if( labelAndInput == null ) return;
		
		labelAndInput.isVisible = false;
		labelOnly.isVisible = false;
		
		okButton.enableDisable( false );
		submitButton.enableDisable( false );
		cancelButton.enableDisable( false );
		
		// Each label is set to a single space and polled after the change.
		titleLabelTextObj.textid = " ";
		titleLabelTextObj.PollTextProperties();
		labelOnlyTextObj.textid = " ";
		labelOnlyTextObj.PollTextProperties();
		submitButtonLabel.textid = " ";
		submitButtonLabel.PollTextProperties();
		labelAndInputTextObj.textid = " ";
		labelAndInputTextObj.PollTextProperties();
		labelAndInputInputTextObj.textid = " ";
		labelAndInputInputTextObj.PollTextProperties();

		// Both logos get the black texture so the progress images do not carry over into the next
		// type.
		Texture2D texture = Resources.Load( BLACK_TEXTURE_RESOURCES_LOCATION ) as Texture2D;
		ScreenManagerBase.changeGUIObjectTexture(legoIDLogo, texture);
		ScreenManagerBase.changeGUIObjectTexture(laptopLogo, texture);
	}

	public void setText()
	{	
        // The default button labels are set first so each case overrides only what differs;
        // DO_YOU_WANT_TO_EQUIP, for example, relabels the submit button with the OK string.
        cancelButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/CancelButton");
		submitButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SubmitButton");
		
		// Objects that a case leaves alone keep their earlier text: WAITING sets only the title,
		// and types without a case here set nothing beyond the two button labels.
		switch ( popUpType )
        {
        case QuestionPopUpType.DO_YOU_WANT_TO_EQUIP:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/DoYouWantToEquipTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/DoYouWantToEquipBody");
            submitButtonLabel.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/OkButton");
            break;
        case QuestionPopUpType.REDEEM_CODE_FAIL:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/RedeemCodeTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/RedeemCodeFailBody");
            break;
        case QuestionPopUpType.REDEEM_CODE_SUCESS:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/RedeemCodeTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/RedeemCodeSucessBody").Replace("[points]", heroPointsGained.ToString());
            break;
         case QuestionPopUpType.SIDEKICK_REQUEST:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickTitle");
	        labelAndInputTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickRequestBody");
	        labelAndInputInputTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickCodeField");
	        break;
        case QuestionPopUpType.SIDEKICK_REQUEST_FAIL:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickFailBody");
            break;
        case QuestionPopUpType.SIDEKICK_REQUEST_SUCESS:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SidekickSucessBody");
            break;
        case QuestionPopUpType.SIGN_IN_FAIL:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SignInTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SignInFailBody");
            break;
        case QuestionPopUpType.SIGN_IN_SUCESS:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SignInTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/SignInSucessBody");
            break;
        case QuestionPopUpType.COMING_SOON:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/ComingSoonTitle");
	        labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/ComingSoonBody");
            break;    
        case QuestionPopUpType.WAITING:
            titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/PleaseWaitTitle");
			break;
		 case QuestionPopUpType.WHICH_PROGRESS:
			// These values become the text as they are, without the localisation lookup used by
			// the other cases.
			titleLabelTextObj.textid = "WhichProgressTitle";
			labelAndInputTextObj.textid = "SaveGameChoice";
			submitButtonLabel.textid = "LEGOIDSave";
			cancelButtonLabel.textid = "LocalSave";
			break;

		case QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP:
			titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle");
			labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/UnableToConnectBody");
			break;
		case QuestionPopUpType.UNABLE_TO_CONNECT_TO_SHOP_GOOGLE_NOT_SIGNED_IN:
			titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/UnableToConnectTitle_GooglePlay");
			labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/UnableToConnectBody_GooglePlay");
			break;
			
		case QuestionPopUpType.PURCHASE_SUCCESSFUL:
			titleLabelTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/PurchaseSuccessTitle");
			labelOnlyTextObj.textid = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp/PurchaseSuccessBody");
			break;
        }
        
        // All six text objects are polled whichever case ran, so the button labels and the hidden
        // panel are updated too.
        titleLabelTextObj.PollTextProperties();
		labelOnlyTextObj.PollTextProperties();
        submitButtonLabel.PollTextProperties();
        cancelButtonLabel.PollTextProperties();
		labelAndInputTextObj.PollTextProperties();
		labelAndInputInputTextObj.PollTextProperties();
    }
	
	private void setCustomTextValue( QuestionPopUpText text, string value )
	{
        // Only the four WHICH_PROGRESS labels can be set; any other value is ignored.
        switch (text)
		{
        case QuestionPopUpText.LOCAL_PROGRESS:
            localProgressLabel.textid = value;
            localProgressLabel.PollTextProperties();
            break;
        case QuestionPopUpText.LEGOID_PROGRESS:
            legoIDProgressLabel.textid = value;
            legoIDProgressLabel.PollTextProperties();
            break;
        case QuestionPopUpText.LOCAL_POINTS:
            localPointsLabel.textid = value;
            localPointsLabel.PollTextProperties();
            break;
        case QuestionPopUpText.LEGOID_POINTS:
            legoIDPointsLabel.textid = value;
            legoIDPointsLabel.PollTextProperties();
            break;
		}
	}

    public void OnTextEntered()
    {
    }
    
    public void OnOkPressed()
    {
        // Presses are ignored while the pop-up is hidden.
        if ( isVisible == false )
        {
            return;
        }
        OnBackButtonRelease();
        // The pop-up closes first. For PURCHASE_SUCCESSFUL the flow then moves to the save screen,
        // which follows "Upgrade" after saving in low-memory mode and otherwise goes back.
        Facades<FlowFacade>.Instance.GoBack( string.Empty );
        
        if (popUpType == QuestionPopUpType.PURCHASE_SUCCESSFUL)
		{
            ScreenManagerSavingScreen.PostSaveLink = GameFacade.IS_LOW_MEMORY_MODE ? "Upgrade" : null;
            Facades<FlowFacade>.Instance.FollowLink("SaveGame");
		}
	}
    
    public void OnAcceptPressed()
    {
        OnSelectButtonRelease();
        // With any type other than these three, accept only releases the select button.
        switch ( popUpType )
        {
        case QuestionPopUpType.SIDEKICK_REQUEST:
            // The entered code is passed upper-cased to AllyManager. The type then switches to the
            // success message, and onShow redraws the open pop-up with that text and the OK button
            // without leaving the screen.
            AllyManager.Instance.generateFakeTestingFriend( labelAndInputInputTextObj.textid.ToUpper() );
            popUpType = QuestionPopUpType.SIDEKICK_REQUEST_SUCESS;
            setText();
            onShow();
            break;
        case QuestionPopUpType.DO_YOU_WANT_TO_EQUIP:
            ScreenManagerCustomiseHero.Instance.OnEquipPressed();
            Facades<FlowFacade>.Instance.GoBack( string.Empty );
            break;
		case QuestionPopUpType.WHICH_PROGRESS:
			Facades<BrainUserAccountFacade>.Instance.OnSelectLEGOidProgress();
            Facades<FlowFacade>.Instance.GoBack( string.Empty );
            break;
		}
    }
    
    public void OnRefusePressed()
    {
        OnBackButtonRelease();
	    switch ( popUpType )
        {
		// Refuse picks local progress where accept picks the other choice; every type closes the
		// pop-up on refuse.
		case QuestionPopUpType.WHICH_PROGRESS:
			Facades<BrainUserAccountFacade>.Instance.OnSelectLocalProgress();
            Facades<FlowFacade>.Instance.GoBack( string.Empty );
            break;
        case QuestionPopUpType.DO_YOU_WANT_TO_EQUIP:
            ScreenManagerCustomiseHero.Instance.OnCancelEquipPressed();
            Facades<FlowFacade>.Instance.GoBack( string.Empty );
            break;
            default:
    		Facades<FlowFacade>.Instance.GoBack( string.Empty );
            break;
        }
   }

}
