using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the current wave while isActive: each group is released at its spawn time through one of
/// its entry points, spawned objects are counted from unspawned to alive to dead, and once all are
/// dead the HUD is told, and after currentWaveClearTime the wave ends through endOfWave.
/// </summary>
public class WaveManager : MonoBehaviour {
	public bool isActive;
	public Wave[] waves;
	public int currentWaveIdx;
	public Wave currentWave;
	public float currentWaveTime;
	public float lastWaveCompleteTime;
	public float currentWaveClearTime = 2f;
	
	public int totalNumber;
	public int numUnspawned;
	public int numSpawnedAlive;
	public int numSpawnedDead;
	public int additionalSpawnsDead;
	
	public List<GameObject> objectsSpawned = new List<GameObject>();
	public bool hasInformedHudOfWin;
	
	private HashSet<GameObject> additionalSpawns = new HashSet<GameObject>();
	
	/// <summary>
	/// An object counts as dead once its Actor is dead or it has gone back to the pool.
	/// </summary>
	internal static bool isDead(GameObject spawned) {
		if (spawned == null || !spawned.activeInHierarchy) {
			return true;
		}
		Actor actor = spawned.GetComponent<Actor>();
		return actor != null && actor.IsDead;
	}
	
	protected virtual void Update() {
		if (!isActive || currentWave == null || currentWave.waveGroups == null) {
			return;
		}
		
		List<WaveEntryPoint> entryPoints = GetAllEntryPointsUsedSoFarThisWave();
		foreach (WaveEntryPoint entryPoint in entryPoints) {
			int numDead = entryPoint.removeDeadObjects();
			numSpawnedAlive -= numDead;
			numSpawnedDead += numDead;
		}
		for (int i = objectsSpawned.Count - 1; i >= 0; i--) {
			if (isDead(objectsSpawned[i])) {
				if (additionalSpawns.Remove(objectsSpawned[i])) {
					numSpawnedAlive--;
					numSpawnedDead++;
					additionalSpawnsDead++;
				}
				objectsSpawned.RemoveAt(i);
			}
		}
		if (objectsSpawned.Count == 0) {
			additionalSpawns.Clear();
		}
		
		if (hasInformedHudOfWin) {
			currentWaveClearTime -= Time.deltaTime;
			if (currentWaveClearTime <= 0) {
				endOfWave();
			}
			return;
		}
		
		currentWaveTime += Time.deltaTime;
		
		bool isQueueEmpty = true;
		foreach (WaveEntryPoint entryPoint in entryPoints) {
			isQueueEmpty &= entryPoint.spawnQueue.Count == 0;
		}
		while (currentWave.currentGroupIdx < currentWave.waveGroups.Length) {
			WaveGroup group = currentWave.waveGroups[currentWave.currentGroupIdx];
			if (currentWaveTime < group.spawnTimeIndex || (group.doWaitTillPreviousGroupFinished && (numSpawnedAlive > 0 || !isQueueEmpty))) {
				break;
			}
			releaseGroup(group);
			currentWave.currentGroupIdx++;
			isQueueEmpty = false;
		}
		
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave()) {
			if (entryPoint.spawnFromQueue() != null) {
				numUnspawned--;
				numSpawnedAlive++;
			}
		}
		
		if (currentWave.currentGroupIdx >= currentWave.waveGroups.Length && numUnspawned <= 0 && numSpawnedAlive <= 0 && objectsSpawned.Count == 0) {
			hasInformedHudOfWin = true;
			if (ScreenManagerHUD.Instance != null) {
				ScreenManagerHUD.Instance.waveComplete();
			}
		}
	}
	
	private void releaseGroup(WaveGroup group) {
		if (group.potentialEntryPoints == null || group.potentialEntryPoints.Length == 0) {
			return;
		}
		switch (group.waveEntry) {
		case EEntryType.ALL_IN_ONE_RANDOM:
			WaveEntryPoint entryPoint = group.potentialEntryPoints[Random.Range(0, group.potentialEntryPoints.Length)];
			for (int i = 0; i < group.numToSpawn; i++) {
				entryPoint.spawnQueue.Enqueue(group);
			}
			break;
		}
	}
	
	/// <summary>
	/// The entry points of the groups of the current wave released so far, each once.
	/// </summary>
	public List<WaveEntryPoint> GetAllEntryPointsUsedSoFarThisWave() {
		List<WaveEntryPoint> entryPoints = new List<WaveEntryPoint>();
		if (currentWave == null || currentWave.waveGroups == null) {
			return entryPoints;
		}
		for (int i = 0; i < currentWave.currentGroupIdx && i < currentWave.waveGroups.Length; i++) {
			WaveEntryPoint[] potentialEntryPoints = currentWave.waveGroups[i].potentialEntryPoints;
			if (potentialEntryPoints == null) {
				continue;
			}
			foreach (WaveEntryPoint entryPoint in potentialEntryPoints) {
				if (entryPoint != null && !entryPoints.Contains(entryPoint)) {
					entryPoints.Add(entryPoint);
				}
			}
		}
		return entryPoints;
	}
	
	/// <summary>
	/// An object spawned during the wave outside its groups (a dropped brain); it counts towards the
	/// wave's total and must be killed too.
	/// </summary>
	public void spawnAdditionalObject(GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject spawned = PrefabSpawner.Spawn(prefab, position, rotation);
		Actor actor = spawned.GetComponent<Actor>();
		if (actor != null) {
			actor.init();
		}
		objectsSpawned.Add(spawned);
		additionalSpawns.Add(spawned);
		totalNumber++;
		numSpawnedAlive++;
	}
	
	/// <summary>
	/// Stops the wave and moves on to the next one (the last one is replayed).
	/// </summary>
	protected virtual void endOfWave() {
		isActive = false;
		if (waves != null && currentWaveIdx < waves.Length - 1) {
			currentWaveIdx++;
		}
	}
	
	public virtual void reset() {
		lastWaveCompleteTime = currentWaveTime;
		currentWaveTime = 0f;
		additionalSpawnsDead = 0;
		foreach (WaveEntryPoint entryPoint in GetAllEntryPointsUsedSoFarThisWave()) {
			entryPoint.spawnQueue.Clear();
			entryPoint.destroyAllSpawnedObjects();
		}
		for (int i = objectsSpawned.Count - 1; i >= 0; i--) {
			Actor.removeQuietly(objectsSpawned[i]);
		}
		objectsSpawned.Clear();
		if (currentWave != null) {
			currentWave.currentGroupIdx = 0;
		}
		isActive = false;
	}
}
