using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place enemies enter the level. Released wave groups queue here, one entry per enemy; the
/// wave manager asks for the next spawn each frame and one comes out every timeBetweenSpawns.
/// </summary>
public class WaveEntryPoint : MonoBehaviour {
	public float timeBetweenSpawns = 0.5f;
	
	[System.NonSerialized]
	public Queue<WaveGroup> spawnQueue = new Queue<WaveGroup>();
	
	protected List<GameObject> spawnedObjects = new List<GameObject>();
	private float spawnTimer;
	
	public GameObject spawnFromQueue() {
		spawnTimer -= Time.deltaTime;
		if (spawnQueue.Count == 0 || spawnTimer > 0) {
			return null;
		}
		spawnTimer = timeBetweenSpawns;
		
		WaveGroup group = spawnQueue.Dequeue();
		Transform spawnTransform = getSpawnTransform();
		GameObject spawned;
		if (group.spawnDefinition != null) {
			spawned = group.spawnDefinition.getInstance(spawnTransform.position, spawnTransform.rotation);
		} else {
			spawned = PrefabSpawner.Spawn(group.spawnPrefab, spawnTransform.position, spawnTransform.rotation);
			Actor actor = spawned.GetComponent<Actor>();
			if (actor != null) {
				actor.init();
			}
		}
		spawnedObjects.Add(spawned);
		return spawned;
	}
	
	protected virtual Transform getSpawnTransform() {
		return transform;
	}
	
	/// <summary>
	/// Forgets the spawned objects that have died since the last call and returns how many.
	/// </summary>
	public int removeDeadObjects() {
		int numDead = 0;
		for (int i = spawnedObjects.Count - 1; i >= 0; i--) {
			if (WaveManager.isDead(spawnedObjects[i])) {
				spawnedObjects.RemoveAt(i);
				numDead++;
			}
		}
		return numDead;
	}
	
	public void destroyAllSpawnedObjects() {
		for (int i = spawnedObjects.Count - 1; i >= 0; i--) {
			GameObject spawned = spawnedObjects[i];
			if (spawned != null && spawned.activeInHierarchy) {
				Actor.removeQuietly(spawned);
			}
		}
		spawnedObjects.Clear();
		spawnTimer = 0;
	}
}
