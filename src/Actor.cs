using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Anything in a level that has health and can be pushed: the hero, allies, enemies, turrets,
/// brains and the puck. Health and speed are the base values plus the armour effects, applied by
/// resetHealth and resetSpeed; init readies a new or pooled instance with the effects the prefab
/// was given.
/// </summary>
public class Actor : MonoBehaviour {
	/// <summary>
	/// Forces are given as units per frame at 60 frames a second.
	/// </summary>
	private const float FORCE_SCALE = 60f;
	
	public int baseHealth = 100;
	public float baseSpeed = 40f;
	public DefenseProperties armourEffects = new DefenseProperties();
	public AttackProperties attackEffects = new AttackProperties();
	
	/// <summary>
	/// Share of the pushed velocity lost each second; 8 stops a push within a fraction of a second,
	/// ice lowers it.
	/// </summary>
	public float friction = 8f;
	
	[System.NonSerialized]
	public int startingHealth;
	[System.NonSerialized]
	public float currentHealth;
	[System.NonSerialized]
	public float currentSpeed;
	[System.NonSerialized]
	public List<SpecialEffect> specialConditions = new List<SpecialEffect>();
	
	protected bool isDead;
	protected Vector3 forceVelocity;
	
	private DefenseProperties prefabArmourEffects;
	private AttackProperties prefabAttackEffects;
	
	public bool IsDead {
		get { return isDead; }
	}
	
	public virtual void init() {
		// The first init keeps the effects the prefab came with; later inits of a pooled instance
		// go back to them, so changes made after init never pile up.
		if (prefabArmourEffects == null) {
			prefabArmourEffects = new DefenseProperties();
			prefabAttackEffects = new AttackProperties();
			copyEffects(armourEffects, attackEffects, prefabArmourEffects, prefabAttackEffects);
		} else {
			copyEffects(prefabArmourEffects, prefabAttackEffects, armourEffects, attackEffects);
		}
		
		isDead = false;
		forceVelocity = Vector3.zero;
		endAllSpecialConditions();
		
		resetSpeed();
		resetHealth();
	}
	
	private static void copyEffects(DefenseProperties fromArmour, AttackProperties fromAttack, DefenseProperties toArmour, AttackProperties toAttack) {
		toArmour.health = fromArmour.health;
		toArmour.speed = fromArmour.speed;
		toArmour.speedDecimal = fromArmour.speedDecimal;
		toArmour.specialResistances = fromArmour.specialResistances;
		toAttack.rangedAttackDamage = fromAttack.rangedAttackDamage;
		toAttack.rangedAttackRange = fromAttack.rangedAttackRange;
		toAttack.rangedAttackProjectileSpeed = fromAttack.rangedAttackProjectileSpeed;
	}
	
	public void resetHealth() {
		startingHealth = Mathf.Max(1, baseHealth + armourEffects.health);
		currentHealth = startingHealth;
	}
	
	public void resetSpeed() {
		currentSpeed = Mathf.Max(0, (baseSpeed + armourEffects.speed) * (1 + armourEffects.speedDecimal));
	}
	
	/// <summary>
	/// Takes health and tries each special effect of the hit; an effect already running is
	/// restarted rather than doubled.
	/// </summary>
	public void takeDamage(float damage, SpecialEffect[] effects, Vector3 direction) {
		if (isDead) {
			return;
		}
		currentHealth -= damage;
		if (effects != null) {
			foreach (SpecialEffect effect in effects) {
				SpecialEffect running = specialConditions.Find(e => e.specialType == effect.specialType);
				if (running != null) {
					running.timeRemaining = running.duration;
					continue;
				}
				SpecialEffect active = effect.tryStartEffect(this, direction);
				if (active != null) {
					specialConditions.Add(active);
				}
			}
		}
		if (currentHealth <= 0) {
			currentHealth = 0;
			die();
		}
	}
	
	/// <summary>
	/// Pushes along the ground. A knock-back may also knock the actor down; overriding replaces the
	/// velocity it had.
	/// </summary>
	public virtual void applyForce(Vector3 direction, float amount, bool isKnockBack, bool doOverrideVelocity) {
		direction.y = 0;
		Vector3 push = direction.normalized * amount * FORCE_SCALE;
		forceVelocity = doOverrideVelocity ? push : forceVelocity + push;
	}
	
	protected virtual void Update() {
		if (forceVelocity != Vector3.zero) {
			transform.position += forceVelocity * Time.deltaTime;
			forceVelocity = forceVelocity * Mathf.Max(0, 1 - friction * Time.deltaTime);
		}
		
		// Anything that falls out of the level, as through the grates, dies.
		if (!isDead && EnemyWaveManager.Instance != null && transform.position.y < EnemyWaveManager.Instance.killHeight) {
			takeDamage(currentHealth, null, Vector3.zero);
		}
		
		// An effect may kill the actor, which ends and clears every condition, so each is removed
		// only if still held.
		for (int i = specialConditions.Count - 1; i >= 0; i--) {
			if (i >= specialConditions.Count) {
				continue;
			}
			SpecialEffect effect = specialConditions[i];
			if (!effect.update(this) && specialConditions.Remove(effect)) {
				effect.endEffect(gameObject);
			}
		}
	}
	
	protected void endAllSpecialConditions() {
		for (int i = specialConditions.Count - 1; i >= 0; i--) {
			specialConditions[i].endEffect(gameObject);
			specialConditions.RemoveAt(i);
		}
	}
	
	protected virtual void die() {
		isDead = true;
		onFinalDeath();
	}
	
	public virtual void onFinalDeath() {
		endAllSpecialConditions();
		PrefabSpawner.Destroy(gameObject);
	}
	
	/// <summary>
	/// Removes the actor with no death effects, drops or score, as when a wave is reset.
	/// </summary>
	public virtual void dieQuietly() {
		isDead = true;
		endAllSpecialConditions();
		PrefabSpawner.Destroy(gameObject);
	}
	
	/// <summary>
	/// dieQuietly when the object is an actor; anything else just goes back to the pool.
	/// </summary>
	public static void removeQuietly(GameObject spawned) {
		Actor actor = spawned.GetComponent<Actor>();
		if (actor != null) {
			actor.dieQuietly();
		} else {
			PrefabSpawner.Destroy(spawned);
		}
	}
}
