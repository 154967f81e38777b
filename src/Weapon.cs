/*
 * fire checks the cooldown in nextFireTime and passes rangedAttack to launch, which builds a Shot
 * whose damage, speed and range are scaled by the owner's attackEffects, and adds it to shots.
 * Each frame Update moves every shot along the ground plane and asks findHit for a live target at
 * its new spot. A shot is dropped, along with its projectile object, when it hits or runs out of
 * range. A hit deals damage and calls launch again for each sub-projectile, so bursts share the
 * same list and scaling. meleeAttackHit is static and uses none of this state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A gun held by an actor, or by the test-fire stand. fire launches a shot of rangedAttack once the
/// seconds between shots have passed; shots fly flat from the muzzle, hit the first live actor of
/// the owner's target tags they come within HIT_RADIUS of, and there burst into sub-projectiles.
/// </summary>
public class Weapon : MonoBehaviour {
	/// <summary>
	/// WeaponFacade treats the first entry as the default weapons and every other category as
	/// premium.
	/// </summary>
	public static string[] WEAPON_CATEGORY_STRINGS = { "weaponDefault", "weaponSeasonTwo", "weaponPackOne", "weaponPackTwo", "weaponPackThree" };
	
	/// <summary>
	/// Compared against the squared ground-plane distance in findHit; sub-projectiles start 0.1
	/// beyond it from the hit point.
	/// </summary>
	private const float HIT_RADIUS = 1f;
	
	public RangedAttack rangedAttack;
	public Transform muzzle;
	[System.NonSerialized]
	public CombatAI owner;
	
	private float nextFireTime;
	/// <summary>
	/// Sub-projectiles appended during Update's backward loop land past the current index, so they
	/// first move on the next frame.
	/// </summary>
	private List<Shot> shots = new List<Shot>();
	private List<GameObject> targets = new List<GameObject>();
	
	private class Shot {
		public RangedAttack attack;
		public GameObject projectile;
		public Vector3 position;
		public Vector3 direction;
		public float speed;
		public float distanceLeft;
		public float damage;
	}
	
	public float powerLevel {
		get { return rangedAttack == null ? 0 : rangedAttack.getDPS(1, 1); }
	}
	
	public Vector3 muzzlePosition {
		get { return muzzle != null ? muzzle.position : transform.position; }
	}
	
	public bool fire(Vector3 direction) {
		if (rangedAttack == null || Time.time < nextFireTime) {
			return false;
		}
		// rateOfFire is used as seconds between shots: a shot at 10.0 with 0.5 allows the next at
		// 10.5.
		nextFireTime = Time.time + rangedAttack.rateOfFire;
		launch(rangedAttack, muzzlePosition, direction);
		return true;
	}
	
	private void launch(RangedAttack attack, Vector3 position, Vector3 direction) {
		direction.y = 0;
		if (direction == Vector3.zero) {
			direction = transform.forward;
			direction.y = 0;
		}
		AttackProperties effects = owner != null ? owner.attackEffects : new AttackProperties();
		Shot shot = new Shot();
		shot.attack = attack;
		shot.position = position;
		shot.direction = direction.normalized;
		// E.g. primaryDamage 10 with rangedAttackDamage 0.5 gives 15, and the player's multiplier
		// applies on top.
		shot.damage = attack.primaryDamage * (1 + effects.rangedAttackDamage);
		if (owner is PlayerController) {
			shot.damage *= Facades<PlayerDataFacade>.Instance.damageMultiplier;
		}
		shot.speed = attack.projectileSpeed * (1 + effects.rangedAttackProjectileSpeed);
		shot.distanceLeft = attack.range * (1 + effects.rangedAttackRange);
		if (attack.projectilePrefab != null) {
			shot.projectile = PrefabSpawner.Spawn(attack.projectilePrefab, position, Quaternion.LookRotation(shot.direction));
		}
		shots.Add(shot);
	}
	
	void Update() {
		for (int i = shots.Count - 1; i >= 0; i--) {
			Shot shot = shots[i];
			// Capped so the shot stops exactly at its range: speed 20, dt 0.1 and 1.5 left give a
			// step of 1.5 and 0 left.
			float step = Mathf.Min(shot.speed * Time.deltaTime, shot.distanceLeft);
			shot.position += shot.direction * step;
			shot.distanceLeft -= step;
			if (shot.projectile != null) {
				shot.projectile.transform.position = shot.position;
			}
			
			Actor hit = findHit(shot.position);
			if (hit == null && shot.distanceLeft > 0) {
				continue;
			}
			shots.RemoveAt(i);
			if (shot.projectile != null) {
				PrefabSpawner.Destroy(shot.projectile);
			}
			if (hit == null) {
				continue;
			}
			
			hit.takeDamage(shot.damage, shot.attack.specialEffects, shot.direction);
			if (ResourceLoader.Instance.hitFxPrefab != null) {
				PrefabSpawner.Spawn(ResourceLoader.Instance.hitFxPrefab, shot.position, Quaternion.identity);
			}
			// Sub-projectiles spread evenly round the hit, starting just outside it.
			int numSubs = shot.attack.numberOfSubProjectiles;
			// Subs cycle through subProjectiles by j; four of them go at 0, 90, 180 and 270
			// degrees from the shot's heading.
			for (int j = 0; shot.attack.subProjectiles != null && shot.attack.subProjectiles.Length > 0 && j < numSubs; j++) {
				Vector3 subDirection = Quaternion.Euler(0, 360f * j / numSubs, 0) * shot.direction;
				launch(shot.attack.subProjectiles[j % shot.attack.subProjectiles.Length], shot.position + subDirection * (HIT_RADIUS + 0.1f), subDirection);
			}
		}
	}
	
	/// <summary>
	/// Returns the first live match in tag-search order, not the nearest; with no owner, no shot
	/// ever hits.
	/// </summary>
	private Actor findHit(Vector3 position) {
		if (owner == null || owner.targetTags == null) {
			return null;
		}
		targets.Clear();
		PrefabSpawner.FindGameObjectsWithTags(owner.targetTags, ref targets);
		foreach (GameObject target in targets) {
			if (target == null || !target.activeInHierarchy) {
				continue;
			}
			float dx = target.transform.position.x - position.x;
			float dz = target.transform.position.z - position.z;
			Actor actor = target.GetComponent<Actor>();
			if (dx * dx + dz * dz < HIT_RADIUS * HIT_RADIUS && actor != null && !actor.IsDead) {
				return actor;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A melee or hazard hit on target, if it is a live actor; with doKnockBack it is also pushed
	/// along direction.
	/// </summary>
	public static void meleeAttackHit(bool doKnockBack, GameObject target, MeleeAttack attack, Vector3 direction) {
		Actor actor = target.GetComponent<Actor>();
		if (actor == null || actor.IsDead || attack == null) {
			return;
		}
		if (doKnockBack) {
			actor.applyForce(direction, attack.knockBackForce, true, true);
		}
		actor.takeDamage(attack.primaryDamage, attack.specialEffects, direction);
	}
}
