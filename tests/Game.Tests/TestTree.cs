using System.Collections.Generic;
using System.IO;
using DeepThought;
using UnityEngine;

/// <summary>
/// The root tree as DeepThoughtBehaviour builds it, without the rest of the first scene: the game's
/// binder, then the root XML, then initialise. PlayerPrefs go to the given file in the temp folder.
/// </summary>
public static class TestTree
{
	public static DeepThoughtRoot Build(string prefsName)
	{
		FrameDriver.Reset();
		FrameDriver.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), prefsName + ".prefs");
		GameObject host = new GameObject("DeepThought");
		GameApplicationBinder binder = host.AddComponent<GameApplicationBinder>();
		binder.fonts = new List<FontPack>();
		binder.SendMessage("BindApplicationNeurons");
		DeepThoughtRoot root = Neuron.generate((Resources.Load("DeepThoughtRoot") as TextAsset).text) as DeepThoughtRoot;
		root.Initialise(null);
		return root;
	}
}
