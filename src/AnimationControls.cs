using UnityEngine;

/// <summary>
/// Split-body animation: the lower body runs or idles by how far the actor moved in the frame, at
/// a speed in step with it; the upper body follows the lower unless startAnimatingUpper holds it in
/// its idle (aiming) pose until stopAnimatingUpper.
/// </summary>
public class AnimationControls : MonoBehaviour {
	public string lowerIdleAnimName;
	public string lowerRunAnimName;
	public string upperIdleAnimName;
	public string upperRunAnimName;
	public float lowerIdleAnimSpeed = 1f;
	public float lowerRunAnimSpeed = 1f;
	public float upperIdleAnimSpeed = 1f;
	public float upperRunAnimSpeed = 1f;
	public float movementAnimSpeedRatio = 4f;
	
	[System.NonSerialized]
	public Vector3 positionLastFrame;
	
	private bool isAnimatingUpper;
	
	private const float MIN_RUN_SPEED = 0.1f;
	
	void OnEnable() {
		positionLastFrame = transform.position;
	}
	
	public void startAnimatingUpper() {
		isAnimatingUpper = true;
	}
	
	public void stopAnimatingUpper() {
		isAnimatingUpper = false;
	}
	
	void LateUpdate() {
		Vector3 moved = transform.position - positionLastFrame;
		moved.y = 0;
		float speed = Time.deltaTime > 0 ? Vector3.Distance(moved, Vector3.zero) / Time.deltaTime : 0;
		positionLastFrame = transform.position;
		
		if (animation == null) {
			return;
		}
		bool isRunning = speed > MIN_RUN_SPEED;
		float runRate = speed / movementAnimSpeedRatio;
		playOnly(lowerIdleAnimName, lowerRunAnimName, isRunning, lowerIdleAnimSpeed, lowerRunAnimSpeed * runRate);
		playOnly(upperIdleAnimName, upperRunAnimName, isRunning && !isAnimatingUpper, upperIdleAnimSpeed, upperRunAnimSpeed * runRate);
	}
	
	private void playOnly(string idleName, string runName, bool isRunning, float idleSpeed, float runSpeed) {
		AnimationState idle = string.IsNullOrEmpty(idleName) ? null : animation[idleName];
		AnimationState run = string.IsNullOrEmpty(runName) ? null : animation[runName];
		if (idle != null) {
			idle.enabled = !isRunning;
			idle.weight = 1;
			idle.speed = idleSpeed;
		}
		if (run != null) {
			run.enabled = isRunning;
			run.weight = 1;
			run.speed = runSpeed;
		}
	}
}
