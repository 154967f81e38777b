/*
 * Extends UnityUrlRequest with calling conventions taken from a config. startRequest validates the
 * config URL, records the encryption type and config.call, and dispatches to the url, body or form
 * builder, each of which ends by calling the base startRequest. The body and form builders first
 * encrypt their payload with XOR, the default, or AES. The form builder wraps the Header entries
 * and dataString in an XML envelope and sends it as Input, GameId and an optional Cookie
 * parameter. raiseSuccess decrypts replies using the method config's encryption node when there is
 * one, and event data is built with methodConfig, so its response setting chooses the parser.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DeepThought;

public class StateServiceHTTPRequest : UnityUrlRequest
{
    public StateServiceHTTPRequest()
    {
    }
    
    public LUFConfig config;

    /// <summary>
    /// Its "encryption" child overrides the decryption type, and its "response" child selects the
    /// parser in StateServiceEventData.
    /// </summary>
    public Neuron methodConfig; // this is the config-type

    public string method;

    protected Dictionary<string, string> header;

    public string dataString = string.Empty;

    public string authenticationCookie = null;




    /// <summary>
    /// start making a request based on what information we have in config, also other settings the calling classes have configured using the
    /// assorted public variables in this class
    /// </summary>
    /// <param name='encryptionType'>
    /// Encryption type.
    /// </param>
    public override void startRequest(string encryptionType)
    {
        if (config == null || config.url == null || config.url.Length == 0)
        {
            // The message reads "Config was null" or "Config url was null", depending on which
            // check failed.
            raiseError("Could Not Start State Service HTTP Request!! - Config " + (config == null ? string.Empty : "url ") + "was null");
            return;
        }
        // This is stored before dispatch because every builder passes _encryptionType on to the
        // base startRequest.
        _encryptionType = encryptionType;

        ResponseText = string.Empty;
        ErrorText = string.Empty;

        Url = config.url;

        if (LEGOIDFacade.DO_DEBUG)
        {
            Debug.Log("Start " + method + " request with config '" + config.getName() + "' calltype=" + config.call +
                      ", encryptionType=" + config.encryption + ", auth=[" + (authenticationCookie == null ? "none" : "set") + "]");
        }

        // _call drives the base Call method, so any other config.call value still goes through the
        // URL builder but is then reported by Call as an unknown convention.
        _call = config.call;

        switch (config.call)
        {
            case "body":
                CallConvention_Body();
                break;
            case "form":
                CallConvention_Form();
                break;
            case "url":
            default:
                CallConvention_Url();
                break;
        }
    }






    void CallConvention_Url()
    {        
        Url = config.url;

        if (method != null && method != string.Empty)
        {
            // A config url of "svc" with method "login" gives "svc/login".
            Url = Url + "/" + method;

            if (LEGOIDFacade.DO_DEBUG) Debug.Log("CallConvention_Url: " + Url);
        }
        else
        {
            if (LEGOIDFacade.DO_DEBUG) Debug.LogWarning("CallConvention_Url: no method");
        }

        base.startRequest(_encryptionType);
    }
    
    void CallConvention_Body()
    {        
        Url = config.url;

        if (method != null && method != string.Empty)
        {
            Url = Url + "/" + method;
        }

        switch (config.encryption)
        {
            // Any encryption value other than "AES", including "none" or null, uses XOR.
            case "XOR":
            default:
                // Both branches continue in onCompleteBodyEncryptionRequest: XORCoroutine reports
                // through the callback, and AES calls it directly.
                XORCoroutine.Instance.encrypt(dataString, config.key, onCompleteBodyEncryptionRequest);
                break;
            case "AES":

                AESEncryption aes = new AESEncryption(config.key, config.iv_ID);
                onCompleteBodyEncryptionRequest(aes.Encrypt(dataString));
                break;
        }
    }

    void onCompleteBodyEncryptionRequest(string eString)
    {
        _encryptedContent = eString;
        base.startRequest(_encryptionType);
    }







    void CallConvention_Form()
    {        
        Url = config.url;

        // With root name "request", method "login", Header {token: "t"} and dataString "<x/>", the
        // envelope is the declaration, <request method="login">, <token>t</token>, <data>, <x/>,
        // </data> and </request>, each on its own line; header values are inserted without
        // escaping.
        string message = string.Format("<?xml version=\"1.0\" encoding=\"utf-8\" ?><{0} method=\"{1}\">{2}", config.Xml_RootName, method, System.Environment.NewLine);

        foreach (string key in Header.Keys)
        {
            message += "<" + key + ">" + Header[key] + "</" + key + ">" + System.Environment.NewLine;
        }

        if (dataString.Length > 0)
        {
            message += "<data>" + System.Environment.NewLine;

            message += dataString + System.Environment.NewLine;

            message += "</data>" + System.Environment.NewLine;
        }

        message += "</" + config.Xml_RootName + ">";

        switch (config.encryption)
        {
            case "XOR":
            default:
                XORCoroutine.Instance.encrypt(message, config.key, onCompleteFormEncryptionRequest);
                break;
            case "AES":
                AESEncryption aes = new AESEncryption(config.key, config.iv_ID);
                onCompleteFormEncryptionRequest(aes.Encrypt(message));
                break;
        }
    }

    void onCompleteFormEncryptionRequest(string eString)
    {
		if (config.call == "url")
		{
			Debug.LogWarning("Unknown why encryption is being used for a straight URL call");
		}
		
		// Any UrlParams set earlier are replaced, and the non-empty set makes the base Call send a
		// POST.
		UrlParams = new Dictionary<string, string>();
		UrlParams.Add("Input", eString);
		// GameId carries the same iv_ID that is passed to AESEncryption.
		UrlParams.Add("GameId", config.iv_ID);
        if (authenticationCookie != null)
        {
            Debug.Log("Adding auth cookie to form request");
            UrlParams.Add("Cookie", authenticationCookie);
        }
		
        base.startRequest(_encryptionType);
    }

    protected override void raiseSuccess(string text)
    {
        if (LEGOIDFacade.DO_DEBUG) Debug.Log("StateServiceHTTPRequest: Decrypting [" + text + "] ... ");
        
        Exception anException = null;
        
        // The method config's encryption node takes precedence over the type given to
        // startRequest.
        string encryptionType = _encryptionType;
        if (methodConfig != null) 
        {
            Neuron encryptionNode = methodConfig.tryGetChild("encryption");
            if (encryptionNode != null)
            {
                encryptionType = encryptionNode.Text;
            }
        }

        string returnText = string.Empty;
        try {
			// An unrecognized type, including null, falls to the default case and returns the text
			// unchanged.
			switch (encryptionType)
			{
				case "none":
				default:
					returnText = text;
					break;
				case "XOR":
                    Debug.Log("Decrypting with XOR key");
					returnText = XORCoroutine.decrypt(text, config.key);
					break;
				case "AES":
					AESEncryption aes = new AESEncryption(config.key, config.iv_ID);
					returnText =  aes.Decrypt(text);
					break;
			}
        }
        catch (Exception exception)
        {
            anException = exception;
        }

        if (anException == null)
        {
		
            base.raiseSuccess(returnText);
        }
        else
        {
			base.raiseError (anException.Message + " While attempting to decrypt ");
        }
        
    }
	
    override protected StateServiceEventData CreateServiceEventData(string error, string response)
    {
        // Passing methodConfig lets its "response" child choose between JSON and XML parsing.
        return new StateServiceEventData(methodConfig, error, response);
    }

    public Dictionary<string, string> Header
    {
        get {
            if (header == null) header = new Dictionary<string, string>();
            return header;
        }
        set {
            header = value;
        }
    }
}
