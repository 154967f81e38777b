using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A weapon the hero can carry, set in the scene's ResourceLoaderMono. Its model is the Resources
/// prefab at prefabLocation, whose name starts with weaponName; whether the player owns it is kept
/// in purchases/weapons.
/// </summary>
[Serializable]
public class WeaponDefinition
{
	public string weaponName;
	public string weaponCategoryName;
	public string prefabLocation;
	public int currencyValue;
	public float primaryDamage;
	public float rateOfFire;
	public RangedAttack rangedAttack;

	private GameObject _prefab;

	public bool IsAvailible
	{
		get { return Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/weapons/" + weaponName, true).Boolean; }
		set { Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/weapons/" + weaponName, true).Boolean = value; }
	}

	public bool getPrefab()
	{
		if (_prefab == null)
		{
			_prefab = Resources.Load(prefabLocation) as GameObject;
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
