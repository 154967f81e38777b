/*
 * Parses an XML response string into a flat dictionary of element names to inner XML, and keeps
 * the parsed document and its root node for direct access. The constructor loads the text and
 * takes the element named LEGO as the root when there is one, and otherwise the document's first
 * child. It then stores each child of that root through setVal. When two children share a name,
 * the later one overwrites the earlier one, and getVal and getValAsInt read the stored values
 * back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class FriendsEventData : IEventData
{
    public FriendsEventData(string errorText, string responseText) 
    {
        ErrorText = errorText;
        ResponseText = responseText;
        
        xmlDoc = new System.Xml.XmlDocument();
        // A null resolver stops the parser from fetching external resources, such as DTDs, that
        // the response refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(ResponseText);       
        
        if (ApplicationSettings.DO_DEBUG)
        {
            Debug.Log(" + + +  Still ok...");
        }
        
        if (xmlDoc["LEGO"] != null)
        {
            rootNode = xmlDoc["LEGO"];
        }
        else
        {
            // FirstChild is whatever node comes first in the document, which can be a declaration
            // or comment rather than an element.
            rootNode = xmlDoc.FirstChild;
        }
        
        if (ApplicationSettings.DO_DEBUG)
        {
            Debug.Log(" + + +  Still STILL ok..." + rootNode.Name);
        }
        
        
        foreach (XmlNode node in rootNode.ChildNodes) 
        {
            if (ApplicationSettings.DO_DEBUG)
            {
                Debug.Log(" + CHILD NODE:");
            }
            
            if (ApplicationSettings.DO_DEBUG)
            {
                Debug.Log(node.Name);
            }
            
            if (ApplicationSettings.DO_DEBUG)
            {
                Debug.Log(node.InnerXml);
            }           
            
            // Inner XML rather than inner text is stored, so nested markup stays in the value as a
            // string.
            setVal(node.Name, node.InnerXml);
        }
        
        if (ApplicationSettings.DO_DEBUG)
        {
            Debug.Log(" ////  FriendsEventData CREATED ");
        }
    }
    
    public void setVal(string key, string obj)
    {
        if (Data.ContainsKey(key)) {
            Data[key] = obj;
        }
        else {
            Data.Add(key , obj);
        }
    }
    
    public string getVal(string key)
    {
        if (Data.ContainsKey(key)) {
            string val = Data[key];
            
            return val;
        }
        
        return string.Empty;
    }
    
    public int getValAsInt(string key)
    {
        if (Data.ContainsKey(key)) {
            // Text that is not a number throws FormatException, and out-of-range text throws
            // OverflowException; a missing key returns 0, so 0 does not tell an absent key from a
            // stored zero.
            int val = int.Parse(Data[key]);
            
            return val;
        }
        
        return 0;
    }
    
    public Dictionary<string, string> Data {
        get {
            if (data == null) data = new Dictionary<string, string>();
            return data;
        }
        set {
            data = value;
        }
    }
    
    public XmlDocument XmlData
    {
        get {
            return xmlDoc;
        }
    }
    
    public XmlNode RootNode
    {
        get {
            return rootNode;
        }
    }
    
    private Dictionary<string, string> data;
    private XmlDocument xmlDoc;
    private XmlNode rootNode;
    
    public string _errorText = string.Empty;
    public string ErrorText 
    {
        get {
            return _errorText;
        }
        
        set {
            _errorText = value;
        }
    }
    public string _responseText = string.Empty;
    public string ResponseText 
    {
        get {
            return _responseText;
        }
        
        set {
            _responseText = value;
        }
    }
}
