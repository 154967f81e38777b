using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// The weapons and novelty weapons of ResourceLoader (the scene's data).
/// </summary>
public class WeaponFacade : Neuron
{
	public WeaponFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<WeaponFacade>.Register(this);
	}

	private static WeaponDefinition[] Weapons
	{
		get { return ResourceLoader.Instance.weaponDefinitions ?? new WeaponDefinition[0]; }
	}

	private static WeaponDefinition[] NoveltyWeapons
	{
		get { return ResourceLoader.Instance.noveltyWeaponDefinitions ?? new WeaponDefinition[0]; }
	}

	public WeaponDefinition GetWeapon(int index)
	{
		return Weapons[index];
	}

	public WeaponDefinition GetWeapon(string weaponName)
	{
		return System.Array.Find(Weapons, d => d.weaponName == weaponName) ?? System.Array.Find(NoveltyWeapons, d => d.weaponName == weaponName);
	}

	public int getNumWeaponsInCategory(string category)
	{
		return System.Array.FindAll(Weapons, d => d.weaponCategoryName == category).Length;
	}

	public void clearPrefabs()
	{
		foreach (WeaponDefinition definition in Weapons)
		{
			definition.clearPrefab();
		}
		foreach (WeaponDefinition definition in NoveltyWeapons)
		{
			definition.clearPrefab();
		}
	}

	/// <summary>
	/// A random weapon the player does not own, from the packs when premium is set and from the
	/// default weapons otherwise; empty when there is none.
	/// </summary>
	public string getNameOfWeaponNotOwned(bool premium)
	{
		List<WeaponDefinition> notOwned = new List<WeaponDefinition>(Weapons).FindAll(d => !d.IsAvailible && (d.weaponCategoryName != Weapon.WEAPON_CATEGORY_STRINGS[0]) == premium);
		return notOwned.Count == 0 ? string.Empty : notOwned[Random.Range(0, notOwned.Count)].weaponName;
	}

	public string getNameOfRandomNoveltyWeapon()
	{
		return NoveltyWeapons.Length == 0 ? string.Empty : NoveltyWeapons[Random.Range(0, NoveltyWeapons.Length)].weaponName;
	}
}
