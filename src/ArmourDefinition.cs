using System;
using UnityEngine;

/// <summary>
/// An armour the hero can wear, set in the scene's ResourceLoaderMono. Its model is the Resources
/// prefab at prefabLocation; whether the player owns it is kept in purchases/armours.
/// </summary>
[Serializable]
public class ArmourDefinition : PrefabDefinition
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

	protected override string prefabPath
	{
		get { return prefabLocation; }
	}

	public bool IsOwned
	{
		get { return Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/armours/" + armourName, true).Boolean; }
		set { Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/armours/" + armourName, true).Boolean = value; }
	}

	public static void addHeroIndicator(GameObject hero)
	{
		ObjectPositionManager.addHeroIndicator(hero);
	}
}
