using System.Xml.Linq;
using DeepThought;
using UnityEngine;

/// <summary>
/// Saves and loads the groups of the player's persistent data (the node its "data" child names)
/// through PlayerPrefs, one entry per group under TITLE_SAVE_KEY. A load copies the saved values over
/// the defaults, adding what the defaults lack, then sends LOADALL_COMPLETE down the tree.
/// </summary>
public class SaveDataFacade : Neuron
{
	public static string TITLE_SAVE_KEY = string.Empty;

	public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<SaveDataFacade>.Register(this);
	}

	private Neuron Data
	{
		get { return getNeuron(getText("data")); }
	}

	public void LoadAll()
	{
		foreach (Neuron group in Data)
		{
			string saved = PlayerPrefs.GetString(GroupKey(group.getName()), string.Empty);
			if (saved != string.Empty)
			{
				Apply(Neuron.generate(saved), group);
			}
		}
		getRoot().message(Extensions.CreateMessage("LOADALL_COMPLETE", DOWN_STRING));
	}

	public void SaveAll()
	{
		foreach (Neuron group in Data)
		{
			PlayerPrefs.SetString(GroupKey(group.getName()), group.toXml().ToString(SaveOptions.DisableFormatting));
		}
		PlayerPrefs.Save();
	}

	public void Save(string group)
	{
		PlayerPrefs.SetString(GroupKey(group), Data.getChild(group).toXml().ToString(SaveOptions.DisableFormatting));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Replaces the local groups with those of a save from the account service.
	/// </summary>
	public void LoadFromServerData(Neuron serverData)
	{
		if (serverData == null) return;
		foreach (Neuron group in serverData)
		{
			Neuron local = Data.tryGetChild(group.getName());
			if (local != null)
			{
				Apply(group, local);
			}
		}
		getRoot().message(Extensions.CreateMessage("LOADALL_COMPLETE", DOWN_STRING));
	}

	/// <summary>
	/// All groups as one XML tree named "savedata", the form LoadFromServerData takes back.
	/// </summary>
	public string GetSaveString()
	{
		XElement xml = new XElement("node", new XAttribute("name", "savedata"));
		foreach (Neuron group in Data)
		{
			xml.Add(group.toXml());
		}
		return xml.ToString(SaveOptions.DisableFormatting);
	}

	public static string GetLocalSaveData(string section, string key)
	{
		return PlayerPrefs.GetString(TITLE_SAVE_KEY + "/" + section + "/" + key, string.Empty);
	}

	public static void SetLocalSaveData(string section, string key, string value)
	{
		PlayerPrefs.SetString(TITLE_SAVE_KEY + "/" + section + "/" + key, value);
		PlayerPrefs.Save();
	}

	private static string GroupKey(string group)
	{
		return TITLE_SAVE_KEY + "/" + group;
	}

	/// <summary>
	/// Copies the values of source's subtree onto target's, by name; nodes target lacks are added.
	/// </summary>
	public static void Apply(Neuron source, Neuron target)
	{
		foreach (Neuron child in source)
		{
			Neuron existing = target.tryGetChild(child.getName());
			if (existing == null)
			{
				existing = target.addChild(child.getName(), child.Text);
			}
			else if (existing.Text != child.Text)
			{
				existing.Text = child.Text;
			}
			Apply(child, existing);
		}
	}
}
