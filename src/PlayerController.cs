using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero, moved and fired from UserInputFacade: fire, or an aim, shoots the current weapon that
/// way (or the way the hero faces); with AutoFire it shoots the nearest enemy in sight instead, and
/// melee strikes the nearest enemy in reach. It owns the five ally slots round it. Its death fails
/// the wave and ends the level.
/// </summary>
public class PlayerController : CombatAI {
	public static PlayerController Instance;
	
	private const int NUM_ALLY_POSITIONS = 5;
	private const float ALLY_POSITION_RADIUS = 3f;
	private const string RIGHT_WRIST_PATH = "root/waist/middleSpine/rightArm/rightElbow/rightWrist";
	
	public MeleeAttack meleeAttack = new MeleeAttack { primaryDamage = 20f };
	
	[System.NonSerialized]
	public AllyPosition[] allyPositions;
	[System.NonSerialized]
	public int currWeaponIndex;
	
	public bool AutoFire { get; set; }
	
	private bool canFire = true;
	private bool canMelee = true;
	private bool canMove = true;
	private float nextMeleeTime;
	
	void Awake() {
		Instance = this;
	}
	
	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}
	
	public override void init() {
		Instance = this;
		setUpDefaultAnims(isBigBoy, ref dyingAnimName, ref knockDownAnimName, true);
		base.init();
		
		if (allyPositions == null) {
			// The slots spread over the half circle behind the hero, from its left to its right.
			allyPositions = new AllyPosition[NUM_ALLY_POSITIONS];
			for (int i = 0; i < NUM_ALLY_POSITIONS; i++) {
				float angle = (180f + 180f * i / (NUM_ALLY_POSITIONS - 1)) * Mathf.Deg2Rad;
				GameObject slot = new GameObject("AllyPosition" + i);
				slot.transform.parent = transform;
				slot.transform.localPosition = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * ALLY_POSITION_RADIUS;
				allyPositions[i] = new AllyPosition();
				allyPositions[i].allyPositionTransform = slot.transform;
			}
		}
		
		PrefabSpawner.AddObjectToTaglist(gameObject);
		canFire = true;
		canMelee = true;
		canMove = true;
	}
	
	protected override void setDeathSounds() {
		deathSounds = ResourceLoader.Instance.heroDeathSounds;
		explodeSounds = ResourceLoader.Instance.heroExplodeSounds;
	}
	
	public void setCanFire(bool canFire) {
		this.canFire = canFire;
	}
	
	public void setCanMelee(bool canMelee) {
		this.canMelee = canMelee;
	}
	
	public void setCanMove(bool canMove) {
		this.canMove = canMove;
	}
	
	public void clearAllSpecialEffects() {
		endAllSpecialConditions();
	}
	
	protected override void updateMoveTarget() {
		UserInputFacade input = Facades<UserInputFacade>.Instance;
		if (!canMove || input == null) {
			return;
		}
		Vector3 movement = input.movementVector;
		movement.y = 0;
		if (movement == Vector3.zero) {
			return;
		}
		transform.position += movement * (currentSpeed / 10) * Time.deltaTime;
		transform.rotation = Quaternion.LookRotation(movement);
	}
	
	protected override void updateAttackTarget() {
		UserInputFacade input = Facades<UserInputFacade>.Instance;
		if (input == null) {
			return;
		}
		if (input.autoFire) {
			AutoFire = !AutoFire;
		}
		if (canMelee && input.melee && Time.time >= nextMeleeTime) {
			nextMeleeTime = Time.time + meleeAttack.rateOfAttack;
			List<GameObjectAndDistance> inReach = getSortedListFromTags(targetTags);
			if (inReach.Count > 0 && inReach[0].squareDistanceToObject <= meleeAttack.range * meleeAttack.range) {
				Weapon.meleeAttackHit(true, inReach[0].objectInQuestion, meleeAttack, inReach[0].objectInQuestion.transform.position - transform.position);
			}
		}
		
		if (!canFire || weaponScripts.Length == 0) {
			return;
		}
		Vector3 direction = input.aimVector;
		if (AutoFire) {
			if (currentTarget == null || !currentTarget.activeInHierarchy || isActorDead(currentTarget)) {
				currentTarget = findTarget();
			}
			if (currentTarget != null) {
				direction = currentTarget.transform.position - transform.position;
			}
		}
		if (direction == Vector3.zero && input.fire) {
			direction = transform.forward;
		}
		direction.y = 0;
		if (direction == Vector3.zero) {
			return;
		}
		weaponScripts[Mathf.Min(currWeaponIndex, weaponScripts.Length - 1)].fire(direction);
	}
	
	/// <summary>
	/// Switches between weapon one and two: the hand gets the other equipped weapon when the
	/// player's data says which, else the index moves on among the weapons held.
	/// </summary>
	public void cycleWeapon() {
		currWeaponIndex = currWeaponIndex == 0 ? 1 : 0;
		if (Facades<PlayerDataFacade>.Instance != null && Facades<WeaponFacade>.Instance != null && transform.Find(RIGHT_WRIST_PATH) != null) {
			WeaponDefinition weaponDefinition = Facades<WeaponFacade>.Instance.GetWeapon(Facades<PlayerDataFacade>.Instance.getWeapon(currWeaponIndex));
			if (weaponDefinition != null) {
				ObjectPositionManager.setNewWeapon(weaponDefinition, gameObject);
			}
		}
		RefreshWeaponScripts(true, false);
		refreshMaxRanges();
	}
	
	/// <summary>
	/// Spends one of the player's stock of itemName on its pick-up effect.
	/// </summary>
	public void useItem(string itemName) {
		if (isDead || Facades<ExpendableItemFacade>.Instance == null || PickupManager.Instance == null) {
			return;
		}
		ExpenadableItem item = Facades<ExpendableItemFacade>.Instance.getItems().Find(i => i.GetName() == itemName);
		if (item == null || item.numberOwned <= 0) {
			return;
		}
		item.numberOwned--;
		PickupManager.Instance.useItem(itemName, gameObject);
	}
	
	/// <summary>
	/// The hero stays where it fell; the HUD shows the wave failed and the level ends as a death.
	/// </summary>
	public override void onFinalDeath() {
		isDying = false;
		endAllSpecialConditions();
		if (ScreenManagerHUD.Instance != null) {
			ScreenManagerHUD.Instance.waveFailed();
		}
		if (Facades<GameFacade>.Instance != null) {
			Facades<GameFacade>.Instance.endLevel(true);
		}
	}
}
