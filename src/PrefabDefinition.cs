using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A definition whose model is a Resources prefab, loaded on first use and spawned through the
/// PrefabSpawner pool or instantiated anew.
/// </summary>
[Serializable]
public abstract class PrefabDefinition
{
	private GameObject _prefab;

	protected abstract string prefabPath { get; }

	public bool getPrefab()
	{
		if (_prefab == null)
		{
			_prefab = Resources.Load(prefabPath) as GameObject;
		}
		return _prefab != null;
	}

	public IEnumerator prepopulatePrefab()
	{
		return PrefabSpawner.PrePopulateCache(_prefab, 1);
	}

	public GameObject getHDInstance(Vector3 position, Quaternion rotation, bool usePrefabSpawner)
	{
		getPrefab();
		return usePrefabSpawner ? PrefabSpawner.Spawn(_prefab, position, rotation) : (GameObject)GameObject.Instantiate(_prefab, position, rotation);
	}

	public void clearPrefab()
	{
		if (_prefab != null)
		{
			PrefabSpawner.EmptyObjectFromCache(_prefab);
			_prefab = null;
		}
	}
}
