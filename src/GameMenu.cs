/*
 * Gives singleton-style access to the scene's GameMenu: Instance returns the cached object or
 * searches the scene for one. Start registers the object and turns off every Light on it and its
 * children, and OnDestroy clears the cache.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour
{
	private static GameMenu _instance;

	public GameMenu ()
	{
	}

	public static GameMenu Instance {
		get {
			if (_instance != null) return _instance;
			_instance = FindObjectOfType (typeof(GameMenu)) as GameMenu;
			return _instance;
		}
	}

	void OnDestroy ()
	{
		_instance = null;	
	}

	void Start ()
	{
		_instance = this;
		Light[] lights = this.gameObject.GetComponentsInChildren<Light>();
		foreach(Light l in lights)
		{
			l.enabled = false;
		}
	}

}
