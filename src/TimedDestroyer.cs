/*
 * Destroys its game object once time seconds have passed after startTimer, optionally shrinking it
 * to zero first. Update does nothing while startTime holds its -1 sentinel; destruction goes
 * through PrefabSpawner in play mode and DestroyImmediate otherwise.
 */
using UnityEngine;

public class TimedDestroyer : MonoBehaviour 
{
	public bool startTimerOnAwake;
	public float time;
	public bool doShrink;

	private float startTime = -1.0f;
	
	private Vector3 shrinkVector;
	private float shrinkTime = 0.2f;
	
	public void Awake()
	{
		if(startTimerOnAwake)
			startTimer();
	}

	public void OnEnable()
	{
		if(startTimerOnAwake)
			startTimer();
	}
	
	public void startTimer(float time, bool doShrink)
	{
		this.time = time;
		this.doShrink = doShrink;
		startTimer();
	}
	
	public void startTimer()
	{
		startTime = Time.time;
		
		// The rate is the current x scale per 0.2 s, applied to all three axes: a scale of 2
		// shrinks by 10 per second and reaches zero in 0.2 s.
		if(doShrink)
			shrinkVector = Vector3.one * (1.0f / shrinkTime) * gameObject.transform.localScale.x;
	}
	
	private void Update()
	{
		if(startTime != -1.0f && Time.time > startTime + time)
		{
			if(doShrink)
			{
				gameObject.transform.localScale -= (shrinkVector * Time.deltaTime);
				
				if(gameObject.transform.localScale.x <= 0.0f)
					destroy();
			}
			else
				destroy();
		}
	}
	
	private void destroy()
	{
		if(Application.isPlaying)
		{
			PrefabSpawner.Destroy(gameObject);
		}
		else
		{
			DestroyImmediate(gameObject);
			
		}
	}
	
}
