/*
 * Each frame, turns the object to face its parent's left, kept horizontal.
 */
using UnityEngine;

public class KeepGOWorldLevel : MonoBehaviour {
	private void Update() {
		Vector3 viewVector = -transform.parent.transform.right;
		viewVector.y = 0;
		transform.LookAt(transform.position + viewVector);
	}
}
