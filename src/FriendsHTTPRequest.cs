/*
 * Sends a small currency XML body, made of a token and an optional value, to a URL through Unity's
 * WWW and reports the outcome through CallSuccess or CallFailed with a FriendsEventData.
 * startRequest checks the config and URL, clears the previous texts and starts the LoadFromURL
 * coroutine. That coroutine builds the body, AES-encrypts it when IsEncrypted is set, sends it,
 * and strips any XML declaration from the reply, plus the wrapping element when encrypted. It then
 * hands the text to raiseSuccess or raiseError, and raiseSuccess decrypts it with the config's key
 * and iv_ID before raising the event.
 */
using System;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Xml;


public delegate void FriendsEvent(FriendsEventData eData);

public class FriendsHTTPRequest : MonoBehaviour, IUrlRequest {

    public event FriendsEvent CallSuccess = null;

    public event FriendsEvent CallFailed = null;

    public FriendsHTTPRequest() {
    }
    
    
    public LUFConfig config;

    string url = null;
    
    public bool useHTTPBody = true;
    
    string responseText = null;
    string errorText = null;
    
    public string method = null;
    public string token = null;
    public string value = null;
    
    public XmlDocument data = null;
    
    WWW currentDownload = null;
    
    public virtual void startRequest(string _url) 
    {
        Url = _url;

        startRequest();
    }
    
    public virtual void startRequest() 
    {

        if (config == null)
        {
            raiseError("Could NOT start Friends HTTP Request!! - Config was null");
            return;
        }
        ResponseText = string.Empty;
        ErrorText = string.Empty;
        
        if (Url == null || Url.Length == 0) {
            raiseError("Url is empty");
            return;
        }

        // Starting the coroutine by name runs LoadFromURL on this component, so the component must
        // be on an active GameObject.
        StartCoroutine("LoadFromURL");
    }

    System.Collections.IEnumerator LoadFromURL() {
		if (ApplicationSettings.DO_DEBUG) Debug.Log ("LoadFromURL2 " + url);
		try {
            
            
            
            if (useHTTPBody)
            {
                // With token "abc" and value "5" the body is
                // "<currency><token>abc</token><value>5</value></currency>"; an empty value leaves
                // out the value element, while a null value throws on the Length check, and the
                // catch reports that through raiseError.
                string httpBody = "<currency><token>" + token + "</token>";
                
                if (value.Length > 0)
                {
                    httpBody += "<value>" + value + "</value>";
                }
                
                httpBody += "</currency>";
                

                // ASCII encoding turns any non-ASCII character into '?', so the body and its
                // encrypted form must be plain ASCII.
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                
                if (ApplicationSettings.DO_DEBUG) Debug.Log("FriendsHTTPRequest USING httpBody");
                
                if (isEncrypted)
                {
                    AESEncryption aes = new AESEncryption(config.key, config.iv_ID);
                    
                    httpBody = aes.Encrypt(httpBody);
   
                }
                
                // Giving WWW post data makes it send a POST, while the branch without a body sends
                // a GET.
                currentDownload = new WWW(Url, encoding.GetBytes(httpBody));
            }
            else
            {
                currentDownload = new WWW(Url);
            }
            
            currentDownload.threadPriority = ThreadPriority.Low;
        }
        catch (Exception e) {
            raiseError(e.Message + " While creating URL/WWWForm.");
            yield break;
        }

		yield return currentDownload;
        
        string returnText = currentDownload.text;
        
        
        if (currentDownload.text.IndexOf("?>") != -1)
        {
            // For "<?xml version=\"1.0\"?><r>X</r>" this leaves "<r>X</r>"; when encrypted, the
            // text between the first ">" and the next "<" is kept, giving "X", which raiseSuccess
            // then decrypts.
            returnText = returnText.Remove(0, currentDownload.text.IndexOf("?>") + 2);
            
                
            if (isEncrypted)
            {
                int startIdx = returnText.IndexOf(">") + 1;
                int responselength = returnText.IndexOf("<", startIdx) - startIdx;
                returnText = returnText.Substring(startIdx, responselength);
            }
        }
        
        
        // Success is judged only by an empty WWW error, so an empty reply text still goes to
        // raiseSuccess.
        if (string.IsNullOrEmpty(currentDownload.error)) {
            raiseSuccess(returnText);
        } else {
			raiseError("CurrentDownload error - " + currentDownload.error);
        }
    }

    protected void raiseSuccess(string text)
    {
        if (IsEncrypted)
        {
            if (ApplicationSettings.DO_DEBUG) Debug.Log("FriendsHTTPRequest: Decrypting [" + text + "] ... ");
            
            Exception anException = null;

            string returnText = string.Empty;
            try {
                AESEncryption aes = new AESEncryption(config.key, config.iv_ID);
            
                returnText = aes.Decrypt(text);
                

            }
            catch (Exception exception)
            {
                anException = exception;
            }

            if (anException == null)
            {
                if (ApplicationSettings.DO_DEBUG) Debug.Log("... decryption result [" + returnText + "]");
                
                ResponseText = returnText;
            }
            else{
                raiseError(anException.Message + " While attempting to decrypt [" + text + "].");
                return;
            }
        }
		else
		{
			if (ApplicationSettings.DO_DEBUG) Debug.Log("raiseSuccess NO ENCRYPTION [" + text + "] ... ");
			
			ResponseText = text;
		}
		
        if (CallSuccess != null) {
            // The event data constructor parses ResponseText as XML, so the decrypted text must be
            // well-formed XML for CallSuccess to be raised.
            FriendsEventData eData = new FriendsEventData(string.Empty, ResponseText);
            CallSuccess(eData);
        }
    }
    
    void Start()
{
if (ApplicationSettings.DO_DEBUG) Debug.Log("FriendsHTTPRequest Starting...");
}

	/// <summary>
	/// ErrorText keeps the last message, and failure handlers receive it with an empty response
	/// text.
	/// </summary>
	protected virtual void raiseError(string msg) {

		ErrorText = msg;
		

        if (ApplicationSettings.DO_DEBUG) Debug.Log("FriendsHTTPRequest error - " + msg);
            if (CallFailed != null) {
                FriendsEventData eData = new FriendsEventData(ErrorText, string.Empty);
                CallFailed(eData);
            }
	}

	/// <summary>
	/// Defaults to true, so bodies are AES-encrypted and replies decrypted unless IsEncrypted is
	/// cleared.
	/// </summary>
	bool isEncrypted = true;
    public bool IsEncrypted
    {
        get {
            return isEncrypted;
        }
        set {
            isEncrypted = value;
        }
    }
    

    public string Url {
        get {
            return url;
        }

        set {
            url = value;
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
