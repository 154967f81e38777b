/*
 * Coordinates sign-in, loading, saving and code redemption between screens and UserAccountFacade,
 * reacting to message names in onMessage. Screens hand over success and fail callbacks through
 * CheckSignIn, SignIn or RedeemCode. The callbacks sit in one shared pair of fields, so a new call
 * replaces the old pair, and each callback is cleared once it fires. After sign-in the state is
 * loaded from the server. Empty server data makes the client upload local state instead. Matching
 * progress and points adopt the server copy, and any other result asks the player which save to
 * keep, with a confirm step. SaveGame does pre-save tasks and a local save, and uploads only when
 * signed in.
 */
using UnityEngine;

public class BrainUserAccountFacade : DeepThought.Neuron
{
    public delegate void ReturnFunction();

    /// <summary>
    /// Set true by HandleSignedIn and false by HandleNotSignedIn. Read by isSignedIn in the editor
    /// and always by SaveGame.
    /// </summary>
    private bool _signedIn;
    private bool _checkedSignInOnceAlready;
    /// <summary>
    /// Replaced only when a USER_SIGNED_IN message carries a username child. Otherwise the previous
    /// name stays.
    /// </summary>
    private string _playerName = string.Empty;

    /// <summary>
    /// One pending pair shared by the sign-in, load and redeem flows. Each fire is followed by
    /// setting the field to null, so it runs at most once.
    /// </summary>
    private ReturnFunction				_screenCallbackSucess;
    private ReturnFunction				_screenCallbackFail;

    /// <summary>
    /// One-shot save result handler. It fires on SAVE_STATE_SUCCESS or SAVE_STATE_FAIL, or at once
    /// inside SaveGame when not signed in. HandleLoadSuccess points it at OnSavedToNewAccount.
    /// </summary>
    private OnSaveComplete _saveCompleteCallback;
    
    /// <summary>
    /// Server snapshot held from a successful load until the player's choice is applied. LoadGame,
    /// HandleLoadFail and both selection methods set it to null.
    /// </summary>
    private DeepThought.Neuron _server_data;

    /// <summary>
    /// The two compared saves are kept in fields so that the question dialog, which can be reshown,
    /// and the tracking metrics after confirmation can read them.
    /// </summary>
    float localProgress;
    float legoIdProgress;

    float localPoints;
    float legoIdPoints;

    public BrainUserAccountFacade(DeepThought.Neuron parent, DeepThought.CreationParameters parameters)
        : base(parent, parameters)
    {
        Facades<BrainUserAccountFacade>.Register(this);
    }

    public string playerName
    {
        get
        {
            // Returns a placeholder name whenever the player is not signed in, even if _playerName
            // still holds an earlier value.
            if (isSignedIn)
            {
                return _playerName;
            }

            return "NotSignedIn";
        }
    }
    public bool isSignedIn
    {
        get
        {
            // In the editor only the local flag counts. Elsewhere UserAccountFacade decides.
            if (Application.isEditor)
            {
                return _signedIn;
            }

            return Facades<UserAccountFacade>.Instance.isSignedIn;
        }
    }

    public override void onMessage(DeepThought.Neuron messageItem, DeepThought.Neuron resultItem)
    {
        // Base handling runs first. Message names not listed below are ignored here.
        base.onMessage(messageItem, resultItem);

        string messageName = messageItem.getName();

        switch (messageName)
        {
            case "USER_NOT_SIGNED_IN":

                HandleNotSignedIn();
                break;


            case "USER_SIGNED_IN":

                DeepThought.Neuron username = messageItem.getNeuron("username");
                if (username != null)
                {
                    _playerName = username.Text;
                }
                HandleSignedIn();
                break;


            case "LOAD_STATE_SUCCESS":

                HandleLoadSuccess(messageItem.tryGetChild("savedata"));
                break;


            case "LOAD_STATE_FAIL":

                HandleLoadFail();
                break;


            case "SAVE_STATE_SUCCESS":
                // A save message that arrives with no pending callback does nothing. Setting the
                // field to null stops a later message from firing the same callback twice.
                if (_saveCompleteCallback != null)
                {
                    _saveCompleteCallback(true);
                    _saveCompleteCallback = null;
                }
                break;


            case "SAVE_STATE_FAIL":
                if (_saveCompleteCallback != null)
                {
                    _saveCompleteCallback(false);
                    _saveCompleteCallback = null;
                }
                break;


            case "LOADALL_COMPLETE":

                OnPostLoad();

                break;


            case "ValidationResult":

                OnRedeemCodeComplete(messageItem);

                break;
        }
    }

    public void CheckSignIn(ReturnFunction screenCallbackSuccess, ReturnFunction screenCallbackFail)
	{
		// The stored callbacks are fired later by the sign-in and load messages handled in
		// onMessage.
		_screenCallbackSucess = screenCallbackSuccess;
		_screenCallbackFail = screenCallbackFail;

        Facades<UserAccountFacade>.Instance.CheckSignIn(null);
	}

    public void SignIn(ReturnFunction screenCallbackSuccess, ReturnFunction screenCallbackFail)
    {
		_screenCallbackSucess = screenCallbackSuccess;
		_screenCallbackFail = screenCallbackFail;

        Facades<TrackingFacade>.Instance.LogMetric("SignIn");
        Facades<UserAccountFacade>.Instance.SignIn();
    }

    public void SignInFailed()
    {
        // Retries sign-in and shows a notice. Its button fires and clears the pending fail
        // callback.
        Facades<UserAccountFacade>.Instance.SignIn();
        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow.Prompt4_LEGOID", "SaveFlow.Prompt3", "QuestionPopUp.OkButton", OnNotSignedInDialogPressed);
    }

    private void OnNotSignedInDialogPressed()
    {
        if (_screenCallbackFail != null)
        {
            _screenCallbackFail();
            _screenCallbackFail = null;
        }
    }

    public void LoadGame()
    {
        // Drops any stale server snapshot before the local load. OnPostLoad runs when
        // LOADALL_COMPLETE arrives.
        _server_data = null;

        Facades<SaveDataFacade>.Instance.LoadAll();
    }

	public void SaveGame(OnSaveComplete saveCompleteCallback)
	{
        _saveCompleteCallback = saveCompleteCallback;

        // Time.realtimeSinceStartup ignores time scale, so these durations are wall-clock time.
        // The log below is written in every build, not only debug builds.
        float startTime = Time.realtimeSinceStartup;
        Facades<PlayerDataFacade>.Instance.doPreSaveTasks();
        float preSaveTime = Time.realtimeSinceStartup - startTime;

        startTime = Time.realtimeSinceStartup;
        Facades<SaveDataFacade>.Instance.SaveAll();
        float saveTime = Time.realtimeSinceStartup - startTime;

        Debug.Log("BrainUserAccountFacade: Total pre-save time [" + preSaveTime + "], total save time [" + saveTime + "]");

        // Branches on the _signedIn field, not on isSignedIn. When not signed in, the local save
        // counts as success and the callback gets true straight away.
        if (_signedIn)
        {
            Facades<UserAccountFacade>.Instance.SaveState();
        }
        else
        {
            _saveCompleteCallback(true);
            _saveCompleteCallback = null;
        }
	}

    private void OnPostLoad()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Brain UA: OnPostLoad");
        }

        // Incentives are told about the load before the player data is.
        Facades<PlayerIncentiveFacade>.Instance.saveDataLoaded();
        Facades<PlayerDataFacade>.Instance.OnSavedDataLoaded();
    }

    private void HandleLoadSuccess(DeepThought.Neuron server_data)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("BrainUserAccountFacade: Loaded a state from a LEGO ID");
        }

        _server_data = server_data;

        // Null or childless server data means a new account. Local state is uploaded, and
        // OnSavedToNewAccount then fires the screen success whatever the save result.
        if (SaveDataIsEmpty(server_data))
        {
            _saveCompleteCallback = OnSavedToNewAccount;
            Facades<UserAccountFacade>.Instance.SaveState();
        }
        else
        {
            // The comparison runs only while a success callback is pending. Otherwise the snapshot
            // is just kept in _server_data.
            if (_screenCallbackSucess != null)
            {
                DeepThought.Neuron progress = server_data.tryGetNeuron("settings/lastProgress");

                // A missing progress or currency node counts as 0.
                legoIdProgress = 0;
                if (progress != null)
                {
                    legoIdProgress = progress.Number;
                }
                else
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogError("SaveData is in old format (unsupported) or empty");
                    }
                }

                DeepThought.Neuron points = server_data.tryGetNeuron("earnings/currency");

                legoIdPoints = 0;
                if (points != null)
                {
                    legoIdPoints = points.Number;
                }

                localProgress = Facades<PlayerDataFacade>.Instance.getGameProgressDecimal();
                localPoints = Facades<PlayerDataFacade>.Instance.getCurrency();

                // Progress is scaled by 1,000,000 and floored, so float noise below a millionth is
                // ignored. For example, 0.4500001 and 0.4500004 both become 450000. Points must
                // match exactly.
                int localProgressPercentage = Mathf.FloorToInt(localProgress * 1000000);
                int legoIdProgressPercentage = Mathf.FloorToInt(legoIdProgress * 1000000);

                // When both saves match, the server copy is adopted without asking.
                if ((localProgressPercentage == legoIdProgressPercentage) && (localPoints == legoIdPoints))
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Identical save data progress: automatically synchronising saves.");
                    }

                    OnSelectLEGOidProgress();
                }
                else
                {
                    AskTheWhichProgressToKeepQuestion();
                }
            }
        }

    }

    private void OnSavedToNewAccount(bool success)
    {
        // The success flag is not checked, so a failed upload still completes the screen flow.
        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    private void AskTheWhichProgressToKeepQuestion()
    {
        // Values are floored for display. For example, progress 0.456 shows as "45%" and points
        // 120.7 show as "120". The local choice goes to OnLocalSelected_Confirm and the server
        // choice to OnLegoSelected_Confirm.
        Facades<UserAccountFacade>.Instance.ShowProgressNotification("QuestionPopUp.WhichProgressTitle", "QuestionPopUp.SaveGameChoice", "SaveFlow.Prompt4_LOCAL", OnLocalSelected_Confirm, OnLegoSelected_Confirm, new UserAccountFacade.ProgressInfo(Mathf.FloorToInt(localProgress * 100f) + "%", Mathf.FloorToInt(localPoints).ToString(), Mathf.FloorToInt(legoIdProgress * 100f) + "%", Mathf.FloorToInt(legoIdPoints).ToString()));
    }

    private void OnLocalSelected_Confirm()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLocalSelected_Confirm");
        }

        // Choosing No returns to the which-save question, so the player loops until a choice is
        // confirmed.
        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow.Prompt5_Title", "SaveFlow.Prompt5_LOCAL", "SaveFlow.Prompt5_YES", OnLocalSelected, "SaveFlow.Prompt5_NO", AskTheWhichProgressToKeepQuestion);
    }

    private void OnLocalSelected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLocalSelected");
        }

        Facades<TrackingFacade>.Instance.LogCustomMetric("AccountLocal");

        string higherLower = string.Empty;

        // Progress uses >= but points use >. Equal saves therefore log "AccountHigherLower", and
        // local progress 0.5 against 0.4 with points 100 against 200 logs "AccountHigherLower" as
        // well.
        if (localProgress >= legoIdProgress)
        {
            higherLower += "Higher";
        }
        else
        {
            higherLower += "Lower";
        }

        if (localPoints > legoIdPoints)
        {
            higherLower += "Higher";
        }
        else
        {
            higherLower += "Lower";
        }

        Facades<TrackingFacade>.Instance.LogCustomMetric("Account" + higherLower);

        OnSelectLocalProgress();
    }

    private void OnLegoSelected_Confirm()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLegoSelected_Confirm");
        }

        Facades<UserAccountFacade>.Instance.ShowUserNotification("SaveFlow.Prompt5_Title", "SaveFlow.Prompt5_LEGOID", "SaveFlow.Prompt5_YES", OnLegoSelected, "SaveFlow.Prompt5_NO", AskTheWhichProgressToKeepQuestion);
    }

    private void OnLegoSelected()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("OnLegoSelected");
        }

        Facades<TrackingFacade>.Instance.LogCustomMetric("AccountLego");

        string higherLower = string.Empty;

        // The mirror of OnLocalSelected's comparison, with the server values first. Ties again
        // give Higher for progress and Lower for points.
        if (legoIdProgress >= localProgress)
        {
            higherLower += "Higher";
        }
        else
        {
            higherLower += "Lower";
        }

        if (legoIdPoints > localPoints)
        {
            higherLower += "Higher";
        }
        else
        {
            higherLower += "Lower";
        }
        Facades<TrackingFacade>.Instance.LogCustomMetric("Account" + higherLower);

        OnSelectLEGOidProgress();
    }

    private bool SaveDataIsEmpty(DeepThought.Neuron server_data)
    {
        bool isEmpty = (server_data == null || server_data.numChildren == 0);

        if (Debug.isDebugBuild)
        {
            Debug.Log("SaveDataIsEmpty: " + isEmpty);
        }

        return isEmpty;
    }

    /// <summary>
    /// Also called directly when both saves match. The server data replaces the local save before
    /// the snapshot is dropped and success fires.
    /// </summary>
    public void OnSelectLEGOidProgress()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Select LEGO id Save Game");
        }

        Facades<SaveDataFacade>.Instance.LoadFromServerData(_server_data);
        _server_data = null;

        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    public void OnSelectLocalProgress()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("Select Local Save Game");
        }

        // Uploads the local state. Success fires right away without waiting for a SAVE_STATE
        // message, and that message later fires whatever save callback is pending, if any.
        Facades<UserAccountFacade>.Instance.SaveState();

        _server_data = null;

        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    private string GetDecodedStatsFromServerData(DeepThought.Neuron server_data)
    {
        if (server_data == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("No valid LEGO ID save data found");
            }

            return string.Empty;
        }

        DeepThought.Neuron stats = server_data.tryGetNeuron("achievementsAndStatistics/statistics");

        if (stats == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("No valid LEGO ID save data found: no path 'achievementsAndStatistics/statistics' in save data");
            }

            return string.Empty;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Found stats in LEGO id save data: RAW: " + stats.Text);
            }

            string rawStats = PlayerDataFacade.unEscapeXMLCharachters(stats.Text);

            if (Debug.isDebugBuild)
            {
                Debug.Log("Found stats in LEGO id save data: " + rawStats);
            }

            return rawStats;
        }
    }

    private void HandleLoadFail()
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("BrainUserAccountFacade: Something went wrong when loading a state from a LEGO ID");
        }

        // A failed load discards any snapshot and ends the flow through the fail callback.
        _server_data = null;

        if (_screenCallbackFail != null)
        {
            _screenCallbackFail();
            _screenCallbackFail = null;
        }
    }
    private void HandleSignedIn()
    {
        _signedIn = true;
        // A successful sign-in leads straight into loading, which continues in HandleLoadSuccess
        // or HandleLoadFail.
        Facades<UserAccountFacade>.Instance.LoadState();
    }

    public void HandleNotSignedIn()
    {
        _signedIn = false;

        // The fail callback is fired and cleared here, so a later failure message does not fire it
        // again.
        if (_screenCallbackFail != null)
        {
            _screenCallbackFail();
            _screenCallbackFail = null;
        }

        _checkedSignInOnceAlready = true;

        if (Debug.isDebugBuild)
        {
            Debug.LogWarning("Unable To Sign In");
        }
    }

    public void RedeemCode(string codeToRedeem, ReturnFunction onSuccess)
    {
        // Only the success callback is replaced. The fail callback is left untouched, and a failed
        // redeem is reported through the popup instead.
        _screenCallbackSucess = onSuccess;
        Facades<UserAccountFacade>.Instance.RedeemCode(codeToRedeem);
    }

    public void OnRedeemCodeComplete(DeepThought.Neuron message)
    {
        // The result is read from a child named ValidationResult. Zero means success, and every
        // other value, whether listed or not, ends in redeemCodeFail.
        int validationResult = (int)message.getChild("ValidationResult").Number;

        switch (validationResult)
        {
            case -1000: //The user is not signed in
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: USER NOT SIGNED IN.");
                }

                redeemCodeFail();
                break;

            case -1001: //The code is in the wrong format
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: CODE IS IN THE WRONG FORMAT.");
                }

                redeemCodeFail();
                break;

            case -1002: //Generic return code if LUF didn't reply back with a result
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: GENERIC VALIDATION FAIL RESPONSE.");
                }

                redeemCodeFail();
                break;

            case -2: //The code has already been validated
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: CODE ALREADY VALIDATED.");
                }

                redeemCodeFail();
                break;

            case -3: //The code set is expired or not active
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: CODE SET EXPIRED / NOT ACTIVE.");
                }

                redeemCodeFail();
                break;

            case -4: //Code requires non-anonymous allocation (ie. must be used by a real user)
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: CODE REQURIES NON-ANONYMOUS ALLOCATION.");
                }

                redeemCodeFail();
                break;

            case -5: //Any generic database error
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("LUF ERROR: DATABASE ERROR.");
                }

                redeemCodeFail();
                break;

            case 0: //Success
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("LUF SUCCESS: CODE VALIDATED.");
                }

                 // The points from the reply are added to currency and handed to the popup for
                 // display before it is configured.
                 int pointsGranted = (int)message.getChild("EarnedPoints").Number;

                 Facades<PlayerDataFacade>.Instance.changeCurrency(pointsGranted);

                 ScreenManagerQuestionPopUp.heroPointsGained = pointsGranted;

                redeemCodeSucess();

                break;

            default:

                // Unrecognised codes log the message's ERROR_TEXT node. They still take the same
                // failure path as the listed codes.
                DeepThought.Neuron messageText = message.getNeuron("ERROR_TEXT", true);

                 if (Debug.isDebugBuild)
                 {
                     Debug.LogError("LUF ERROR: VALIDATION RESPONSE NOT RECOGNISED [" + validationResult + "]. Error message [" + messageText.Text + "]");
                }

                redeemCodeFail();

                break;

        }
    }

     private void redeemCodeSucess()
    {
        // The popup type must be set before setText and setButtons so that both read the success
        // type. The success callback fires last.
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.REDEEM_CODE_SUCESS);
        ScreenManagerQuestionPopUp.Instance.setText();
        ScreenManagerQuestionPopUp.Instance.setButtons();

        if (_screenCallbackSucess != null)
        {
            _screenCallbackSucess();
            _screenCallbackSucess = null;
        }
    }

    /// <summary>
    /// No callback fires on failure. The success callback from RedeemCode stays stored until
    /// another flow replaces or fires it.
    /// </summary>
    private void redeemCodeFail()
    {
        ScreenManagerQuestionPopUp.setNextPopUpType(QuestionPopUpType.REDEEM_CODE_FAIL);
        ScreenManagerQuestionPopUp.Instance.setText();
        ScreenManagerQuestionPopUp.Instance.setButtons();
    }
}
