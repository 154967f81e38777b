using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds ally definitions by name and keeps track of the allies in the level: the main ally
/// (spawned for the player's chosen sidekick) and the extra allies a team pick-up brings in.
/// </summary>
public class AllyManager {
	public static string[] SEASON_ONE_ALLIES = new string[] { "Furno" };
	public static string[] SEASON_TWO_ALLIES = new string[0];
	
	private static AllyManager _instance;
	public static AllyManager Instance {
		get {
			if (_instance == null) {
				_instance = new AllyManager();
			}
			return _instance;
		}
	}
	
	private List<GameObject> extraAllies = new List<GameObject>();
	private Dictionary<string, AllyDefinition> friendAllies = new Dictionary<string, AllyDefinition>();
	
	public AllyDefinition GetAlly(string allyName) {
		AllyDefinition[] definitions = ResourceLoader.Instance.allyDefinitions;
		if (definitions != null) {
			foreach (AllyDefinition definition in definitions) {
				if (definition != null && definition.allyName == allyName) {
					return definition;
				}
			}
		}
		AllyDefinition friend;
		friendAllies.TryGetValue(allyName, out friend);
		return friend;
	}
	
	/// <summary>
	/// The main ally: the active ally in the level that no pick-up brought in.
	/// </summary>
	public GameObject getAllyInstance() {
		Object[] allies = Object.FindObjectsOfType(typeof(PlayerAlly));
		if (allies == null) {
			return null;
		}
		foreach (Object ally in allies) {
			GameObject allyObject = (ally as PlayerAlly).gameObject;
			if (!extraAllies.Contains(allyObject)) {
				return allyObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Brings an extra ally in from its Resources prefab, which despawnAllAlliesExceptMainAlly
	/// later removes.
	/// </summary>
	public GameObject spawnAlly(string allyName, Vector3 position, Quaternion rotation) {
		GameObject ally = PrefabSpawner.Spawn(allyName, position, rotation);
		if (ally == null) {
			return null;
		}
		extraAllies.Add(ally);
		PlayerAlly allyScript = ally.GetComponent<PlayerAlly>();
		if (allyScript != null) {
			allyScript.init();
		}
		return ally;
	}
	
	public void despawnAllAlliesExceptMainAlly() {
		foreach (GameObject ally in extraAllies) {
			if (ally == null || !ally.activeInHierarchy) {
				continue;
			}
			Actor.removeQuietly(ally);
		}
		extraAllies.Clear();
	}
	
	public void resetAllyPositions() {
		Object[] allies = Object.FindObjectsOfType(typeof(PlayerAlly));
		if (allies == null) {
			return;
		}
		foreach (Object ally in allies) {
			(ally as PlayerAlly).clampToAllyPosition();
		}
	}
	
	/// <summary>
	/// Drops the level's allies before another scene is loaded.
	/// </summary>
	public void clearPrefabs() {
		extraAllies.Clear();
	}
	
	/// <summary>
	/// Adds a friend's sidekick under the code typed in, for testing the sidekick request: one of
	/// the season one allies, found by GetAlly under that code from then on.
	/// </summary>
	public void generateFakeTestingFriend(string code) {
		AllyDefinition ally = GetAlly(SEASON_ONE_ALLIES[Random.Range(0, SEASON_ONE_ALLIES.Length)]);
		if (ally != null) {
			friendAllies[code] = ally;
		}
	}
}
