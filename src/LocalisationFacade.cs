/*
 * Sets up localisation from this node's children and picks the language code for the device's
 * system language. It also maps language tags and Unity system languages to the codes used for
 * lookups. When an xmlLoadComplete message arrives, it stores the loaded tree, registers itself
 * with Facades and fires an optional load synapse. StaticInitialise registers both localisation
 * node types with NeuronFactoryStore and keeps the layout that is notified in edit mode.
 */
using DeepThought;

using UnityEngine;

public sealed class LocalisationFacade : LocalisationNode
{
	private static GUIEd_Layout _layout;
	private Synapse _onLocalisationLoaded;

	public LocalisationFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Initialise();
	}
	
	/// <summary>
	/// Reads the language, warning, double-text and font-set children into the shared fields; the
	/// load synapse is optional and stays null when absent.
	/// </summary>
	private void Initialise()
	{
		_currentLanguage = getChild("currentLanguage");
		_useWarnings = getChild("useWarnings");
		_useDoubleText = getChild("useDoubleText");
		_onLocalisationLoaded = tryGetChild("onLocalisationLoaded") as Synapse;
		_fontsets = getChild("fontsets");

		
		
		// The stored language is applied first and is then replaced by the code for the system
		// language; each assignment refreshes the font set.
		Language = _currentLanguage.Text;
    	Language = LookUp_OUR_LocalisationLanguageCode(Application.systemLanguage);
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive. For example, de or gsw give DE, while DE or en fall to
	/// the EN_UK default.
	/// </summary>
	public static string LookUp_OUR_LocalisationLanguageCode(string languageString)
	{
    	Debug.Log("LocalisationFacade: Language code received [" +  languageString + "]");
	    string toReturn;
	    switch (languageString)
	    {
	        case "cs":
	            toReturn = "CS"; //czech
	            break;
	        case "dan":
	        case "da":
	            toReturn = "DA"; //danish
	            break;
	        case "gsw":
	        case "ger":
	        case "deu":
	        case "de":
	        case "nds":
	        case "gmh":
	        case "goh":
	        case "gem":
	            toReturn = "DE"; //german
	            break;
	        case "spa":
	        case "es":
	        case "lad":
	            toReturn = "ES"; //spanish
	            break;
	        case "fi":
	            toReturn = "FI"; //finnish
	            break;
	        case "fre":
	        case "fra":
	        case "fr":
	            toReturn = "FR"; //french
	            break;
	        case "hu":
	            toReturn = "HU"; //hungarian
	            break;
	        case "ita":
	        case "it":
	            toReturn = "IT"; //italian
	            break;
	        case "ja":
	        case "jp":
	            toReturn = "JP"; //japanese
	            break;
	        case "ko":
	            toReturn = "KO"; //korean
	            break;
	        case "dut":
	        case "nld":
	        case "nl":
	        case "dum":
	            toReturn = "NL"; //dutch
	            break;
	        case "no":
	        case "nn":
	        case "nb":
	            toReturn = "NO"; //norwegian
	            break;
	        case "pl":
	            toReturn = "PL"; //polish
	            break;
	        case "ru":
	            toReturn = "RU"; //russian
	            break;
	        case "sv":
	            toReturn = "SV"; //swedish
	            break;
	        // Both Chinese script tags map to ZHSI here.
	        case "zh":
	        case "zhsi":
	        case "zh-Hans":
	        case "zh-Hant":
	            toReturn = "ZHSI"; //chinese simple
	            break;
			default:
	            toReturn = "EN_UK"; //english
	            break;	
	    }
    	Debug.Log("LocalisationFacade: Language code returned [" +  toReturn + "]");
	    return toReturn;
	}

	/// <summary>
	/// Only ChineseSimplified gives ZHSI, and every language without a case, English included,
	/// gives EN_UK.
	/// </summary>
	public static string LookUp_OUR_LocalisationLanguageCode(SystemLanguage language)
	{
	    string toReturn = string.Empty;
	    switch (language)
	    {
	        case SystemLanguage.Czech: 
	            toReturn = "CS"; //czech
	            break;
	        case SystemLanguage.Danish:
	            toReturn = "DA"; //danish
	            break;
	        case SystemLanguage.German:
	            toReturn = "DE"; //german
	            break;
	        case SystemLanguage.Spanish:
	            toReturn = "ES"; //spanish
	            break;
	        case SystemLanguage.Finnish:
	            toReturn = "FI"; //finnish
	            break;
	        case SystemLanguage.French:
	            toReturn = "FR"; //french
	            break;
	        case SystemLanguage.Hungarian:
	            toReturn = "HU"; //hungarian
	            break;
	        case SystemLanguage.Italian: 
	            toReturn = "IT"; //italian
	            break;
	        case SystemLanguage.Japanese:  
	            toReturn = "JP"; //japanese
	            break;
	        case SystemLanguage.Korean:
	            toReturn = "KO"; //korean
	            break;
	        case SystemLanguage.Dutch:
	            toReturn = "NL"; //dutch
	            break;
	        case SystemLanguage.Norwegian:
	            toReturn = "NO"; //norwegian
	            break;
	        case SystemLanguage.Polish:  
	            toReturn = "PL"; //polish
	            break;
	        case SystemLanguage.Russian:
	            toReturn = "RU"; //russian
	            break;
	        case SystemLanguage.Swedish:  
	            toReturn = "SV"; //swedish
	            break;
	        case SystemLanguage.ChineseSimplified:  
	            toReturn = "ZHSI"; //chinese simple
	            break;
	        default:            
	            toReturn = "EN_UK"; //english
	            break;
	    }
	    return toReturn;
	}
	
 	/// <summary>
 	/// The base node handles the message first. Only xmlLoadComplete is acted on here: its xml
 	/// reference holds the loaded tree, and a missing reference is logged and ignored.
 	/// </summary>
 	public override void onMessage(Neuron messageItem, Neuron resultItem)
 	{
		base.onMessage(messageItem, resultItem);
 		string msgName = messageItem.getName();
 		switch(msgName)
 		{
 			case "xmlLoadComplete"	:
				Neuron xml = messageItem.getNeuronRef("xml");
				
				if(xml == null)
				{
					Debug.LogWarning("XML loading problem");
					break;
				}
				
				localisationLoadCompelte(xml);
				
				break;
 		}
 	}
	
	/// <summary>
	/// The tree becomes the lookup root and this node is registered before the optional synapse
	/// fires.
	/// </summary>
	private void localisationLoadCompelte(Neuron localisation)
	{
		_localisation = localisation;

		if(_currentLanguage == null){ Initialise(); }
		
		Facades<LocalisationFacade>.Register(this);
		
		if(_onLocalisationLoaded != null){ _onLocalisationLoaded.Send(); }
		
		// In edit mode the layout stored by StaticInitialise is told about the load, so a layout
		// must have been passed there.
		if(!Application.isPlaying)
		{
			_layout.OnLocalisationLoaded();
		}
	}
	
	public static void StaticInitialise(GUIEd_Layout layout = null)
	{
		NeuronFactoryStore.add<LocalisationFacade>("LocalisationFacade");
		NeuronFactoryStore.add<LocalisationNode>("LocalisationNode");
		_layout = layout;
	}
	
}
