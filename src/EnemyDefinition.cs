/*
 * Describes one spawnable enemy type with its resource path, stats and power levels. It loads the
 * prefab on first use, spawns initialized instances and releases the prefab again. getPrefab
 * caches the loaded prefab and its Enemy component, and the accessors and getInstance all go
 * through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class EnemyDefinition {
	public string enemyName;
	public string prefabLocation;
	public int health;
	public int effectiveLevel;
	public float[] powerLevels;
	
	private GameObject _enemyPrefab;
	private GameObject _enemyDestroyedPrefab;
	private bool _hasPrefab;
	private bool _hasDestroyedPrefab;
	
	private Enemy _enemyScript;
	
	public RangedAttack primaryRangedAttack;
	
	
	/// <summary>
	/// Loads from prefabLocation only once; later calls return the cached result.
	/// </summary>
	public bool getPrefab() {
		if (_hasPrefab) {
			return true;
		}
		
		_enemyPrefab = Resources.Load(prefabLocation) as GameObject;
		_enemyScript = _enemyPrefab.GetComponent<Enemy>();
		
		_hasPrefab = true;
		return true;
	}
	
	/// <summary>
	/// Returns the first entry of powerLevels, or 0 when the array is null.
	/// </summary>
	public float powerLevel {
		get {
			if (powerLevels == null) {
				return 0;
			}
			return powerLevels[0];
		}
	}
	
	public GameObject enemyPrefab {
		get {
			if (getPrefab()) {
				return _enemyPrefab;
			}
			return null;
		}
	}
	
	public Enemy enemyScript {
		get {
			if (getPrefab()) {
				return _enemyScript;
			}
			return null;
		}
	}
	
	public GameObject getInstance() {
		return getInstance(Vector3.zero, Quaternion.identity);
	}
	
	public GameObject getInstance(Vector3 position, Quaternion rotation) {
		if (!getPrefab()) {
			return null;
		}
		
		GameObject enemy = PrefabSpawner.Spawn(_enemyPrefab, position, rotation);
		Enemy script = enemy.GetComponent<Enemy>();
		// A spawned copy keeps any destroyedPrefab it already has. init runs on every spawn.
		if (script != null && script.destroyedPrefab == null) {
			script.destroyedPrefab = _enemyDestroyedPrefab;
		}
		
		if (script != null) {
			script.init();
		}
		
		return enemy;
	}
	
	public IEnumerator clearPrefabs() {
		if (_hasPrefab) {
			PrefabSpawner.EmptyObjectFromCache(_enemyPrefab);
			_enemyPrefab = new GameObject();
			GameObject.Destroy(_enemyPrefab);
		}
		if (_hasDestroyedPrefab) {
			PrefabSpawner.EmptyObjectFromCache(_enemyDestroyedPrefab);
			_enemyDestroyedPrefab = new GameObject();
			GameObject.Destroy(_enemyDestroyedPrefab);
		}
		_enemyScript = null;
		// The loaded flags are cleared only after the frame ends.
		yield return new WaitForEndOfFrame();
		
		_hasPrefab = false;
		_hasDestroyedPrefab = false;
	}
}
