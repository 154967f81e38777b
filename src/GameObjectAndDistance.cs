/*
 * Pairs a GameObject with a float squared distance; nothing here sets either.
 */
using UnityEngine;

public class GameObjectAndDistance {
	public GameObject objectInQuestion;
	public float squareDistanceToObject;
}
