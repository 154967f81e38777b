/*
 * Fires the sparks, animation and light at random moments from a coroutine that never ends.
 */
using UnityEngine;
using System.Collections;

public class pylonSparksRandomiser : MonoBehaviour {
	public ParticleSystem sparks;
	public GameObject animObject;
	
	private Light sparksLight;
	void Start () {
		sparksLight = transform.light;
		StartCoroutine(RandomFlickerCR());
	}
	
	private IEnumerator RandomFlickerCR()
	{
		while(true)
		{
			// The integer Range excludes its maximum, so waits are 1 to 4 whole seconds, and each
			// wait has an even chance of a half-second burst.
			yield return new WaitForSeconds(Random.Range(1,5));
			
			if(Random.Range(0,1000) < 500)
			{
				sparks.Play ();
				animObject.animation.Play();
				if(sparksLight != null)
				{
					sparksLight.enabled = true;
				}
				yield return new WaitForSeconds(0.5f);
				sparks.Stop ();
				if(sparksLight != null)
				{
                    sparksLight.enabled = false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
