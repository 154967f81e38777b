/*
 * Runs a timed sequence that switches objects and particle systems on and off once the player
 * walks into an area copied from the collider's bounds. Start saves those bounds and disables the
 * collider. Each frame Update checks the player's position. Once the panel is activated, Update
 * advances a timer and fires every entry whose switch time falls inside that frame's time window.
 * When the timer passes activationTime, deactivateConsole puts every entry back into its opposite
 * state and plays the deactivation sound, after which the player can trigger the panel again.
 */
using UnityEngine;


/// <summary>
/// One scheduled switch that toggles a GameObject, a particle system, or both, once the panel's
/// timer reaches timeToSwitch seconds.
/// </summary>
[System.Serializable]
public class ObjectAndTime
{
    public GameObject objectToSwitch = null;
    public ParticleSystem particleSystemToSwitch = null;
    public float timeToSwitch = 0.0f;
}

public class ControlPanel : MonoBehaviour {
    
    public float activationTime = 6.0f;
    
    public AudioAndVolume activationSound;
    public AudioAndVolume deactivationSound;
    
    public ObjectAndTime[] objectsToActivate;
    public ObjectAndTime[] objectsToDeavtivate;

    /// <summary>
    /// Stays an empty bounds at the origin when there is no collider, so the position test then
    /// only matches the player standing exactly at the world origin.
    /// </summary>
    Bounds activationArea = new Bounds();
    float activationTimer = 0.0f;
    bool isActivated = false;
	
	// Use this for initialization
	void Start () 
    {
	    if(collider != null)
        {
            activationArea = collider.bounds;
            // The collider only supplies the area. After its bounds are copied it is disabled, and
            // checkForPlayerEntry tests against the copy, which does not follow the object if it
            // moves later.
            collider.enabled = false;
	    }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // In low memory mode the panel does nothing, not even the entry check, and a run already
        // in progress freezes where it is.
        if (GameFacade.IS_LOW_MEMORY_MODE)
        {
            return;
        }

	    checkForPlayerEntry();

        // timer logic
        if(isActivated)
        {
            // The window from prevTimer (inclusive) to activationTimer (exclusive) makes each
            // entry fire in exactly one frame. For example, with frames ending at 0.016 and 0.033,
            // an entry at 0.02 fires only in the second frame. An entry at 0 fires on the first
            // frame because prevTimer starts at 0.
            float prevTimer = activationTimer;
            activationTimer += Time.deltaTime;

            // objects to activate
            for(int i = this.objectsToActivate.Length - 1; i >= 0; --i)
            {
                if(this.objectsToActivate[i].timeToSwitch >= prevTimer && this.objectsToActivate[i].timeToSwitch < activationTimer)
                {
                    // switch on and enable any objects that are due to be switched on
                    if(this.objectsToActivate[i].objectToSwitch != null)
                        this.objectsToActivate[i].objectToSwitch.SetActive(true);
                    
                    if(this.objectsToActivate[i].particleSystemToSwitch != null)
                    {
                        this.objectsToActivate[i].particleSystemToSwitch.enableEmission = true;
                        this.objectsToActivate[i].particleSystemToSwitch.Play();
                    }
                }
            }

            // objects to deactivate
            for(int i = this.objectsToDeavtivate.Length - 1; i >= 0; --i)
            {
                if(this.objectsToDeavtivate[i].timeToSwitch >= prevTimer && this.objectsToDeavtivate[i].timeToSwitch < activationTimer)
                {
                    // switch off and disable any objects that are due to be switched off
                    if(this.objectsToDeavtivate[i].objectToSwitch != null)
                        this.objectsToDeavtivate[i].objectToSwitch.SetActive(false);
                    
                    if(this.objectsToDeavtivate[i].particleSystemToSwitch != null)
                    {
                        this.objectsToDeavtivate[i].particleSystemToSwitch.Stop();
                        this.objectsToDeavtivate[i].particleSystemToSwitch.enableEmission = false;
                    }
                }
            }

            // Deactivation runs after both switch loops in the same frame, so an entry that falls
            // in the final frame's window fires and is immediately undone by the reset.
            if(activationTimer > activationTime)
            {
                deactivateConsole();
            }
        }
	}

    void checkForPlayerEntry()
    {
        // The area is only checked while the panel is inactive, so standing in it during a run
        // does not restart the timer. A player still inside after deactivation reactivates the
        // panel on the next frame.
        if (!isActivated && PlayerController.Instance != null && activationArea.Contains(PlayerController.Instance.gameObject.transform.position))
        {
            activateConsole();
        }
	}

    /// <summary>
    /// Calling this while the panel is already active restarts the timer from zero without
    /// resetting objects that have already been switched, so those entries fire again as their
    /// times come round.
    /// </summary>
    public void activateConsole()
    {
        isActivated = true;
        activationTimer = 0.0f;

        if(activationSound != null && activationSound.soundEffect != null)
        {
            Facades<AudioFacade>.Instance.playSFXFromPool(new AudioAndVolume[] {activationSound}, transform.position);
        }
	}

    /// <summary>
    /// Reverses both lists whether or not their entries had fired yet, so every activate-list
    /// object ends off and every deactivate-list object ends on.
    /// </summary>
    public void deactivateConsole()
    {
        isActivated = false;

        // at the end disable objects due a reset
            // objects to activate
        for(int i = this.objectsToActivate.Length - 1; i >= 0; --i)
        {
            // switch off and disable any objects that were due to be switched on
            if(this.objectsToActivate[i].objectToSwitch != null)
                this.objectsToActivate[i].objectToSwitch.SetActive(false);

            if(this.objectsToActivate[i].particleSystemToSwitch != null)
            {
                this.objectsToActivate[i].particleSystemToSwitch.Stop();
                this.objectsToActivate[i].particleSystemToSwitch.enableEmission = false;
            }
        }

            // objects to deactivate
        for(int i = this.objectsToDeavtivate.Length - 1; i >= 0; --i)
        {
            // switch on and enable any objects that were due to be switch off
            if(this.objectsToDeavtivate[i].objectToSwitch != null)
                this.objectsToDeavtivate[i].objectToSwitch.SetActive(true);

            if(this.objectsToDeavtivate[i].particleSystemToSwitch != null)
            {
                this.objectsToDeavtivate[i].particleSystemToSwitch.enableEmission = true;
                this.objectsToDeavtivate[i].particleSystemToSwitch.Play();
            }
        }

        if(deactivationSound != null && deactivationSound.soundEffect != null)
        {
            Facades<AudioFacade>.Instance.playSFXFromPool(new AudioAndVolume[] {deactivationSound}, transform.position);
        }
	}
}
