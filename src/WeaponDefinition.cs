using System;

/// <summary>
/// A weapon the hero can carry, set in the scene's ResourceLoaderMono. Its model is the Resources
/// prefab at prefabLocation, whose name starts with weaponName; whether the player owns it is kept
/// in purchases/weapons.
/// </summary>
[Serializable]
public class WeaponDefinition : PrefabDefinition
{
	public string weaponName;
	public string weaponCategoryName;
	public string prefabLocation;
	public int currencyValue;
	public float primaryDamage;
	public float rateOfFire;
	public RangedAttack rangedAttack;

	protected override string prefabPath
	{
		get { return prefabLocation; }
	}

	public bool IsAvailible
	{
		get { return Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/weapons/" + weaponName, true).Boolean; }
		set { Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/purchases/weapons/" + weaponName, true).Boolean = value; }
	}
}
