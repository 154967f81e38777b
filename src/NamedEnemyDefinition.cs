/*
 * Loads a named enemy's prefab and its optional HD variant from resources by name, spawns them and
 * releases them again. createNamedEnemy initializes the spawn, then overrides its stats from the
 * player's core level. getNamedEnemyPrefab also fills health and effectiveLevel from the prefab's
 * Enemy script.
 */
using UnityEngine;
using System.Collections;

public class NamedEnemyDefinition {
	public string enemyName;
	public Enemy enemyScript;
	public int health;
	public int effectiveLevel;
	
	private GameObject _enemyPrefab;
	private GameObject _enemyDestroyedPrefab;
	private GameObject _hdEnemyPrefab;
	private bool _hasPrefab;
	private bool _hasHDPrefab;
	private bool _hasDestroyedPrefab;
	
	public NamedEnemyDefinition(string enemyName) {
		this.enemyName = enemyName;
	}
	
	/// <summary>
	/// These assignments replace what init set. Core level 20 gives speedDecimal 0.5, health 2000
	/// and ranged damage 2, which take effect through the reset calls.
	/// </summary>
	public GameObject createNamedEnemy(Vector3 position, Quaternion rotation) {
		if (!getNamedEnemyPrefab()) {
			return null;
		}
		
		GameObject createdEnemy = PrefabSpawner.Spawn(_enemyPrefab, position, rotation);
		
		Actor actor = createdEnemy.GetComponent<Actor>();
		actor.init();
		
		int coreLevel = Facades<PlayerDataFacade>.Instance.coreLevel;
		actor.armourEffects.speedDecimal = coreLevel/40f;
		actor.armourEffects.health = coreLevel * 100;
		actor.attackEffects.rangedAttackDamage = coreLevel/10f;
		actor.resetHealth();
		actor.resetSpeed();
		
		return createdEnemy;
	}
	
	/// <summary>
	/// A missing resource returns false. Without an Enemy script the prefab is not kept, health and
	/// level are set to int.MaxValue and false is returned.
	/// </summary>
	private bool getNamedEnemyPrefab() {
		// A cached prefab returns at once. A failed load leaves the field null and is retried on
		// the next call.
		if (_enemyPrefab != null) {
			return true;
		}
		
		_enemyPrefab = Resources.Load(enemyName) as GameObject;
		if (_enemyPrefab == null) {
			return false;
		}
		enemyScript = _enemyPrefab.GetComponent<Enemy>();
		if (enemyScript == null) {
			if (Debug.isDebugBuild) {
				Debug.LogWarning("Enemy [" + _enemyPrefab.name + "] does not have an Enemy script!");
			}
			_enemyPrefab = null;
			health = int.MaxValue;
			effectiveLevel = int.MaxValue;
			return false;
		}
		health = enemyScript.baseHealth;
		effectiveLevel = enemyScript.effectiveLevel;
		
		_hasPrefab = true;
		return true;
	}
	
	private bool getHDPrefab() {
		if (_hdEnemyPrefab != null) {
			return true;
		}
		
		// The HD variant lives at the enemy name plus "_HD". A missing one returns false and is
		// retried next time.
		_hdEnemyPrefab = Resources.Load(enemyName + "_HD") as GameObject;
		
		_hasHDPrefab = _hdEnemyPrefab != null;
		return _hasHDPrefab;
	}
	
	public GameObject getNamedEnemyHD(Vector3 position, Quaternion rotation) {
		if (!getHDPrefab()) {
			return null;
		}
		
		// HD copies are spawned without init or any stat changes.
		return PrefabSpawner.Spawn(_hdEnemyPrefab, position, rotation);
	}
	
	public IEnumerator clearPrefabs() {
		if (_hasPrefab) {
			// Each loaded prefab is evicted from the spawner cache. Its field is then pointed at a
			// new empty object, which is destroyed; enemyScript is left as it is.
			PrefabSpawner.EmptyObjectFromCache(_enemyPrefab);
			_enemyPrefab = new GameObject();
			GameObject.Destroy(_enemyPrefab);
			_hasPrefab = false;
		}
		if (_hasHDPrefab) {
			PrefabSpawner.EmptyObjectFromCache(_hdEnemyPrefab);
			_hdEnemyPrefab = new GameObject();
			GameObject.Destroy(_hdEnemyPrefab);
			_hasHDPrefab = false;
		}
		if (_hasDestroyedPrefab) {
			PrefabSpawner.EmptyObjectFromCache(_enemyDestroyedPrefab);
			_enemyDestroyedPrefab = new GameObject();
			GameObject.Destroy(_enemyDestroyedPrefab);
		}
		yield return new WaitForEndOfFrame();
		
		_hasPrefab = false;
		_hasDestroyedPrefab = false;
	}
}
