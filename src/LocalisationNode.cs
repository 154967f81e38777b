/*
 * Looks up localised strings in a tree laid out as path segments followed by a language child.
 * Child nodes from GetNode share the parent's language, flag and font-set neurons, so a language
 * change is seen by all of them. Misses and doubled text come back through one reusable scratch
 * neuron, whose text the next such lookup overwrites.
 */
using System;
using System.Text;
using DeepThought;
using UnityEngine;

public class LocalisationNode : Neuron, ILocalisationProvider
{
	
	#region class variables
	protected Neuron _currentLanguage;
	protected Neuron _useWarnings;
	protected Neuron _useDoubleText;
	protected Neuron _temporaryResult;
	protected Neuron _localisation;
	protected Neuron _fontsets;
	protected string _currentFontSet;
	#endregion
	
	public LocalisationNode(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		// This single scratch child is reused for every missing or doubled lookup result.
		_temporaryResult = Extensions.CreateNode("__temp", "node", this);
	}
	
	/// <summary>
	/// Gives a child the same neuron objects as its parent instead of copies of their values.
	/// </summary>
	public void InitialiseNode(Neuron currentLanguage_, Neuron useWarnings_, Neuron useDoubleText_, Neuron localisation_, Neuron fontsets_)
	{
		_currentLanguage = currentLanguage_;
		_useWarnings = useWarnings_;
		_useDoubleText = useDoubleText_;
		_localisation = localisation_;
		_fontsets = fontsets_;
	}
	
	public string CurrentFontSet
	{
		get
		{
			return _currentFontSet;
		}
		set
		{
			_currentFontSet = value;
		}
	}
	
	public string Language
	{
		get
		{
			return _currentLanguage.Text;
		}
		// This writes into the shared language neuron, but only this node's font set is refreshed.
		set
		{
			_currentLanguage.Text = value;
			RefreshFontSet();
			Debug.Log("Set language to: " + Language);
			Debug.Log("Set font-set to: " + _currentFontSet);
		}
	}
	
	/// <summary>
	/// Scans each font set's values at offsets 0, 1 and so on until one is missing. The first value
	/// equal to the current language names the font set, otherwise it stays default. For example, a
	/// set named cjk listing JP and KO is chosen for JP.
	/// </summary>
	private void RefreshFontSet()
	{
		_currentFontSet = "default"; // resets to default as standard
		foreach(Neuron fontset in _fontsets)
		{
			int offset = 0;
			Value languageSet = fontset.tryGetValue(offset);
			while(languageSet != null)
			{
 				string currentLang = languageSet.getText();
				// set corresponding font
				if(currentLang == Language)
				{
					_currentFontSet = fontset.getName();
					return;
				}
				offset++; // Next language code
				languageSet = fontset.tryGetValue(offset);
			}
		}
	}
	
	public bool UseDoubleText
	{
		get
		{
			return _useDoubleText.Boolean;
		}
		set
		{
			_useDoubleText.Boolean = value;
		}
	}
	
	public bool UseWarnings
	{
		get
		{
			return _useWarnings.Boolean;
		}
		set
		{
			_useWarnings.Boolean = value;
		}
	}
	
	/// <summary>
	/// Returns null when no tree is loaded or the path is missing, so callers must check the
	/// result.
	/// </summary>
	public LocalisationNode GetNode(string path)
	{ 
		if(_localisation == null)
		{
			Debug.LogWarning("This localisation node has no localisation data");
			return null;
		}

		Neuron subNode = _localisation.tryGetNeuron(path);
		
		if(subNode == null)
		{
			Debug.LogWarning("Could not find localisation path '" + path + "' relative to " + _localisation.getPath());
			return null; // This way we can use the "as" operator.
		}
		
		LocalisationNode result = Extensions.CreateNode(subNode.getName(), "LocalisationNode") as LocalisationNode;
		
		result.InitialiseNode(_currentLanguage, _useWarnings, _useDoubleText, subNode, _fontsets);
		
		return result;
	}
	
	/// <summary>
	/// A missing path yields bracketed text when warnings are on, otherwise null.
	/// </summary>
	public string GetString(string path)
	{
		return GetStringSubNode(path, UseWarnings, UseDoubleText, Language).Text;
	}
	
	public string GetStringOrEmpty(string path)
	{
		return GetStringSubNode(path, false, UseDoubleText, Language).Text;
	}
	
	public string GetStringOrEmpty(string path, string languageCode)
	{		
		return GetStringSubNode(path, false, UseDoubleText, languageCode).Text;
	}
	
	/// <summary>
	/// Reads the description child instead of a language child, never bracketed or doubled.
	/// </summary>
	public string GetStringDescription(string path)
	{
		return GetStringSubNode(path, false, false, "description").Text;
	}
	
	public Neuron GetMetadata (string path, string data)
	{
		Neuron result = GetStringSubNode(path, false, false, data);
		// Double text is off here, so a found node is returned itself and only a miss yields the
		// scratch neuron.
		if (result == _temporaryResult)
		{
			// this neuron is temporary, it means that there was not corresponding sub node with the data
			return null;
		}
		return result;
	}
	
	public string GetFullStringPath(string path)
	{
		return GetSubNodePath(path, Language);
	}
	
	private string GetSubNodePath(string path, string subNode)
	{
		// For example, path menu.start with language FR gives menu/start/FR.
		return string.Format("{0}/{1}", path.Replace('.', '/'), subNode);
	}
	
	private Neuron GetStringSubNode(string path, bool useWarnings_, bool useDoubleText_, string subNode)
	{
		// A null path looks up the empty path.
		string subNodePath = (path == null) ? string.Empty : GetSubNodePath(path, subNode);
		Neuron result = (_localisation == null) ? null : _localisation.tryGetNeuron(subNodePath);
		
		if(result == null)
		{
			if(useWarnings_)
			{
				// Showing the bracketed path makes a missing entry visible on screen.
				_temporaryResult.Text = string.Format("[{0}]", subNodePath);
			}
			else
			{
				_temporaryResult.Text = null;
			}
		}
		else if(useDoubleText_)
		{
			_temporaryResult.Text = DoubleUp(result.Text);
		}
		else
		{
			// A found node is returned itself only when text is not doubled.
			return result;
		}
		return _temporaryResult;
	}
	
	/// <summary>
	/// For example, Ok becomes OOkk.
	/// </summary>
	private string DoubleUp(string s)
	{
		StringBuilder b = new StringBuilder(s.Length * 2);
		foreach(char c in s.ToCharArray())
		{
			b.AppendFormat("{0}{1}", c, c);
		}
		return b.ToString();
	}

}
