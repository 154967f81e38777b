/*
 * Stores a position offset on a GameObject, zero unless set.
 */
using UnityEngine;

public class ObjectPositionOffset : MonoBehaviour {
	public Vector3 offset = Vector3.zero;
}
