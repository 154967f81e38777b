/*
 * Keeps one text per slot with its own hide time and draws each unexpired slot on every GUI pass
 * as a 20-pixel-high row below the last. AddElement grows both arrays together, so they keep the
 * same length.
 */
using UnityEngine;

/// <summary>
/// Debug overlay: numbered lines of text, each shown for its own number of seconds.
/// </summary>
public class GUIDebugManager : MonoBehaviour
{
	private static GUIDebugManager _instance;

	private string[] _texts = new string[0];
	private float[] _hideTimes = new float[0];
	private GUIStyle _style = new GUIStyle();

	public static GUIDebugManager Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void AddElement(int slot, string text, float seconds)
	{
		if (slot >= _texts.Length)
		{
			System.Array.Resize(ref _texts, slot + 1);
			System.Array.Resize(ref _hideTimes, slot + 1);
		}

		_texts[slot] = text;
		// Real time since start-up ignores Time.timeScale; for example, 5 seconds added at 12.0
		// hides the text at 17.0.
		_hideTimes[slot] = Time.realtimeSinceStartup + seconds;
	}

	void OnGUI()
	{
		for (int i = 0; i < _texts.Length; i++)
		{
			if (_texts[i] != null && Time.realtimeSinceStartup < _hideTimes[i])
			{
				GUI.Label(new Rect(10, 10 + i * 20, Screen.width - 20, 20), _texts[i], _style);
			}
		}
	}
}
