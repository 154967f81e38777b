using System.IO;
using DeepThought;
using UnityEngine;

/// <summary>
/// Boots the first scene as the start does, and builds a screen's GameObject as its prefab holds it:
/// a GUIEd_Screen named after its location, the screen's manager, and the GUIEd_Objects its code looks up.
/// </summary>
public static class ScreenTestKit
{
	/// <summary>
	/// sceneSettings, when given, runs once the scene's objects are awake and before the tree is built,
	/// as a scene's own inspector values would (e.g. another build's feature flags).
	/// </summary>
	public static DeepThoughtRoot Boot(System.Action sceneSettings = null)
	{
		FrameDriver.Reset();
		// A new start: no state cached by an earlier one.
		StateService.clearCache();
		FrameDriver.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "ScreenTests-" + System.Guid.NewGuid() + ".xml");
		FirstScene.Build();
		if (sceneSettings != null)
		{
			sceneSettings();
		}
		// The first frame starts the load, which clears the finished flag an earlier boot left set.
		int frames = 0;
		do
		{
			FrameDriver.Step(0.05f);
		}
		while (!DeepThoughtBehaviour.IsLoadFinished && ++frames < 2000);
		return DeepThoughtBehaviour.Instance.RootNeuron;
	}

	/// <summary>
	/// The screen's prefab: a GUIEd_Screen named after its location with the manager T, and one
	/// GUIEd_Object for each slash path given (parents made as needed); T = GUIEd_Screen for a screen with no
	/// manager. Its dock registers on the next frame.
	/// </summary>
	public static T MakeScreen<T>(string location, params string[] objectPaths) where T : Component
	{
		return MakeScreen<T>(location, null, objectPaths);
	}

	/// <summary>As above; prepare sets what else the prefab holds (buttons' events, packs) before the dock is built.</summary>
	public static T MakeScreen<T>(string location, System.Action<GameObject> prepare, params string[] objectPaths) where T : Component
	{
		GameObject screen = new GameObject(location + "(Clone)");
		screen.AddComponent<GUIEd_Screen>();
		foreach (string path in objectPaths)
		{
			Transform parent = screen.transform;
			foreach (string name in path.Split('/'))
			{
				Transform child = parent.Find(name);
				if (child == null)
				{
					child = new GameObject(name).transform;
					child.parent = parent;
					child.gameObject.AddComponent<GUIEd_Object>();
				}
				parent = child;
			}
		}
		if (prepare != null)
		{
			prepare(screen);
		}
		T manager = screen.GetComponent<T>();
		if (manager == null)
		{
			manager = screen.AddComponent<T>();
		}
		FrameDriver.Step(0.05f);
		return manager;
	}

	/// <summary>The question pop-up, which many screens' handlers show.</summary>
	public static ScreenManagerQuestionPopUp MakeQuestionPopUp()
	{
		return MakeScreen<ScreenManagerQuestionPopUp>("QuestionPopUp", "contentPanel/labelAndInput/Label",
			"contentPanel/labelAndInput/codeEntryBG/inputTextArea/InputTextField/Text", "contentPanel/labelAndInput/LEGOidProgress", "contentPanel/labelAndInput/LocalProgress",
			"contentPanel/labelAndInput/LEGOidPoints", "contentPanel/labelAndInput/LocalPoints", "contentPanel/labelAndInput/heroPointsLEGOid",
			"contentPanel/labelAndInput/heroPointsLocal", "contentPanel/labelOnly/Label", "contentPanel/innerImagePanel/innerPanelTitleBar/TitleLabel",
			"contentPanel/LEGOID", "contentPanel/laptop", "RefuseButton/Label", "AcceptButton/Label", "OkButton/Label");
	}

	/// <summary>Shows a location through the flow, as a followed link does, and runs a second of frames.</summary>
	public static void Show(string location)
	{
		Facades<FlowFacade>.Instance.CurrentLocation = location;
		for (int i = 0; i < 20; ++i)
		{
			FrameDriver.Step(0.05f);
		}
	}

	/// <summary>Calls a handler on the screen as a button's receiver does, and runs a frame.</summary>
	public static void Press(Component screen, string handler)
	{
		screen.gameObject.SendMessage(handler);
		FrameDriver.Step(0.05f);
	}
}
