/*
 * Shows a single special-effect icon for a ranged attack. It gathers the attack's special effects,
 * recursing into sub-projectiles, and displays the type of the first one found, or hides the icon
 * when there are none.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponEffectDisplayManager
{
	private const float ICON_GAP = 0.0f;
	private WeaponEffectShieldIcon effectIcon;
	private GUIObject iconGUIObject;
	private GUIObject weaponEffectDisplayBackgroundGUIObject;
	private bool isVisible;

	public WeaponEffectDisplayManager(GUIEd_Object weaponEffectDisplayBackgroundObj)
	{		
		weaponEffectDisplayBackgroundGUIObject = weaponEffectDisplayBackgroundObj._object;		
		effectIcon = new WeaponEffectShieldIcon(weaponEffectDisplayBackgroundObj.GetGUIObject("EffectIcon01"));
	}	

	public void displayWeaponEffects(RangedAttack rangedAttackToDisplay)
	{
		List<SpecialEffect> specials = new List<SpecialEffect>();
		getAllSpecialEffects(ref specials, rangedAttackToDisplay);
		// The attack's own effects are added before any sub-projectile's, so they win: a fire
		// attack whose sub-projectiles freeze shows fire.
		if (specials.Count > 0)
		{
			effectIcon.setSpecialType(specials[0].specialType);
			effectIcon.isVisible = true;
		}
		else
		{
			effectIcon.isVisible = false;
		}
	}

	private void getAllSpecialEffects(ref List<SpecialEffect> specials, RangedAttack rangedAttack)
	{
		if (rangedAttack.specialEffects != null && rangedAttack.specialEffects.Length > 0)
		{
			specials.AddRange(rangedAttack.specialEffects);
		}
		
		// Sub-projectiles are searched depth first, only when numberOfSubProjectiles is positive
		// and the array is non-empty.
		if (rangedAttack.numberOfSubProjectiles > 0 && rangedAttack.subProjectiles != null && rangedAttack.subProjectiles.Length != 0)
		{
			for (int i = 0; i < rangedAttack.subProjectiles.Length; i++)
			{
				getAllSpecialEffects(ref specials, rangedAttack.subProjectiles[i]);
			}
		}
	}
	
	public void hide()
	{
		effectIcon.isVisible = false;
	}
}
