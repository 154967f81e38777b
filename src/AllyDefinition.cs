using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A sidekick, set in the scene's ResourceLoaderMono. Its model is the Resources prefab named
/// allyName; armourName is the armour it wears (its HUD portrait).
/// </summary>
[Serializable]
public class AllyDefinition
{
	public string allyName;
	public string armourName;
	public int allyLevel;
	public RangedAttack weapon;

	private GameObject _prefab;

	public string getAllyArmourName()
	{
		return armourName;
	}

	public bool getPrefab()
	{
		if (_prefab == null)
		{
			_prefab = Resources.Load(allyName) as GameObject;
		}
		return _prefab != null;
	}

	public IEnumerator prepopulatePrefab()
	{
		return PrefabSpawner.PrePopulateCache(_prefab, 1);
	}

	public GameObject InstantiateHDPrefab(Vector3 position, Quaternion rotation, bool usePrefabSpawner)
	{
		getPrefab();
		return usePrefabSpawner ? PrefabSpawner.Spawn(_prefab, position, rotation) : (GameObject)GameObject.Instantiate(_prefab, position, rotation);
	}
}
