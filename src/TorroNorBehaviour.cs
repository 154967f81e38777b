using UnityEngine;

/// <summary>
/// Marks that the application root is running; the level scripts wait for the facades while it
/// exists.
/// </summary>
public class TorroNorBehaviour : MonoBehaviour {
	public delegate void ReturnFunction();
	
	public static TorroNorBehaviour Instance;
	
	void Awake() {
		Instance = this;
	}
	
	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}
}
