/*
 * Instantiates the assigned DeepThought prefab when no DeepThoughtBehaviour exists yet, and keeps
 * the player running in the background.
 */
using UnityEngine;

public class DeepThoughtRef : MonoBehaviour 
{
	public GameObject deepThought;
	
	// Use this for initialization
	private void Awake() 
	{
		Application.runInBackground = true;
        if (FindObjectOfType(typeof(DeepThoughtBehaviour)) == null)
        {
		    Instantiate(deepThought);
        }
	}
	
}
