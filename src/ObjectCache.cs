using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pool of one prefab: every instance made from it, and those waiting to be spawned again.
/// </summary>
public class ObjectCache {
	public GameObject prefab;
	public List<GameObject> instances = new List<GameObject>();
	public Stack<GameObject> availableInstances = new Stack<GameObject>();
	
	public ObjectCache(GameObject prefab) {
		this.prefab = prefab;
	}
	
	/// <summary>
	/// Destroys the instances not in use; with doIncludeActive, those in use as well.
	/// </summary>
	public void empty(bool doIncludeActive) {
		List<GameObject> toDestroy = doIncludeActive ? new List<GameObject>(instances) : new List<GameObject>(availableInstances);
		foreach (GameObject instance in toDestroy) {
			instances.Remove(instance);
			if (instance != null) {
				Object.Destroy(instance);
			}
		}
		availableInstances.Clear();
	}
}
