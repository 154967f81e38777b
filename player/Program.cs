using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The objects the game's first scene holds for the code to run, with the values the scene gives them.
/// Every object is built inactive and woken once its fields are set, as a loaded scene is.
/// </summary>
public static class FirstScene
{
	public static GameObject Build()
	{
		// Hands the scene's data to ResourceLoader and sets the feature flags in its Awake, then destroys itself.
		GameObject resources = new GameObject("ResourceLoader");
		resources.SetActive(false);
		ResourceLoaderMono loader = resources.AddComponent<ResourceLoaderMono>();
		loader.weaponDefinitions = new WeaponDefinition[0];
		loader.noveltyWeaponDefinitions = new WeaponDefinition[0];
		loader.armourDefinitions = new ArmourDefinition[0];
		loader.brainDefinitions = new EnemyDefinition[0];
		loader.henchmenDefinitions = new EnemyDefinition[0];
		loader.allyDefinitions = new AllyDefinition[0];
		loader.brainDeathSounds = new AudioAndVolume[0];
		loader.enemyHenchmanDeathSounds = new AudioAndVolume[0];
		loader.enemyHenchmanExplodeSounds = new AudioAndVolume[0];
		loader.heroDeathSounds = new AudioAndVolume[0];
		loader.heroExplodeSounds = new AudioAndVolume[0];
		loader.prefabTest = new GameObject[0];

		GameObject deepThought = new GameObject("DeepThought");
		deepThought.SetActive(false);
		deepThought.AddComponent<XMLLoaderBehaviour>();
		DeepThoughtBehaviour host = deepThought.AddComponent<DeepThoughtBehaviour>();
		host.rootXml = Resources.Load("DeepThoughtRoot") as TextAsset;
		host.preInitialisationPrefabs = new GameObject[0];
		host.delayedInitialisationPrefabs = new GameObject[0];
		host.launchPrefabs = new GameObject[0];
		host.launchPrefabs_Web = new GameObject[0];
		host.launchPrefabs_Mobile = new GameObject[0];
		host.signalLoadedResourcePrefabs = new ResourceGroup[0];
		host.trustedDomains = new string[0];
		GameApplicationBinder binder = deepThought.AddComponent<GameApplicationBinder>();
		binder.fonts = new List<FontPack>();
		deepThought.AddComponent<GameSceneInitialise>();
		deepThought.AddComponent<FlowLoader>();

		// The device bridge, which native code messages by this name.
		GameObject bridge = new GameObject("ExternalMessageHandler");
		bridge.AddComponent<ExternalMessageHandler>();
		bridge.AddComponent<DontDestroyOnLoad>();

		resources.SetActive(true);
		deepThought.SetActive(true);
		return deepThought;
	}
}

/// <summary>
/// Runs the first scene in real time until the game quits. Each line on standard input names a key
/// (KeyCode, e.g. Escape, Return, LeftArrow, Alpha1) pressed for one frame; keys typed while loading
/// wait until it has finished. The end of input quits once every key typed has been pressed.
/// </summary>
public static class Program
{
	static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
	static volatile bool inputEnded;
	static bool keyWasPressed;

	public static void Main()
	{
		Thread reader = new Thread(ReadInput);
		reader.IsBackground = true;
		reader.Start();

		FirstScene.Build();
		FrameDriver.RunUntilQuit(1f / 60f, NextInput, true, 0);
	}

	static void ReadInput()
	{
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			lines.Enqueue(line.Trim());
		}
		inputEnded = true;
	}

	/// <summary>
	/// A key is held for one frame and released for the next, so a key typed twice is pressed twice.
	/// </summary>
	static FrameInput NextInput()
	{
		FrameInput input = new FrameInput();
		input.keys = new List<KeyCode>();
		if (keyWasPressed)
		{
			keyWasPressed = false;
			return input;
		}
		bool ended = inputEnded;
		if (lines.IsEmpty)
		{
			if (ended) Application.Quit();
			return input;
		}
		string line;
		if (DeepThoughtBehaviour.IsLoadFinished && lines.TryDequeue(out line))
		{
			KeyCode key;
			if (Enum.TryParse(line, true, out key))
			{
				input.keys.Add(key);
				keyWasPressed = true;
			}
			else if (line.Length > 0)
			{
				Debug.LogWarning("Unknown key: " + line);
			}
		}
		return input;
	}
}
