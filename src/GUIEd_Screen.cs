using DeepThought;
using UnityEngine;

/// <summary>
/// The root of one screen prefab. Once the layout facade exists it builds the screen's dock, named
/// as its GameObject without "(Clone)", builds the node of every GUIEd_Object below it, parents
/// first, and hands the dock to the layout, which starts it inactive.
/// </summary>
[ExecuteInEditMode]
public class GUIEd_Screen : MonoBehaviour
{
	public bool isActive = true;
	public bool interactive = true;
	public bool overlay = false;
	public bool modal = false;
	public bool solo = false;
	public string localisationRoot = string.Empty;
	public bool dontDestroyOnLoad = false;

	public GUIScreenDock _object = null;

	void Start()
	{
		if (Application.isPlaying)
		{
			Build();
		}
	}

	void Update()
	{
		// Screens that arrive before the layout facade is made are built on a later frame.
		if (_object == null && Application.isPlaying)
		{
			Build();
		}
	}

	void OnDestroy()
	{
		if (_object != null && _object.Alive)
		{
			_object.kill();
		}
	}

	private void Build()
	{
		GUILayoutFacade layout = Facades<GUILayoutFacade>.Instance;

		if (layout == null || _object != null)
		{
			return;
		}

		if (dontDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}

		string dockName = gameObject.name.Replace("(Clone)", string.Empty);
		_object = layout.getChild("root").add("<dock name=\"" + dockName + "\"/>", this) as GUIScreenDock;

		RefreshChildren(transform, _object, GetGUICamera());

		layout.AddScreenDock(_object);
	}

	private static Camera GetGUICamera()
	{
		GUIRenderFacade render = Facades<GUIRenderFacade>.Instance;
		return (render != null && render.HasCamera("gui00")) ? render.GetCamera("gui00") : null;
	}

	/// <summary>
	/// Depth first, so each object's parent node exists before it is built.
	/// </summary>
	private static void RefreshChildren(Transform parentTransform, Neuron parentNeuron, Camera guiCamera)
	{
		foreach (Transform child in parentTransform)
		{
			GUIEd_Object guiObject = child.GetComponent<GUIEd_Object>();
			Neuron childNeuron = parentNeuron;

			if (guiObject != null)
			{
				guiObject.Refresh(guiCamera, parentNeuron);
				childNeuron = guiObject._object;
			}

			RefreshChildren(child, childNeuron, guiCamera);
		}
	}

	/// <summary>
	/// Lays every object of the screen out again, as after a change of screen size.
	/// </summary>
	public void Refresh()
	{
		if (_object != null)
		{
			RefreshChildren(transform, _object, GetGUICamera());
		}
	}

	public void SendRefreshMessage()
	{
		SendMessage("OnRefresh", SendMessageOptions.DontRequireReceiver);
	}

	public GUIEd_Object GetGUIObject(string path)
	{
		Transform t = transform.Find(path);

		if (t == null)
		{
			return null;
		}

		return t.gameObject.GetComponent<GUIEd_Object>();
	}
}
