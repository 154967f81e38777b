using UnityEngine;

/// <summary>
/// A named list of Resources prefabs that DeepThoughtBehaviour loads and clears together.
/// </summary>
[System.Serializable]
public class ResourceGroup
{
	public string name;
	public string[] resourceLocations;
	public bool overrideDontDestroyOnLoadWith;
	public GameObject[] loadedResources;
	public bool hasBeenLoaded;
}
