using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// The armours of ResourceLoader (the scene's data).
/// </summary>
public class ArmourFacade : Neuron
{
	public ArmourFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<ArmourFacade>.Register(this);
	}

	private static ArmourDefinition[] Definitions
	{
		get { return ResourceLoader.Instance.armourDefinitions ?? new ArmourDefinition[0]; }
	}

	public ArmourDefinition GetArmour(string armourName)
	{
		return System.Array.Find(Definitions, d => d.armourName == armourName);
	}

	public void clearPrefabs()
	{
		foreach (ArmourDefinition definition in Definitions)
		{
			definition.clearPrefab();
		}
	}

	/// <summary>
	/// A random armour the player does not own, from the packs when premium is set and from the
	/// default armours otherwise; empty when there is none.
	/// </summary>
	public string getNameOfArmourNotOwned(bool premium)
	{
		List<ArmourDefinition> notOwned = new List<ArmourDefinition>(Definitions).FindAll(d => !d.IsOwned && (d.armourCategory != Armour.ARMOUR_CATEGORY_STRINGS[0]) == premium);
		return notOwned.Count == 0 ? string.Empty : notOwned[Random.Range(0, notOwned.Count)].armourName;
	}
}
