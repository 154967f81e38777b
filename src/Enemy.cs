/*
 * Sets up a hostile combat unit, scales its stats to the current game level, handles what its
 * death drops and rates its strength. init adds any missing collider, NavMeshAgent and
 * AnimationControls before the base setup runs. It then applies fixed and level-based stat offsets
 * and pushes them out through resetSpeed, resetHealth and RefreshWeaponScripts. powerLevelForLevel
 * uses the same 0.666 step and speed offsets as init to estimate strength at a chosen level.
 */
using UnityEngine;

public class Enemy : CombatAI {

	public int effectiveLevel;

	public float decimalChanceToDropBrainOnDeath;
	public GameObject brainPrefab;
	public string[] statsToIncrementOnDeath;

	private const float LEVEL_SPEED_INCREASE = 5f;
	private const float LEVEL_PROJECTILE_SPEED_INCREASE = 0.1f;
	private const float LEVEL_INCREASE = 0.666f;

	/// <summary>
	/// Set in init when any aiming part's name contains "Arm". It is never reset, so later calls to
	/// init skip the search.
	/// </summary>
	private bool doesUseArmsForAiming = false;

	public override void init() {
		// Missing components are added before base.init runs. A new capsule sits one unit up and
		// has height 2.
		CapsuleCollider col = gameObject.GetComponent<CapsuleCollider>();
		if (col == null) {
			col = gameObject.AddComponent<CapsuleCollider>();
			col.center = Vector3.up;
			col.height = 2.0f;
		}
		
		NavMeshAgent agentTest = gameObject.GetComponent<NavMeshAgent>();
		if (agentTest == null) {
			gameObject.AddComponent<NavMeshAgent>();
		}
		
		if (!doesUseArmsForAiming) {
			for (int i = 0; i < aimingParts.Length; i++) {
				if (aimingParts[i].aimingPart.name.IndexOf("Arm") != -1) {
					doesUseArmsForAiming = true;
					break;
				}
			}
		}
		
		friction = 8f;
		
		setUpDefaultAnims(isBigBoy, ref dyingAnimName, ref knockDownAnimName, false);

		AnimationControls animControls = gameObject.GetComponent<AnimationControls>();
		if (animControls == null) {
			animControls = gameObject.AddComponent<AnimationControls>();
			// Speeds and clip names are set only on a newly added AnimationControls. One that
			// already exists keeps its own settings.
			if (!isBigBoy) {
				animControls.lowerRunAnimSpeed = .8f;
				animControls.lowerIdleAnimSpeed = 1;
				animControls.lowerIdleAnimName = "idle_lower";
				animControls.lowerRunAnimName = "run_lower";
				
				animControls.upperRunAnimSpeed = .8f;
				animControls.upperIdleAnimSpeed = 1;
				animControls.upperIdleAnimName = "idle_upper";
				animControls.upperRunAnimName = "run_upper";
				
				animControls.movementAnimSpeedRatio = 4f;
			} else {
				animControls.lowerRunAnimSpeed = 2.5f;
				animControls.lowerIdleAnimSpeed = .6f;
				animControls.lowerIdleAnimName = "idle_lower_big";
				animControls.lowerRunAnimName = "big_boy_walk_lower";
				
				animControls.upperRunAnimSpeed = 1f;
				animControls.upperIdleAnimSpeed = .6f;
				animControls.upperIdleAnimName = "idle_upper_big";
				animControls.upperRunAnimName = "big_boy_walk_upper";
				
				animControls.movementAnimSpeedRatio = 2.5f;
			}
		}
		
		base.init ();
		
		navMeshAgent.radius = 1.75f;
		
		// Subtracting a negated value raises ranged damage by about 0.366. The health line below
		// likewise adds 0.666 of startingHealth, truncated toward zero.
		attackEffects.rangedAttackDamage -= -1 * 0.36600006f;
		attackEffects.rangedAttackRange -= 0.5f;
		attackEffects.rangedAttackProjectileSpeed -= 0.5f;
		
		armourEffects.health -= (int)(-1 * LEVEL_INCREASE * startingHealth);
		armourEffects.speedDecimal -= 0.55f;

		// Without a GameFacade the level stays 0. Level 5 counts as 2 and any level above 5 counts
		// as 4, so the scaling never goes past level 4.
		float level = 0;
		if (Facades<GameFacade>.Instance != null) {
			level = Facades<GameFacade>.Instance.getCurrentLevelNumber();
		}
		
		if (level == 5) {
			level = 2;
		}
		if (level > 5) {
			level = 4;
		}
		
		
		// Levels 1 and below use (level - 2) as the step count, and higher levels use (level - 1).
		// At level 3, damage rises by 1.332, health by (int)(1.332 × startingHealth), speed by
		// 5×2+10 = 20 and projectile speed by 0.2. At level 1, damage changes by −0.666 and speed
		// by +5. At level 0, damage changes by −1.332 and speed by +0.
		float levelIncreaseToUse = LEVEL_INCREASE * (level - 1);
		if (level <= 1) {
			levelIncreaseToUse = LEVEL_INCREASE * (level - 2);
			
			attackEffects.rangedAttackDamage += levelIncreaseToUse;
			armourEffects.health += (int)(levelIncreaseToUse * startingHealth);
			armourEffects.speed += LEVEL_SPEED_INCREASE * (level - 2) + 10;
			attackEffects.rangedAttackProjectileSpeed += LEVEL_PROJECTILE_SPEED_INCREASE * (level - 2);
		} else {
			attackEffects.rangedAttackDamage += levelIncreaseToUse;
			armourEffects.health += (int)(levelIncreaseToUse * startingHealth);
			armourEffects.speed += LEVEL_SPEED_INCREASE * (level - 1) + 10;
			attackEffects.rangedAttackProjectileSpeed += LEVEL_PROJECTILE_SPEED_INCREASE * (level - 1);
		}
		
		resetSpeed();
		resetHealth();
		RefreshWeaponScripts(true, false);
		
		refreshMaxRanges();
	}

	protected override void setDeathSounds() {
		deathSounds = ResourceLoader.Instance.enemyHenchmanDeathSounds;
		explodeSounds = ResourceLoader.Instance.enemyHenchmanExplodeSounds;
	}
	
	protected override void startAnimatingUpper() {
		// Upper-body animation is driven only for units that aim with arms, and not while aiming
		// is active.
		if (doesUseArmsForAiming && !isAiming && animationControls != null && animationControls.enabled) {
			animationControls.startAnimatingUpper();
		}
	}
	
	protected override void stopAnimatingUpper() {
		if (doesUseArmsForAiming && animationControls != null && animationControls.enabled) {
			animationControls.stopAnimatingUpper();
		}
		for (int i = weaponAutoFireScripts.Length - 1; i >= 0; i--) {
			weaponAutoFireScripts[i].ceaseFire();
		}
	}

	public override void onFinalDeath() {
		// Random.value lies in [0, 1], so a chance of 0 never drops a brain. Without a wave
		// manager the brain is spawned and initialized here; otherwise the wave manager spawns it.
		if (brainPrefab != null && Random.value < decimalChanceToDropBrainOnDeath) {
			EnemyWaveManager waveManager = EnemyWaveManager.Instance;
			if (waveManager == null) {
				GameObject brain = PrefabSpawner.Spawn(brainPrefab, transform.position, transform.rotation);
				Actor brainActor = brain.GetComponent<Actor>();
				if (brainActor != null) {
					brainActor.init();
				}
			} else {
				waveManager.spawnAdditionalObject(brainPrefab, transform.position, transform.rotation);
			}
		}
		// Each stat is counted twice, once under "Global" and once under the current level's name,
		// which needs a GameFacade.
		if (statsToIncrementOnDeath != null && statsToIncrementOnDeath.Length > 0 && Facades<StatisticsFacade>.Instance != null) {
			for	(int i = 0; i < statsToIncrementOnDeath.Length; i++) {
				Facades<StatisticsFacade>.Instance.modifyStat("Global", statsToIncrementOnDeath[i], 1f);
				if (Facades<GameFacade>.Instance != null) {
					Facades<StatisticsFacade>.Instance.modifyStat(Facades<GameFacade>.Instance.getCurrentLevelName(), statsToIncrementOnDeath[i], 1f);
				}
			}
		}
		
		base.onFinalDeath();
	}
	
	/// <summary>
	/// Estimates strength from the current stats. healthMultiplier is the larger of startingHealth
	/// and baseHealth, divided by 150. With 300 health it is 2, so a resistance with decimalChance
	/// 0.5 adds 2 × 60 × 0.5 = 60. Base speed is added, along with each weapon's powerLevel times
	/// healthMultiplier and the DPS of any death attack whose primary damage is positive.
	/// </summary>
	public float powerLevel {
		get {
			float sum = 0;
			float healthMultiplier = Mathf.Max(startingHealth, baseHealth)/150f;
			if (armourEffects != null && armourEffects.specialResistances != null) {
				foreach (SpecialEffect effect in armourEffects.specialResistances) {
					sum += healthMultiplier * 60 * effect.decimalChance;
				}
			}
			
			sum += baseSpeed;
			
			if (weaponScripts != null && weaponScripts.Length > 0) {
				foreach (Weapon weapon in weaponScripts) {
					if (weapon != null) {
						sum += weapon.powerLevel * healthMultiplier;
					}
				}
			}
			
			if (meleeDeathAttack != null && meleeDeathAttack.primaryDamage > 0) {
				sum += meleeDeathAttack.getDPS();
			}
			if (rangedDeathAttack != null && rangedDeathAttack.primaryDamage > 0) {
				sum += rangedDeathAttack.getDPS(1f, 1f);
			}
			
			return sum;
		}
	}
	
	/// <summary>
	/// Estimates strength at a given level without the 5 and above-5 remapping that init applies.
	/// At level 3, levelMultiplier is 1 + 0.666 × 2 = 2.332. healthMultiplier is scaled by it,
	/// weapons are multiplied by both, and death-attack DPS by levelMultiplier alone. The speed
	/// term matches init: 20 at level 3.
	/// </summary>
	public float powerLevelForLevel(int level) {
		float sum = 0;
		float levelMultiplier = 1 + LEVEL_INCREASE * (level - (level <= 1 ? 2 : 1));//Note: For levels 1 and 0, there is a special conditional in the level increase function
		float healthMultiplier = Mathf.Max(startingHealth, baseHealth)/150f;
		healthMultiplier *= levelMultiplier;
		if (armourEffects != null && armourEffects.specialResistances != null) {
			foreach (SpecialEffect effect in armourEffects.specialResistances) {
				sum += healthMultiplier * 60 * effect.decimalChance;
			}
		}
		
		sum += baseSpeed + (LEVEL_SPEED_INCREASE * (level - (level <= 1 ? 2 : 1)) + 10);
		
		if (weaponScripts != null && weaponScripts.Length > 0) {
			foreach (Weapon weapon in weaponScripts) {
				if (weapon != null) {
					sum += weapon.powerLevel * levelMultiplier * healthMultiplier;
				}
			}
		}
		
		if (meleeDeathAttack != null && meleeDeathAttack.primaryDamage > 0) {
			sum += meleeDeathAttack.getDPS() * levelMultiplier;
		}
		if (rangedDeathAttack != null && rangedDeathAttack.primaryDamage > 0) {
			sum += rangedDeathAttack.getDPS(1f, 1f) * levelMultiplier;
		}
		
		return sum;
	}
}
