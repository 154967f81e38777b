/*
 * Turns a raw state-service reply into a Neuron tree, keeping the error and response texts as
 * child nodes and parsing the reply according to the "response" child of the method config. With
 * no config, no such child or any value other than JSON or DT, the reply is read as XML. A root
 * element whose method is "error" supplies the error text; otherwise each child of a data element,
 * or of root, becomes a child neuron holding its inner XML. A reply without a root element is read
 * as a code validation reply, whose LEGO element must hold ValidationResult and EarnedPoints.
 * "JSON" stores the reply under a JSON child, "DT" parses nothing, and an empty reply with no
 * error gets "Response was empty".
 */
using UnityEngine;
using System.Xml;
using DeepThought;
using System.IO;

/// <summary>
/// carries meta data from a request to the state service
/// </summary>
public class StateServiceEventData : Neuron
{
    // decendant of Neuron so it can store extra data from the state service
    // also pseudo-inherits Error Text and Response Text fields
    public const string ERROR_TEXT = "ERROR_TEXT";
    /// <summary>
    /// The node behind this constant is named SUCCESS_TEXT, not RESPONSE_TEXT.
    /// </summary>
    public const string RESPONSE_TEXT = "SUCCESS_TEXT";
    
    // used in request to code validation
    public const string VALIDATION_RESULT = "ValidationResult";
    /// <summary>
    /// These names match the nodes that ValidateCode reads and rewrites.
    /// </summary>
    public const string EARNED_POINTS = "EarnedPoints";

    public bool responseIsDeepThoughtXML = false;
    
    public StateServiceEventData(Neuron config, string errorText, string responseText) : base(null)
    {
        ErrorText = errorText;
        // errorText must not be null here, because its Length is read.
        if (LEGOIDFacade.DO_DEBUG && (errorText.Length > 0)) Debug.LogError("...ERROR TEXT [" + errorText+ "]");

        StringReader stringReader = new StringReader(responseText);
        ResponseText = stringReader.ReadToEnd();
        stringReader.Close();
        
        if ( ResponseText.Length == 0)
        {
            if (ErrorText.Length == 0)
                ErrorText = "Response was empty";
        }
        else
        {
            Neuron n = config == null ? null : config.tryGetChild("response");

            // do we parse XML or JSON
            if (n == null)
            {
                ParseXMLResponse();
            }
            else
            {
                switch (n.Text)
                {
                    case "JSON":
                        ParseJSONResponse();
                        break;
                    case "DT":
                        Debug.LogWarning("Can the entire response text ever be Deep Thought compatible XML?");
                        break;
                    default:
                        ParseXMLResponse();
                        break;
                }
            }
        }
    }
    
    void ParseJSONResponse()
    {
        // json is DT
        this.addJson("JSON", ResponseText);
    }
    
    void ParseXMLResponse()
    {
        if (LEGOIDFacade.DO_DEBUG) Debug.Log("LUFAPI-StateEventData() Parsing xml response");

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // Malformed XML makes LoadXml throw, and the exception leaves the constructor.
        doc.LoadXml(  ResponseText );            
        
        // The "//" path searches the whole document, so the first element named root is used
        // wherever it sits.
        XmlNode responseNode = doc.SelectSingleNode("//root");
        
        if (responseNode == null)
        {
            ParseCodeValidationResponse();
            return;
        }
        
        XmlAttribute method = responseNode.Attributes["method"];
        if (method == null)
        {
            // The message is prefixed to any error text already stored, so it does not replace it.
            ErrorText = "LUFAPI-StateEventData(), No Response attribute METHOD found - " + ErrorText;
            return;
        }
        
        if (method.Value == "error")
        {
            // For <root method="error"><msg>Bad token</msg></root> this stores "Bad token"; only
            // the first child node of root is read.
            ErrorText = responseNode.FirstChild.InnerText;
        }
        else
        {
            // "//data" also searches from the document, not only below root. For <root
            // method="get"><data><a>1</a><b><c/></b></data></root> this adds children a with "1"
            // and b with "<c />"; without a data element, the children of root are used instead.
            XmlNode dataNode = responseNode.SelectSingleNode("//data");
            XmlNodeList childNodesFrom = (dataNode == null ? responseNode.ChildNodes : dataNode.ChildNodes); 
                    
            foreach (XmlNode node in childNodesFrom) 
            {
                if (LEGOIDFacade.DO_DEBUG) Debug.LogWarning("StateServiceEventData: node [" + node.Name + "] value [" + node.InnerXml.PrintFormatXML() + "]");
                
                Neuron newChild = addChild(node.Name);
                newChild.Text = node.InnerXml;
            }
        }
    }

    void ParseCodeValidationResponse()
    {
        string result = XMLLoader.PreprocessXML(ResponseText);

        Neuron root = Neuron.generate(result, null);
        
        Neuron ln = root;
        // For <LEGO><ValidationResult>1</ValidationResult><EarnedPoints>20</EarnedPoints></LEGO>
        // both children are copied. If ValidationResult is missing, neither is copied and
        // ErrorText is set; if only EarnedPoints is missing, ValidationResult is kept and
        // ErrorText is set.
        if (ln.getName() == "LEGO")
        {   
            Neuron vrn = ln.tryGetChild(VALIDATION_RESULT);
            if (vrn == null)
            {
                if (LEGOIDFacade.DO_DEBUG) Debug.Log("LUFAPI-StateEventData(), LEGO Node found, but ValidationResult was NULL - " + ErrorText);
                
                ErrorText = "LUFAPI-StateEventData(), LEGO Node found, but ValidationResult was NULL - " + ErrorText;
                
                if (LEGOIDFacade.DO_DEBUG) Debug.LogWarning(result.PrintFormatXML());
                return;
            }
            addChild(vrn.getName(), vrn.Text);
            
            Neuron epn = ln.tryGetChild(EARNED_POINTS);
            if (epn == null)
            {
                if (LEGOIDFacade.DO_DEBUG) Debug.Log("LUFAPI-StateEventData(), LEGO Node found, but EarnedPoints was NULL - " + ErrorText);
                
                ErrorText = "LUFAPI-StateEventData(), LEGO Node found, but EarnedPoints was NULL - " + ErrorText;
                
                if (LEGOIDFacade.DO_DEBUG) Debug.LogWarning(result.PrintFormatXML());
                return;
            }
            addChild(epn.getName(), epn.Text);
        }
        else{
            // A root with another name is only logged, and ErrorText stays unchanged.
            Debug.LogError("ParseCodeValidationResponse: Root node is not called 'LEGO'");
        }
    }

    public string ErrorText 
    {
        get {
            return getChild(ERROR_TEXT, true).Text;
        }        
        set {
            getChild(ERROR_TEXT, true).Text = value;
        }                
    }
    private string ResponseText 
    {
        get {
            return getChild(RESPONSE_TEXT, true).Text;
        }
        set {
            getChild(RESPONSE_TEXT, true).Text = value;
        }
    }
}
