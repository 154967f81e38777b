/*
 * A MonoBehaviour that carries one state-service call and destroys its own GameObject once it
 * reports success or failure, so each instance is used once. startRequest clears earlier results,
 * checks the URL and asks ExternalMessageHandler for an Android HTTP GET or POST, chosen by the
 * call convention and the parameter count. OnAndroidResponseSuccess and OnAndroidResponseFail pass
 * reply text to ProcessAndCallback. That method strips the XML declaration, an encrypted wrapper
 * and prefixed namespace declarations, then raises CallSuccess or CallFailed with event data from
 * the overridable CreateServiceEventData.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DeepThought;

public delegate void StateServiceEvent(Neuron eData);

public class UnityUrlRequest : MonoBehaviour, IUrlRequest {


    public event StateServiceEvent CallSuccess = null;

    public event StateServiceEvent CallFailed = null;

    public UnityUrlRequest() {
    }
    
	void Start () {
	}
    
    string url = null;

    string responseText = null;
    string errorText = null;
    
    WWW currentDownload = null;

    Dictionary<string, string> urlParams = null;

    protected string _encryptedContent; // this is the full xml data assigned by the typeservice
	
	/// <summary>
	/// While true, ProcessResponse keeps only the text inside the first element after the
	/// declaration.
	/// </summary>
	bool isEncrypted = true;
    /// <summary>
    /// Every startRequest call overwrites this default.
    /// </summary>
    protected string _encryptionType = "XOR";
    
    public virtual void startRequest(string encryptionType) {

		
        _encryptionType = encryptionType;
        
        ResponseText = string.Empty;
        ErrorText = string.Empty;
        
        if (Url == null || Url.Length == 0) {
            raiseError("Url is empty");
            return;
        }

		Call();
    }
    
    /// <summary>
    /// process and complete a success response that we have received after doing the call through the Android URL
    /// </summary>
    /// <param name='response'>
    /// Response.
    /// </param>
    public void OnAndroidResponseSuccess(string response)
    {
        ProcessAndCallback(response, null, true);
    }
    
    public void OnAndroidResponseFail(string response)
    {
        // The fixed message becomes the error, so the reply text is processed but not included in
        // what CallFailed receives.
        ProcessAndCallback(response, "Android Request Failure", true);
    }

    System.Collections.IEnumerator LoadFromURL() {
        try {
			Call();
			
            if (currentDownload == null)
            {
                raiseError("LoadFromURL error: unable to make call");
            }
        }
        catch (System.Exception e) {
            raiseError("LoadFromURL error: " + e.Message);
        }

		yield return currentDownload;
		
        ProcessAndCallback(currentDownload.text, currentDownload.error, currentDownload.isDone);
    }

    void ProcessAndCallback(string result, string error, bool downloadComplete)
    {
        // The field is reset first, so a processing failure cannot pass on the previous call's
        // text.
        _processedResponse = string.Empty;
        
        bool processingError = false;
        string description = string.Empty;
        try {
            ProcessResponse(result, error);
        }
        catch (Exception e)
        {
            processingError = true;
            description = "LoadFromURL ProcessResponse: " + e.Message;
        }

        // Success needs a finished download, no processing exception and an empty error. A
        // processing exception is reported first, then a non-empty error such as "timeout"; a
        // clean but unfinished download gives "not done".
        if (downloadComplete && (!processingError) && (error == null || error.Length == 0))
        {
            raiseSuccess(_processedResponse);
        }
        else
        {
            raiseError(processingError?description:error!=null&&error.Length!=0?error:"not done");
        }
    }
    
    /// <summary>
    /// With the default "form" and no UrlParams, Call sends a GET rather than a POST.
    /// </summary>
    protected string _call = "form";
    protected string _processedResponse = string.Empty;

    void Call()
    {
        currentDownload = null;

        // Form calls without parameters go out as GET; body calls and unknown conventions are not
        // sent and fail at once.
        if (_call == "url" || (_call == "form" && UrlParams.Count == 0))
        {
            ExternalMessageHandler.Instance.AndroidHttpGet(this);
        }
        else if (_call == "form")
        {
            ExternalMessageHandler.Instance.AndroidHttpPost(this);
        }
        else if (_call == "body")
        {
            Debug.LogError("Calls of body convention are not yet supported for Android within this code");
            // raiseError destroys the GameObject here, and Call then returns normally.
            raiseError("Calls of body convention are not supported");
        }
        else
        {
            Debug.Log("Unknown calling convention: " + _call);
            raiseError("Unknown calling convention: " + _call);
        }
        
        if (currentDownload != null)
        {
            currentDownload.threadPriority = ThreadPriority.High;
        }
    }

    void ProcessResponse(string result, string error)
    {
        string returnText = result;
        
        if (result.IndexOf("?>") != -1)
        {
            returnText = returnText.Remove(0, result.IndexOf("?>") + 2);
            
                
            if (isEncrypted)
            {
                // For "<?xml version=\"1.0\"?><r>abc</r>" the declaration removal leaves
                // "<r>abc</r>", startIdx is 3, the next "<" is at 6, and "abc" is kept; if no "<"
                // follows, the length is negative, Substring throws and ProcessAndCallback reports
                // a processing error.
                int startIdx = returnText.IndexOf(">") + 1;
                int responselength = returnText.IndexOf("<", startIdx) - startIdx;
                returnText = returnText.Substring(startIdx, responselength);
            }
        }

        if (returnText.IndexOf("xmlns:") != -1)
        {
            do
            {
                int idxs = returnText.IndexOf("xmlns:");
                int idxe = returnText.IndexOf("\"", returnText.IndexOf("\"", idxs) + 1);

                // For <a xmlns:x="u">, idxs points at "xmlns:" and idxe at the closing quote, and
                // removing from the preceding space gives <a>; an unprefixed xmlns="..." does not
                // match and stays.
                returnText = returnText.Remove(idxs - 1, idxe - idxs + 2);
            } while (returnText.IndexOf("xmlns:") != -1);
        }
        
        _processedResponse = returnText;
    }
    
    /// <summary>
    /// factory method
    /// </summary>
    /// <returns>
    /// The service event data.
    /// </returns>
    /// <param name='error'>
    /// Error.
    /// </param>
    /// <param name='response'>
    /// Response.
    /// </param>
    virtual protected StateServiceEventData CreateServiceEventData(string error, string response)
    {
        // Passing no config means the base class always parses replies as XML.
        return new StateServiceEventData(null, error, response);
    }

    protected virtual void raiseError(string msg) {

        ErrorText = msg;
        

        if (CallFailed != null) {
            StateServiceEventData eData = CreateServiceEventData(ErrorText, string.Empty);
            CallFailed(eData);
        }
        // Destroy runs after the handlers, and Unity destroys the object at the end of the frame,
        // so handlers can still read this component.
        Destroy(gameObject);
    }

    protected virtual void raiseSuccess(string text) {

        ResponseText = text;
		
        if (CallSuccess != null) {
            CallSuccess(CreateServiceEventData(string.Empty, ResponseText));
        }
        Destroy(gameObject);
    }

    

    public string Url {
        get {
            return url;
        }

        set {
            url = value;
        }
    }

    

    public bool IsEncrypted
    {
        get {
            return isEncrypted;
        }
        set {
            isEncrypted = value;
        }
    }

    /// <summary>
    /// The collection is created on first read; the form convention in StateServiceHTTPRequest
    /// replaces it.
    /// </summary>
    public Dictionary<string, string> UrlParams {
        get {
            if (urlParams == null) urlParams = new Dictionary<string, string>();
            return urlParams;
        }

        set {
            urlParams = value;
        }
    }

    

    public float Progress {
        get {
            if (currentDownload == null) return 0.0f;
            return currentDownload.progress;
        }
    }

    public string ResponseText {
        get {
            return responseText;
        }
        set {
            responseText = value;
        }
    }

    public string ErrorText {
        get {
            return errorText;
        }
        set {
            errorText = value;
        }
    }
}
