using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A goal on an ice rink: a puck pushed into its trigger is taken off and the rinks put a new puck
/// on the ice. Goals are kept in a static list like the rinks.
/// </summary>
public class Goal : MonoBehaviour {
	private static List<Goal> AllGoals = new List<Goal>();
	
	public static void ResetAllGoals() {
		for (int i = AllGoals.Count - 1; i >= 0; i--) {
			if (AllGoals[i] == null) {
				AllGoals.RemoveAt(i);
			}
		}
	}
	
	public static void ClearInstances() {
		AllGoals.Clear();
	}
	
	void Start() {
		if (!AllGoals.Contains(this)) {
			AllGoals.Add(this);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Puck>() == null) {
			return;
		}
		IceRink.ResetAllIceRinks();
	}
}
