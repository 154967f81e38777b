using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A goal on an ice rink: a puck pushed into its trigger scores, and the rinks put a new puck on
/// the ice. Goals are kept in a static list like the rinks, so a level restart can reset them.
/// </summary>
public class Goal : MonoBehaviour {
	private static List<Goal> AllGoals = new List<Goal>();
	
	public int goalsScored;
	
	public static void ResetAllGoals() {
		for (int i = AllGoals.Count - 1; i >= 0; i--) {
			if (AllGoals[i] == null) {
				AllGoals.RemoveAt(i);
				continue;
			}
			AllGoals[i].goalsScored = 0;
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
		goalsScored++;
		IceRink.ResetAllIceRinks();
	}
}
