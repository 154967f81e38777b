using UnityEngine;
using System.Collections;

/// <summary>
/// A projectile: its look, damage, seconds between shots, range and speed, and its special
/// effects. On a hit it bursts into numberOfSubProjectiles shots drawn from subProjectiles.
/// </summary>
[System.Serializable]
public class RangedAttack {
	public GameObject projectilePrefab;
	public float primaryDamage;
	public float rateOfFire = 0.5f;
	public float range = 15f;
	public float projectileSpeed = 20f;
	public int numberOfSubProjectiles;
	public RangedAttack[] subProjectiles;
	public SpecialEffect[] specialEffects;
	
	/// <summary>
	/// Damage a second: a shot's damage, with its sub-projectiles', over the seconds between shots.
	/// </summary>
	public float getDPS(float damageMultiplier, float rateOfFireMultiplier) {
		float damagePerShot = primaryDamage;
		if (numberOfSubProjectiles > 0 && subProjectiles != null && subProjectiles.Length > 0) {
			damagePerShot += numberOfSubProjectiles * subProjectiles[0].primaryDamage;
		}
		damagePerShot *= damageMultiplier;
		float secondsPerShot = rateOfFire * rateOfFireMultiplier;
		return secondsPerShot <= 0 ? damagePerShot : damagePerShot / secondsPerShot;
	}
	
	/// <summary>
	/// Pools enough projectiles for the shots of numberOfShooters that can be in the air at once:
	/// flight time over the seconds between shots, plus one; sub-projectiles likewise.
	/// </summary>
	public static IEnumerator prepopulateProjectiles(RangedAttack attack, float numberOfShooters, float rateOfFire) {
		if (attack == null) {
			yield break;
		}
		float flightTime = attack.projectileSpeed <= 0 ? 1 : attack.range / attack.projectileSpeed;
		int numInAir = Mathf.CeilToInt(numberOfShooters * (flightTime / Mathf.Max(rateOfFire, 0.05f) + 1));
		if (attack.projectilePrefab != null) {
			IEnumerator e = PrefabSpawner.PrePopulateCache(attack.projectilePrefab, numInAir);
			while (e.MoveNext()) { yield return e.Current; }
		}
		if (attack.numberOfSubProjectiles > 0 && attack.subProjectiles != null) {
			foreach (RangedAttack sub in attack.subProjectiles) {
				IEnumerator e = prepopulateProjectiles(sub, numInAir * attack.numberOfSubProjectiles, sub.rateOfFire);
				while (e.MoveNext()) { yield return e.Current; }
			}
		}
	}
}
