/*
 * Toggles particle sparks each frame with a random draw; the light is switched off at start.
 */
using UnityEngine;

public class weldSparksRandomiser : MonoBehaviour {
	private ParticleSystem sparks;
	
	private Light sparksLight;
	void Start () {
		sparks = transform.particleSystem;
		sparksLight = transform.light;
		sparksLight.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		// About one frame in ten plays the sparks; every other frame stops them.
		if(Random.Range(0,100) < 10)
		{
			sparks.Play ();
		}
		else
		{
			sparks.Stop();
		}
		
	}
}
