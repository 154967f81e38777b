/*
 * Sets up and steers a friendly combat unit that follows the player and holds one of five slots
 * around it. init adds missing components, applies its stat changes and claims a free
 * AllyPosition. updateMoveTarget sends the unit to its slot or, without one, toward a tagged
 * target. The slot is released on re-init, final death and quiet death so another ally can take
 * it. powerLevel rates the unit with the player's core level folded in.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAlly : CombatAI {
	
	public float rangeToPlayer = 4;
	[System.NonSerialized]
	public AllyPosition allyPosition;
	
	public override void init() {
		if (collider == null) {
			// A new capsule stands upright along the Y axis, centred one unit up, with height 2
			// and radius 0.5.
			CapsuleCollider caps = gameObject.AddComponent<CapsuleCollider>();
			caps.center = new Vector3(0, 1, 0);
			caps.height = 2;
			caps.radius = .5f;
			caps.direction = 1;
		}
		
		navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
		if (navMeshAgent == null) {
			gameObject.AddComponent<NavMeshAgent>();
		}
		
		setUpDefaultAnims(isBigBoy, ref dyingAnimName, ref knockDownAnimName, true);
		
		AnimationControls animControls = gameObject.GetComponent<AnimationControls>();
		if (animControls == null) {
			animControls = gameObject.AddComponent<AnimationControls>();
			
			if (!isBigBoy) {
				animControls.lowerIdleAnimName = "idle_lower";
				animControls.lowerRunAnimName = "run_lower";
				
				animControls.upperIdleAnimName = "idle_upper";
				animControls.upperRunAnimName = "run_upper";
			} else {
				animControls.lowerIdleAnimName = "idle_lower_big";
				animControls.lowerRunAnimName = "run_lower_big";
				
				animControls.upperIdleAnimName = "idle_upper_big";
				animControls.upperRunAnimName = "run_upper_big";
			}
		}
		animControls.enabled = true;

		base.init();
		
		friction = 8;
		navMeshAgent.angularSpeed = 360;
		
		attackEffects.rangedAttackDamage = attackEffects.rangedAttackDamage;
		attackEffects.rangedAttackRange -= 0.39999998f;
		attackEffects.rangedAttackProjectileSpeed = attackEffects.rangedAttackProjectileSpeed;
		
		armourEffects.health -= (int)(0 * startingHealth);
		armourEffects.speedDecimal = armourEffects.speedDecimal;
		
		destroyedPrefab = ResourceLoader.Instance.explodeFxPrefab;
		
		resetSpeed();
		resetHealth();
		RefreshWeaponScripts(true, false);
		
		
		// Releasing any earlier slot first stops a re-run of init from holding two slots.
		if (allyPosition != null) {
			allyPosition.isOccupied = false;
			allyPosition = null;
		}
		
		// Slots are scanned circularly from a random start, and the first free one is claimed. A
		// start of 3 checks slots 3, 4, 0, 1 and 2.
		int randStart = Random.Range(0, 5);
		for (int i = 0; i < 5; i++) {
			int index = (randStart + i) % 5;
			if (!PlayerController.Instance.allyPositions[index].isOccupied) {
				allyPosition = PlayerController.Instance.allyPositions[index];
				allyPosition.isOccupied = true;
				break;
			}
		}
		
		if (allyPosition == null && Debug.isDebugBuild) {
			Debug.LogWarning("PlayerAlly: All ally spaces occupied!");
		}
	}
	
	protected override void setDeathSounds() {
		deathSounds = ResourceLoader.Instance.heroDeathSounds;
		explodeSounds = ResourceLoader.Instance.heroExplodeSounds;
	}
	
	protected override void updateMoveTarget() {
		if (navMeshAgent == null || !navMeshAgent.enabled) {
			return;
		}
		
		// Speed is refreshed on every call, before the update throttle below.
		navMeshAgent.speed = currentSpeed/10;
		
		if (!isMovingEnabled && navMeshAgent != null) {
			navMeshAgent.destination = transform.position;
			return;
		}
		
		// Targets are recomputed only once per MovementTargetUpdateTime; in between, the last
		// destination stands.
		if (currentMovementTargetUpdateTime > 0) {
			currentMovementTargetUpdateTime -= Time.deltaTime;
			return;
		}
		currentMovementTargetUpdateTime = MovementTargetUpdateTime;
		
		if (allyPosition != null) {
			navMeshAgent.destination = allyPosition.allyPositionTransform.position;
			return;
		}
		
		List<GameObjectAndDistance> list = getSortedListFromTags(movementTargetTags);
		if (list == null || list.Count == 0) {
			navMeshAgent.destination = transform.position;
			return;
		}
		
		// Line of sight counts only the target's layer and Default.
		int layerMask = int.MaxValue;
		layerMask &= (int)Mathf.Pow(2, list[0].objectInQuestion.layer) | (int)Mathf.Pow(2, LayerMask.NameToLayer("Default"));
		// Distances are squared: with rangeToPlayer 4, a target farther than 16 squared units is
		// chased. Within range the unit stops if it has line of sight and keeps closing in
		// otherwise.
		if (list[0].squareDistanceToObject > rangeToPlayer * rangeToPlayer) {
			navMeshAgent.destination = list[0].objectInQuestion.transform.position;
		} else if (checkLineOfSight(list[0].objectInQuestion, rangeToPlayer, layerMask)) {
			navMeshAgent.destination = transform.position;
		} else {
			navMeshAgent.destination = list[0].objectInQuestion.transform.position;
		}
	}
	
	public void clampToAllyPosition() {
		if (!gameObject.active) {
			return;
		}
		
		// The agent is disabled while the transform is set directly, then re-enabled and pointed
		// at the slot.
		if (allyPosition != null) {
			if (navMeshAgent != null) {
				navMeshAgent.Stop();
				navMeshAgent.enabled = false;
			}
			transform.position = allyPosition.allyPositionTransform.position;
			if (navMeshAgent != null) {
				navMeshAgent.enabled = true;
				navMeshAgent.SetDestination(allyPosition.allyPositionTransform.position);
			}
		} else if (Debug.isDebugBuild) {
			Debug.Log("Unable to clamp ally [" + gameObject.name + "] because ally position was null!");
		}
	}
	
	protected override void explode(Transform transformToExplode) {
		// Without an effect prefab, the unit ends its conditions, stops firing and hands itself to
		// Destroyed_Bob with a 2-second time. Otherwise the effect is spawned and removed after 2
		// seconds.
		if (destroyedPrefab == null) {
			for	(int i = specialConditions.Count - 1; i >= 0; i--) {
				specialConditions[i].endEffect(gameObject);
				specialConditions.RemoveAt(i);
			}
			foreach (WeaponAutoFire autoFire in weaponAutoFireScripts) {
				autoFire.ceaseFire();
			}
			Destroyed_Bob(gameObject, transform.position, transform.rotation, 2f);
		} else {
			Destroy(Instantiate(destroyedPrefab, transform.position, transform.rotation), 2f);
		}
		dyingAnim = null;
	}
	
	/// <summary>
	/// Does not call the base death. It tears down the rigidbody, conditions, shadow and floor
	/// probe, frees the slot and returns the object to PrefabSpawner.
	/// </summary>
	public override void onFinalDeath() {
		isDying = false;
		if (rigidbody != null) {
			Destroy(rigidbody);
		}
		for	(int i = specialConditions.Count - 1; i >= 0; i--) {
			specialConditions[i].endEffect(gameObject);
			specialConditions.RemoveAt(i);
		}
		ObjectPositionManager.removeShadow(gameObject);
		if (followerShadow != null) {
			PrefabSpawner.Destroy(followerShadow.gameObject);
		}
		if (floorProbe != null) {
			Destroy(floorProbe.gameObject);
		}
		
		if (allyPosition != null) {
			allyPosition.isOccupied = false;
			allyPosition = null;
		}
		
		PrefabSpawner.Destroy(gameObject);
	}
	
	public override void dieQuietly() {
		if (allyPosition != null) {
			allyPosition.isOccupied = false;
			allyPosition = null;
		}
		
		base.dieQuietly();
	}
	
	/// <summary>
	/// Core level defaults to 1 without a PlayerDataFacade. With baseHealth 150 and core level 10,
	/// healthMultiplier is (150 + 1000) / 150 ≈ 7.67. Speed counts as 1.5 × baseSpeed, and each
	/// weapon counts as twice its powerLevel times 7.67. Resistances weigh 20 per unit of
	/// multiplier here.
	/// </summary>
	public float powerLevel {
		get {
			float sum = 0;
			
			float coreLevel = Facades<PlayerDataFacade>.Instance == null ? 1 : Facades<PlayerDataFacade>.Instance.coreLevel;
			float healthMultiplier = (baseHealth + ((coreLevel) * 100))/150f;
			if (armourEffects != null && armourEffects.specialResistances != null) {
				foreach (SpecialEffect effect in armourEffects.specialResistances) {
					sum += healthMultiplier * 20 * effect.decimalChance;
				}
			}
			
			sum += baseSpeed + baseSpeed * (coreLevel/20f);
			
			if (weaponScripts != null && weaponScripts.Length > 0) {
				foreach (Weapon weapon in weaponScripts) {
					if (weapon != null) {
						sum += (weapon.powerLevel + weapon.powerLevel * (coreLevel/10f)) * healthMultiplier;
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
}
/// <summary>
/// Represents one of the player's ally slots; isOccupied marks it as claimed by a PlayerAlly.
/// </summary>
public class AllyPosition {
	public Transform allyPositionTransform;
	public bool isOccupied = false;
}
