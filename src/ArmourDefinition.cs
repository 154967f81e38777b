using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// An armour the hero can wear, set in the scene's ResourceLoaderMono. Its model is the Resources
/// prefab at prefabLocation; whether the player owns it is kept in purchases/armours.
/// </summary>
[Serializable]
public class ArmourDefinition
{
	public string armourName;
	public string armourCategory;
	public string prefabLocation;
	public int CurrencyValue;
	public int ExperienceValue;
	public int armourValue;
	public int powerValue;
	public int speedValue;
	public DefenseProperties defenseProperties = new DefenseProperties();

	private GameObject _prefab;

	public bool IsOwned
	{
		get { return Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/armours/" + armourName, true).Boolean; }
		set { Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/armours/" + armourName, true).Boolean = value; }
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

	public static void addHeroIndicator(GameObject hero)
	{
		ObjectPositionManager.addHeroIndicator(hero);
	}
}
