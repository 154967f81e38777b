/*
 * Fills shield icons, in order, with an armour's resistances and hides any icons left unused.
 */
using System.Collections.Generic;

/// <summary>
/// Shows an armour's special resistances, one per shield icon ("EffectIcon01", "EffectIcon02" ...),
/// as WeaponEffectDisplayManager shows a weapon's effect.
/// </summary>
public class ArmourResistanceDisplayManager
{
	private List<WeaponEffectShieldIcon> _icons = new List<WeaponEffectShieldIcon>();

	public ArmourResistanceDisplayManager(GUIEd_Object shieldHolder)
	{
		GUIEd_Object iconObject;

		// Collects EffectIcon01, EffectIcon02 and onward until a name is missing, so a gap in the
		// numbering ends the list.
		for (int i = 1; (iconObject = shieldHolder.GetGUIObject("EffectIcon" + i.ToString("D2"))) != null; i++)
		{
			_icons.Add(new WeaponEffectShieldIcon(iconObject));
		}
	}

	public void displayArmourResistances(IEnumerable<SpecialEffect> resistances)
	{
		int shown = 0;

		if (resistances != null)
		{
			foreach (SpecialEffect resistance in resistances)
			{
				// Extra resistances are dropped: with three icons and five resistances, only the
				// first three show.
				if (shown >= _icons.Count)
				{
					break;
				}

				_icons[shown].setSpecialType(resistance.specialType);
				_icons[shown].isVisible = true;
				shown++;
			}
		}

		// Also hides every icon when resistances is null or empty.
		for (int i = shown; i < _icons.Count; i++)
		{
			_icons[i].isVisible = false;
		}
	}

	public void hide()
	{
		foreach (WeaponEffectShieldIcon icon in _icons)
		{
			icon.isVisible = false;
		}
	}
}
