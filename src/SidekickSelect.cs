/*
 * Keeps a lazily found single instance of this component and, on Start, turns off every light on
 * itself and its active children.
 */
using UnityEngine;

public class SidekickSelect : MonoBehaviour
{
    private static SidekickSelect _instance;

    public static SidekickSelect Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
			_instance = FindObjectOfType(typeof(SidekickSelect)) as SidekickSelect;
			
			return _instance;
        }
    }
	
	private void OnDestroy()
	{
		// Clearing the static reference makes the next Instance call search the scene again
		// instead of returning a destroyed component.
		_instance = null;
	}
	
    private void Start()
    {
    	_instance = this;
        Light[] lights = this.gameObject.GetComponentsInChildren<Light>();
        foreach (Light light in lights)
        {
            light.enabled = false;
        }
    }
}
