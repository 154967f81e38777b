using System;
using UnityEngine;

/// <summary>
/// A sidekick, set in the scene's ResourceLoaderMono. Its model is the Resources prefab named
/// allyName; armourName is the armour it wears (its HUD portrait).
/// </summary>
[Serializable]
public class AllyDefinition : PrefabDefinition
{
	public string allyName;
	public string armourName;
	public int allyLevel;
	public RangedAttack weapon;

	protected override string prefabPath
	{
		get { return allyName; }
	}

	public string getAllyArmourName()
	{
		return armourName;
	}

	public GameObject InstantiateHDPrefab(Vector3 position, Quaternion rotation, bool usePrefabSpawner)
	{
		return getHDInstance(position, rotation, usePrefabSpawner);
	}
}
