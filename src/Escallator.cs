using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A moving walkway: tagged actors standing inside its collider's bounds are carried along its
/// forward direction. Kept in a static list like the ice rinks so a level restart can reset it.
/// </summary>
[RequireComponent(typeof(Collider))]
public class Escallator : MonoBehaviour {
	private static List<Escallator> AllEscallators = new List<Escallator>();
	
	public float speed = 3f;
	public string[] affectedTags;
	
	private Bounds bounds;
	private List<GameObject> targets = new List<GameObject>();
	
	public static void ResetAllEscallators() {
		for (int i = AllEscallators.Count - 1; i >= 0; i--) {
			if (AllEscallators[i] == null) {
				AllEscallators.RemoveAt(i);
			}
		}
	}
	
	public static void ClearInstances() {
		AllEscallators.Clear();
	}
	
	void Start() {
		bounds = collider.bounds;
		if (!AllEscallators.Contains(this)) {
			AllEscallators.Add(this);
		}
	}
	
	void Update() {
		if (affectedTags == null) {
			return;
		}
		targets.Clear();
		PrefabSpawner.FindGameObjectsWithTags(affectedTags, ref targets);
		foreach (GameObject target in targets) {
			if (bounds.Contains(target.transform.position)) {
				target.transform.position += transform.forward * speed * Time.deltaTime;
			}
		}
	}
}
