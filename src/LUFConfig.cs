using DeepThought;
using UnityEngine;

/**
 * LUFConfig contains properties needed to select and load the appropriate version of the Lego User ID configuration settings.
 */
public class LUFConfig : Neuron
{
	public string Xml_Header = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
	public string Xml_RootName = "root";

	/// <summary>
	/// Defaults above stay in effect when the config neuron lacks the xmlHeader or xmlRootName
	/// child.
	/// </summary>
	public LUFConfig(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Neuron xmlHeader = tryGetChild("xmlHeader");
		if (xmlHeader != null)
		{
			
			Xml_Header = xmlHeader.Text;
		}

		Neuron xmlRootName = tryGetChild("xmlRootName");
		if (xmlRootName != null)
		{
			Xml_RootName = xmlRootName.Text;
		}
	}

	/// <summary>
	/// Overrides the neurons defined in the config neuron.
	/// 
	/// Sometimes the endpoints are saved in the runtime data which means the request Neuron would have no 
	/// URL associated. This method will query endpointConfig to look for that, and overrides the URL if found. 
	/// </summary>
	/// <param name="endpointConfig">Endpoint config.</param>
	public void InitEndpoint(Neuron endpointConfig)
	{
		
		// Read before the null check so the log shows which url name was being looked up even on
		// failure.
		string urlName = url;
		
		Debug.Log ("Looking up " + urlName);
		
		if (endpointConfig == null)
		{
			Debug.LogWarning("InitEndpoint: endpoint config is null");
			return;
		}
		
		// Tries to retrieve the declared url neuron using the name from the loaded config
		Neuron urlNeuron = endpointConfig.tryGetNeuron(urlName);
		
		if (urlNeuron == null)
		{
			Debug.LogWarning("InitEndpoint: url node for " + urlName + " is null in " + endpointConfig.getName());
			return;
		}

		// Overwrites the url child with the unescaped address, so a second call would look up the
		// address itself as a name and fail.
		this.url = WWW.UnEscapeURL (urlNeuron.Text);
		Debug.Log("Found : " + url);
	}
	
	public string url 			{ get {return getChild("url", true).Text;				} set {getChild("url",true).Text = value;				} }
	public string key 			{ get {return getChild("key", true).Text;				} set {getChild("key",true).Text = value;				} }
	/// <summary>
	/// Unlike url and key, this getter passes no create flag, so a missing encryption child is not
	/// created here.
	/// </summary>
	public string encryption 		{ get {return getChild("encryption").Text;								} set {setValue("encryption", value);							} }
	public string iv_ID {
		get {
			return getChild ("iv_ID", true).Text;			
		}
		set {
			getChild ("iv_ID", true).Text = value;
		}
	}
	public string call 			{ get {return getChild("call").Text;									} }
}
