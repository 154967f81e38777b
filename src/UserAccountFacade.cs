/*
 * Routes user account work for the game: the constructor registers the facade, merges the
 * "UserAccount" XML resource into this neuron and caches callback neurons found among its
 * children. Commands arrive as direct calls or as named messages through onMessage. Each command
 * checks GameFacade.DO_ENABLE_SIGN_IN and its callback, then forwards to LEGOIDFacade or a
 * ConfiguredRequest when the account type is GOOGLEPLAY. Result messages update _isSignedIn and
 * are passed on to the matching callback neuron. The class also runs a rate-app prompt whose flags
 * persist in local save data, and shows native dialogs through ExternalMessageHandler, turning off
 * GUI interactivity until EndExternalUIAction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DeepThought;

public class UserAccountFacade : Neuron
{
    /// <summary>
    /// Message names matched in onMessage; VALIDATION_RESULT is also the name of the child that
    /// OnRedeemCodeComplete reads its number from.
    /// </summary>
    public const string USER_SIGNED_IN = "USER_SIGNED_IN";
    public const string USER_NOT_SIGNED_IN = "USER_NOT_SIGNED_IN";
    public const string SIGNIN_SUCCESS = "SIGNIN_SUCCESS";
    public const string SIGNIN_FAIL = "SIGNIN_FAIL";
    public const string SIGNOUT_SUCCESS = "SIGNOUT_SUCCESS";
    public const string SIGNOUT_FAIL = "SIGNOUT_FAIL";
    public const string REGISTER_ACCOUNT_SUCCESS = "REGISTER_ACCOUNT_SUCCESS";
    public const string REGISTER_ACCOUNT_FAIL = "REGISTER_ACCOUNT_FAIL";
    public const string VALIDATION_RESULT = "ValidationResult";
    public const string SAVE_STATE_SUCCESS = "SAVE_STATE_SUCCESS";
    public const string SAVE_STATE_FAIL    = "SAVE_STATE_FAIL";
    public const string LOAD_STATE_SUCCESS = "LOAD_STATE_SUCCESS";
    public const string LOAD_STATE_FAIL    = "LOAD_STATE_FAIL";

    /// <summary>
    /// Section and keys for the rate-app flags in local save data; SaveRateKey stores the string
    /// "true" under each key, and a missing key reads as false.
    /// </summary>
    private const string UA_RATE_SECTION = "userAccountRateApp";
    private const string UA_RATE_SHOWN = "shownOnce";
    private const string UA_RATE_CANCELLED = "userCancelled";
    private const string UA_RATE_RATED = "userHasRated";

    /// <summary>
    /// Only this value leads to backend calls in the methods below; every command tests for it
    /// before calling LEGOIDFacade or creating a ConfiguredRequest.
    /// </summary>
    private EUserAccountType _userAccountType = EUserAccountType.GOOGLEPLAY;
    /// <summary>
    /// Set true by OnUserSignedIn and OnSignInSuccess, and false by OnUserNotSignedIn, OnSignInFail
    /// and OnSignOutSuccess; OnSignOutFail leaves it as it was.
    /// </summary>
    private bool _isSignedIn = false;
    /// <summary>
    /// Each callback is resolved once in the constructor and stays null when the XML has no child
    /// of that name, in which case its command logs an error and returns.
    /// </summary>
    private Neuron _checkSignInCallback = null;
    private Neuron _signInCallback = null;
    private Neuron _signOutCallback = null;
    private Neuron _registerNewAccountCallback = null;
    private Neuron _addFriendCallback = null;
    private Neuron _listFriendsCallback = null;
    private Neuron _saveStateCallback = null;
    private Neuron _loadStateCallback = null;
    private Neuron _validateCodeCallback = null;
    /// <summary>
    /// ListFriends and AddFriend store the request they just executed here, and each call replaces
    /// the previous one.
    /// </summary>
    private ConfiguredRequest _friendshipListRequest = null;
    private ConfiguredRequest _requestFriendshipRequest = null;
    /// <summary>
    /// Set by RateApp and read later by DoRateApp when the user accepts, so the URL has to outlive
    /// the RateApp call.
    /// </summary>
    private string _rateUrlVal = string.Empty;

    public UserAccountFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
    {
        // Registers before the XML is merged, so Facades<UserAccountFacade> returns this instance
        // from here on.
        Facades<UserAccountFacade>.Register(this);
        NeuronFactoryStore.add<LEGOIDFacade>("LEGOIDFacade");

        // Load the XML from a resource for convenience. 
        LoadXMLFromResources();

        _checkSignInCallback = GetCallback("checkSignInCallback");
        _signInCallback = GetCallback("signInCallback");
        _signOutCallback = GetCallback("signOutCallback");
        _registerNewAccountCallback = GetCallback("registerNewAccountCallback");
        _addFriendCallback = GetCallback("addFriendCallback");
        _listFriendsCallback = GetCallback("listFriendsCallback");
        _saveStateCallback = GetCallback("saveStateCallback");
        _loadStateCallback = GetCallback("loadStateCallback");
        _validateCodeCallback = GetCallback("validateCodeCallback");
    }

    #region Neuron Refs
    /// <summary>
    /// Read-only access to the cached callback refs; they cannot be replaced after construction.
    /// </summary>
    public Neuron checkSignInCallback
    {
        get { return _checkSignInCallback; }
    }

    public Neuron signInCallback
    {
        get { return _signInCallback; }
    }

    public Neuron signOutCallback
    {
        get { return _signOutCallback; }
    }

    public Neuron registerNewAccountCallback
    {
        get { return _registerNewAccountCallback; }
    }

    public Neuron addFriendCallback
    {
        get { return _addFriendCallback; }
    }

    public Neuron listFriendsCallback
    {
        get { return _listFriendsCallback; }
    }

    public Neuron saveStateCallback
    {
        get { return _saveStateCallback; }
    }

    public Neuron loadStateCallback
    {
        get { return _loadStateCallback; }
    }

    public Neuron validateCodeCallback
    {
        get { return _validateCodeCallback; }
    }
    #endregion

    #region XML
    /// <summary>
    /// Returns the child's NeuronRef rather than the child itself, so messages reach whatever
    /// neuron the XML child refers to; a missing child gives null.
    /// </summary>
    private Neuron GetCallback(string name)
    {
        Neuron callback = tryGetChild(name);
        return (callback != null) ? callback.NeuronRef : null;
    }

    /// <summary>
    /// If the TextAsset is missing, it only warns and skips the merge, which leaves every callback
    /// null.
    /// </summary>
    private void LoadXMLFromResources()
    {
        var asset = Resources.Load("UserAccount", typeof(TextAsset)) as TextAsset;

        if (asset == null)
        {
            UnityEngine.Debug.LogWarning("UserAccount Facade: Could not find SignIn XML asset.");
            return;
        }

        merge(asset.text);
    }
    #endregion

    #region Message Handling
    /// <summary>
    /// Calls the base handler first, then dispatches on the message name. The upper-case result
    /// names carry outcomes and the lower-case names are commands; INITIALISE_STRING and unknown
    /// names do nothing here.
    /// </summary>
    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        string eventName = messageItem.getName();
        switch (eventName)
        {
            case INITIALISE_STRING:
                break;
            case USER_SIGNED_IN:
                Debug.LogWarning(eventName);
                OnUserSignedIn(messageItem);
                break;
            case USER_NOT_SIGNED_IN:
                Debug.LogWarning(eventName);
                OnUserNotSignedIn(messageItem);
                break;
            case SIGNIN_SUCCESS:
                OnSignInSuccess(messageItem);
                break;
            case SIGNIN_FAIL:
                OnSignInFail(messageItem);
                break;
            case SIGNOUT_SUCCESS:
                OnSignOutSuccess(messageItem);
                break;
            case SIGNOUT_FAIL:
                OnSignOutFail(messageItem);
                break;
            case REGISTER_ACCOUNT_SUCCESS:
                OnRegisterNewAccountSuccess(messageItem);
                break;
            case REGISTER_ACCOUNT_FAIL:
                OnRegisterNewAccountFail(messageItem);
                break;
            case VALIDATION_RESULT:
                OnRedeemCodeComplete(messageItem);
                break;
            case "checkSignIn":
                CheckSignIn();
                break;
            case "signIn":
                SignIn();
                break;
            case "signOut":
                SignOut();
                break;
            case "registerNewAccount":
                RegisterNewAccount();
                break;
            case "addFriend":
                // The friend id is read from the message's "friendId" text child.
                AddFriend(messageItem.getText("friendId"));
                break;
            case "listFriends":
                ListFriends();
                break;
        }
    }
    #endregion

    #region Sign In / Out
    /** Check to see if we have a authenticated user logged in */
    public virtual void CheckSignIn(string authenticationCookie = null)
    {
        // When sign-in is disabled, a USER_NOT_SIGNED_IN message with DOWN_STRING is reported
        // straight away, which clears _isSignedIn and notifies the check callback.
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            OnUserNotSignedIn(Extensions.CreateMessage(USER_NOT_SIGNED_IN, DOWN_STRING));
            return;
        }

        if(_checkSignInCallback == null)
        {
            UnityEngine.Debug.LogError("Check sign in callback not set");
            return;
        }

        CheckJavaScriptCall("CheckSignInJavaScript");

        // Copies the text of the callback's "config" child onto this facade as a new "config"
        // child before the backend check runs.
        var configChild = _checkSignInCallback.tryGetChild("config");
        if(configChild != null)
            this.addChild("config", configChild.Text);

        if(_userAccountType == EUserAccountType.GOOGLEPLAY)
        {
            // Passes this facade and the optional cookie; a null cookie is passed on unchanged.
            Facades<LEGOIDFacade>.Instance.CheckSignedIn(this, authenticationCookie);
        }
    }

    public virtual void OnUserSignedIn(Neuron messageItem)
    {
        _isSignedIn = true;
        if(_checkSignInCallback != null)
        {
            // The callback receives the original message item, not a copy.
            _checkSignInCallback.message(messageItem);
        }
    }

    public virtual void OnUserNotSignedIn(Neuron messageItem)
    {
        _isSignedIn = false;
        if(_checkSignInCallback != null)
        {
            _checkSignInCallback.message(messageItem);
        }
        // Logs even when there is no callback, so the state change is always visible in the log.
        UnityEngine.Debug.LogWarning("UserAccountFacade: User is flagged as 'NOT SIGNED IN'");
    }

    /** Sign in */
    public virtual void SignIn()
    {
        // The disabled path goes through OnSignInFail, so _isSignedIn is cleared and the sign-in
        // callback gets a SIGNIN_FAIL message with DOWN_STRING.
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            OnSignInFail(Extensions.CreateMessage(SIGNIN_FAIL, DOWN_STRING));
            return;
        }

        if(_signInCallback == null)
        {
            UnityEngine.Debug.LogError("Sign in callback not set");
            return;
        }
        Debug.LogWarning("UserAccount Facade - SignIn ...");

        if(_userAccountType == EUserAccountType.GOOGLEPLAY)
        {
            Facades<LEGOIDFacade>.Instance.SignInMobile();
        }
    }

    public virtual void OnSignInSuccess(Neuron successItem)
    {
        _isSignedIn = true;
        if(_signInCallback != null)
        {
            _signInCallback.message(successItem);
        }
    }

    public virtual void OnSignInFail(Neuron failItem)
    {
        _isSignedIn = false;
        if(_signInCallback != null)
        {
            _signInCallback.message(failItem);
        }
    }

    /** Sign out */
    public virtual void SignOut()
    {
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            // When sign-in is disabled, SIGNOUT_FAIL is reported, which leaves _isSignedIn
            // unchanged.
            OnSignOutFail(Extensions.CreateMessage(SIGNOUT_FAIL, DOWN_STRING));
            return;
        }

        if(_signOutCallback == null)
        {
            UnityEngine.Debug.LogError("Sign out callback not set");
            return;
        }

        CheckJavaScriptCall("SignOutJavaScript");
    }

    public virtual void OnSignOutSuccess(Neuron successItem)
    {
        _isSignedIn = false;
        if(_signOutCallback != null)
        {
            _signOutCallback.message(successItem);
        }
    }

    /// <summary>
    /// Unlike the other result handlers, this one does not touch _isSignedIn.
    /// </summary>
    public virtual void OnSignOutFail(Neuron failItem)
    {
        if(_signOutCallback != null)
        {
            _signOutCallback.message(failItem);
        }
    }
    #endregion

    #region Register New Account
    /** Register a NEW account and open the signin page */
    public virtual void RegisterNewAccount()
    {
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            // Reports REGISTER_ACCOUNT_FAIL when disabled; the register handlers below only
            // forward messages and do not change _isSignedIn.
            OnRegisterNewAccountFail(Extensions.CreateMessage(REGISTER_ACCOUNT_FAIL, DOWN_STRING));
            return;
        }

        if(_registerNewAccountCallback == null)
        {
            UnityEngine.Debug.LogError("Register new account callback not set");
            return;
        }

        CheckJavaScriptCall("RegisterNewAccountJavaScript");
    }

    public virtual void OnRegisterNewAccountSuccess(Neuron successItem)
    {
        if(_registerNewAccountCallback != null)
        {
            _registerNewAccountCallback.message(successItem);
        }
    }

    public virtual void OnRegisterNewAccountFail(Neuron failItem)
    {
        if(_registerNewAccountCallback != null)
        {
            _registerNewAccountCallback.message(failItem);
        }
    }
    #endregion

    #region App Rating
    /// <summary>
    /// ShowNow skips the shown and cancelled checks, ShowOnce stops after the first display, and
    /// ShowUntilCancelled stops after the user cancels; every type stops once the user has rated.
    /// </summary>
    public enum RateAppType { ShowNow, ShowOnce, ShowUntilCancelled };

    /** Show a dialog promting the user to rate this game */
    public void RateApp(string titleId, string messageId, string okId, string cancelId, RateAppType rateType)
    {
        // Example: with ShowOnce and "shownOnce" saved as "true", the switch returns before the
        // URL lookup; with ShowNow, only the rated flag can stop the prompt.
        bool alreadyRated = CheckRateSaveKey(UA_RATE_RATED);
        if(alreadyRated)
            return;

        switch(rateType)
        {
            case RateAppType.ShowOnce:
                {
                    bool hasBeenShown = CheckRateSaveKey(UA_RATE_SHOWN);
                    if(hasBeenShown)
                        return;
                    break;
                }

            case RateAppType.ShowUntilCancelled:
                {
                    bool wasCancelled = CheckRateSaveKey(UA_RATE_CANCELLED);
                    if(wasCancelled)
                        return;
                    break;
                }
        }

        // Reset on every call so an earlier URL cannot be used when the "rateUrl" child is missing
        // or yields no value.
        _rateUrlVal = string.Empty;
        Neuron rateUrl = tryGetChild("rateUrl");
        if(rateUrl != null)
        {
            rateUrl.GetRefValue(out _rateUrlVal);
        }

        // Returns before the shown flag is saved, so a ShowOnce prompt can still appear later once
        // a URL is configured.
        if(_rateUrlVal == string.Empty)
        {
            UnityEngine.Debug.LogWarning("No rating url specified for this platform");
            return;
        }

        // The shown flag is saved before the dialog appears, so ShowOnce counts the prompt as
        // shown whichever button the user presses.
        SaveRateKey(UA_RATE_SHOWN);
        ShowUserNotification(titleId, messageId, okId, DoRateApp, cancelId, DoNotRateApp);
    }

    /// <summary>
    /// Saves the rated flag before opening the URL, so later RateApp calls return at the first
    /// check.
    /// </summary>
    private void DoRateApp()
    {
        SaveRateKey(UA_RATE_RATED);
        Application.OpenURL(_rateUrlVal);
    }

    private void DoNotRateApp()
    {
        SaveRateKey(UA_RATE_CANCELLED);
    }

    /// <summary>
    /// Only the exact string "true" counts; a missing value or any other text gives false.
    /// </summary>
    private bool CheckRateSaveKey(string key)
    {
        string data = SaveDataFacade.GetLocalSaveData(UA_RATE_SECTION, key);
        // ensure this returns true/false in case of tostring mismatch over platform
        return (data == "true") ? true : false;
    }

    private void SaveRateKey(string key)
    {
        SaveDataFacade.SetLocalSaveData(UA_RATE_SECTION, key, "true");
    }
    #endregion

    #region Save / Load
    /** Save state to the account server */
    public virtual void SaveState()
    {
        // When disabled, returns silently without notifying the callback, unlike the sign-in,
        // sign-out and register paths; LoadState, ListFriends, AddFriend and RedeemCode behave the
        // same way.
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            return;
        }

        if ( _saveStateCallback == null )
        {
            UnityEngine.Debug.LogError("Save State callback not set");
            return;
        }

        if ( _userAccountType == EUserAccountType.GOOGLEPLAY )
        {
            // The callback's "saveData" ref is cast with as, so a ref of another type reaches
            // LEGOIDFacade as null.
            Facades<LEGOIDFacade>.Instance.SaveState(_saveStateCallback.getNeuronRef("saveData") as SaveDataFacade, _saveStateCallback);
        }
        CheckJavaScriptCall("SaveState");
    }

    /** Load state from the account server */
    public virtual void LoadState()
    {
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            return;
        }

        if ( _loadStateCallback == null )
        {
            UnityEngine.Debug.LogError("Load State callback not set");
            return;
        }
        
        if ( _userAccountType == EUserAccountType.GOOGLEPLAY )
        {
            // Mirrors SaveState, using the load callback's own "saveData" ref and the load
            // callback as the result target.
            Facades<LEGOIDFacade>.Instance.LoadState(_loadStateCallback.getNeuronRef("saveData") as SaveDataFacade, _loadStateCallback);
        }
        CheckJavaScriptCall("LoadState");
    }
    #endregion

    #region Add / List Friends
    /** Get the friends list of the current user */
    public virtual void ListFriends()
    {
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            return;
        }

        if ( _listFriendsCallback == null )
        {
            UnityEngine.Debug.LogError("List friends callback not set");
            return;
        }

        if ( _userAccountType == EUserAccountType.GOOGLEPLAY )
        {
            // The friendship list request takes no arguments and reports to the list-friends
            // callback.
            _friendshipListRequest = new ConfiguredRequest(_listFriendsCallback, "getFriendshipList", new string[0]);
            _friendshipListRequest.execute();
        }
        CheckJavaScriptCall("ListFriendsJavaScript");
    }

    /** Add a friend */
    public virtual void AddFriend(string friendId)
    {
        if(!GameFacade.DO_ENABLE_SIGN_IN)
        {
            return;
        }

        if(_addFriendCallback == null)
        {
            UnityEngine.Debug.LogError("Add friend callback not set");
            return;
        }

        if( _userAccountType == EUserAccountType.GOOGLEPLAY )
        {
            // The friend id is the only argument of the request.
            _requestFriendshipRequest = new ConfiguredRequest(_addFriendCallback, "requestFriendship", new string[]{ friendId });
            _requestFriendshipRequest.execute();
        }
        CheckJavaScriptCall("AddFriendJavaScript");
    }
    #endregion

    #region Validate Code
    public virtual void RedeemCode(string codeToRedeem )
    {
        if ( !GameFacade.DO_ENABLE_SIGN_IN )
        {
            return;
        }

        if ( _userAccountType == EUserAccountType.GOOGLEPLAY )
        {
            // The validate callback is passed as it is; this method does not check it for null.
            Facades<LEGOIDFacade>.Instance.RedeemCode(codeToRedeem, _validateCodeCallback);
        }
    }

    public virtual void OnRedeemCodeComplete(Neuron message)
    {
        // Reads the child's Number and truncates it to an int; for example 2.0 becomes 2. The
        // result is only logged.
        int redeemCodeResult = (int)message.getChild(VALIDATION_RESULT).Number;
        Debug.Log("UserAccountFacade: Redeem Code validation result ["+redeemCodeResult+"]");
    }
    #endregion

    #region External Native Communication
    /** In mobile we don't need to do anything */
    private void CheckJavaScriptCall(string nodeName)
    {
        // noop
    }

    /** Cross-Platform native dialog support */
    public void ShowUserNotification(string title, string message, string okButton, UserNotificationCallback okCallback)
    {
        // Single-button form: ShowUserNotificationImpl clears the refuse slot because no cancel
        // button or callback is given.
        ShowUserNotificationImpl("ShowSingleButtonDialog", title, message, okButton, okCallback);
    }

    public void ShowUserNotification(string title, string message, string okButton, UserNotificationCallback okCallback, string cancelButton, UserNotificationCallback cancelCallback)
    {
        ShowUserNotificationImpl("ShowDualButtonDialog", title, message, okButton, okCallback, cancelButton, cancelCallback);
    }

    /// <summary>
    /// The four progress strings are inserted into the text that ShowProgressNotification builds.
    /// </summary>
    public struct ProgressInfo{
        public string localProgress;
        public string localPoints;
        public string legoProgress;
        public string legoPoints;
        public ProgressInfo(string localProgress_,string localPoints_,string legoProgress_,string legoPoints_)
        {
            localProgress = localProgress_;
            localPoints = localPoints_;
            legoProgress = legoProgress_;
            legoPoints = legoPoints_;
        }
    }

    /// <summary>
    /// The accept label comes from the acceptButton key, but the refuse label always comes from the
    /// "QuestionPopUp.LEGOIDSave" key.
    /// </summary>
    public void ShowProgressNotification(string title, string message, string acceptButton, UserNotificationCallback acceptCallback, UserNotificationCallback cancelCallback, ProgressInfo progressInfo) {
        
        // Set local iOS variables
        ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = acceptCallback;
        ExternalMessageHandler.Instance.userNotificationCallback_accept.name = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(acceptButton);
        
        ExternalMessageHandler.Instance.userNotificationCallback_refuse.callback = cancelCallback;
        ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = Facades<LocalisationFacade>.Instance.GetStringOrEmpty("QuestionPopUp.LEGOIDSave");

        // Example: with message text "Keep progress?", prompt labels "Local" and "Account", and
        // values "40%", "120", "75%", "300", the text becomes "Keep progress? Local: 40% (120HP)
        // Account: 75% (300HP)".
        message = String.Format(
            "{0} {1}: {2} ({3}HP) {4}: {5} ({6}HP)",
            Facades<LocalisationFacade>.Instance.GetStringOrEmpty(message),
            Facades<LocalisationFacade>.Instance.GetString("SaveFlow.Prompt4_LOCAL"),
            progressInfo.localProgress,
            progressInfo.localPoints,
            Facades<LocalisationFacade>.Instance.GetString("SaveFlow.Prompt4_LEGOID"),
            progressInfo.legoProgress,
            progressInfo.legoPoints
        );
        
        
        BeginExternalUIAction(string.Empty, Facades<LocalisationFacade>.Instance.GetStringOrEmpty(title),message);
                
    }

    
    /// <summary>
    /// Both refuseButton and refuseCallback are needed for two buttons; if either is null, the
    /// refuse slot is cleared so a callback from an earlier dialog cannot fire.
    /// </summary>
    private void ShowUserNotificationImpl(string jsScriptName, string title, string message, string acceptButton, UserNotificationCallback acceptCallback, string refuseButton = null, UserNotificationCallback refuseCallback = null)
    {
        ExternalMessageHandler.Instance.userNotificationCallback_accept.callback = acceptCallback;
        // Button labels reach the handler only through these name fields, because ShowAlert
        // receives just the title and the message.
        ExternalMessageHandler.Instance.userNotificationCallback_accept.name = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(acceptButton);

        if (refuseCallback == null || refuseButton == null)
        {
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.callback = null;
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = null;
            BeginExternalUIAction(string.Empty, Facades<LocalisationFacade>.Instance.GetStringOrEmpty(title), Facades<LocalisationFacade>.Instance.GetStringOrEmpty(message), Facades<LocalisationFacade>.Instance.GetStringOrEmpty(acceptButton));
        }
        else
        {
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.callback = refuseCallback;
            ExternalMessageHandler.Instance.userNotificationCallback_refuse.name = Facades<LocalisationFacade>.Instance.GetStringOrEmpty(refuseButton);
            BeginExternalUIAction(string.Empty, Facades<LocalisationFacade>.Instance.GetStringOrEmpty(title), Facades<LocalisationFacade>.Instance.GetStringOrEmpty(message), Facades<LocalisationFacade>.Instance.GetStringOrEmpty(acceptButton), Facades<LocalisationFacade>.Instance.GetStringOrEmpty(refuseButton));
        }
    }

    /// <summary>
    /// args must hold at least two strings, the title first and then the message; anything after
    /// them is not used by ShowAlert.
    /// </summary>
    static public void BeginExternalUIAction(string fn, params object[] args)
    {
        // In the editor it returns before interactivity is changed, so no dialog opens and the UI
        // stays usable.
        if (Application.isEditor)
        {
            Debug.Log("Skipping dialog on unsupported platform");
            return;
        }

        // Disable UI elements so player can't press buttons whilst waiting for dialog
        Facades<GUILayoutFacade>.Instance.interactive = false;
        
        Debug.Log("ExternalMessageHandler.Instance = "+ExternalMessageHandler.Instance);
        if (args == null) {
            Debug.LogError("args is null!");
            return;
        }
        if (args.Length < 2) {
            Debug.LogError("Not enough arguments");
            return;
        }
        
        // Each argument is cast to string, so a non-string value throws InvalidCastException.
        ExternalMessageHandler.Instance.ShowAlert((string)args[0], (string)args[1]);
    }

    /// <summary>
    /// Must be called once the dialog has finished, or the GUI stays non-interactive; this class
    /// never calls it itself.
    /// </summary>
    static public void EndExternalUIAction()
    {
        // Re-enable UI elements now that can accept user input again
        Debug.Log("Re-enabling UI interactivity");
        Facades<GUILayoutFacade>.Instance.interactive = true;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Shows the last state set by the result handlers, not a live query to the backend.
    /// </summary>
    public bool isSignedIn
    {
        get { return _isSignedIn; }
    }
    #endregion
}
