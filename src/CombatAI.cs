using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fighting actor on the NavMesh. Every MovementTargetUpdateTime it picks where to go and whom
/// to shoot: the nearest object of its tags in weapon range and in sight. While it has a target it
/// aims its aiming parts and its weapons fire; at death it plays its dying animation, then
/// explodes (death sounds, destroyed prefab, death attacks) and onFinalDeath returns it to the
/// pool. Without set tags an object tagged "Enemy" fights "Player" and "Ally", any other fights
/// "Enemy".
/// </summary>
public class CombatAI : Actor {
	protected const float MovementTargetUpdateTime = 0.5f;
	private const float LINE_OF_SIGHT_STEP = 0.25f;
	
	public AimingPart[] aimingParts = new AimingPart[0];
	public bool isBigBoy;
	public string dyingAnimName;
	public string knockDownAnimName;
	public string[] movementTargetTags;
	public string[] targetTags;
	public AudioAndVolume[] deathSounds;
	public AudioAndVolume[] explodeSounds;
	public MeleeAttack meleeDeathAttack;
	public RangedAttack rangedDeathAttack;
	public GameObject destroyedPrefab;
	public ShadowFollow followerShadow;
	public Transform floorProbe;
	
	[System.NonSerialized]
	public NavMeshAgent navMeshAgent;
	[System.NonSerialized]
	public AnimationControls animationControls;
	[System.NonSerialized]
	public Weapon[] weaponScripts = new Weapon[0];
	[System.NonSerialized]
	public WeaponAutoFire[] weaponAutoFireScripts = new WeaponAutoFire[0];
	[System.NonSerialized]
	public bool isAiming;
	[System.NonSerialized]
	public bool isDying;
	[System.NonSerialized]
	public bool isMovingEnabled = true;
	
	protected AnimationState dyingAnim;
	protected float currentMovementTargetUpdateTime;
	private float maxRange;
	protected GameObject currentTarget;
	
	private float dyingTimeLeft;
	private float currentAttackTargetUpdateTime;
	private List<GameObject> taggedObjects = new List<GameObject>();
	
	public override void init() {
		navMeshAgent = GetComponent<NavMeshAgent>();
		if (navMeshAgent != null) {
			navMeshAgent.enabled = true;
		}
		animationControls = GetComponent<AnimationControls>();
		if (animationControls != null) {
			animationControls.enabled = true;
		}
		
		bool isEnemy = gameObject.tag == "Enemy";
		if (targetTags == null || targetTags.Length == 0) {
			targetTags = isEnemy ? new string[] { "Player", "Ally" } : new string[] { "Enemy" };
		}
		if (movementTargetTags == null || movementTargetTags.Length == 0) {
			movementTargetTags = isEnemy ? new string[] { "Player", "Ally" } : new string[] { "Player" };
		}
		
		isDying = false;
		isAiming = false;
		isMovingEnabled = true;
		dyingAnim = null;
		currentTarget = null;
		currentMovementTargetUpdateTime = 0;
		currentAttackTargetUpdateTime = 0;
		setDeathSounds();
		
		if (followerShadow == null || !followerShadow.gameObject.activeInHierarchy) {
			ObjectPositionManager.addShadow(gameObject);
			Transform shadow = transform.Find(gameObject.name.Contains("Brain") ? ObjectPositionManager.SHADOW_BRAIN_PREFAB_RESOURCES_LOCATION : ObjectPositionManager.SHADOW_PREFAB_RESOURCES_LOCATION);
			followerShadow = shadow != null ? shadow.GetComponent<ShadowFollow>() : null;
		}
		
		base.init();
		
		RefreshWeaponScripts(true, false);
		refreshMaxRanges();
	}
	
	/// <summary>
	/// Fills in the dying and knock-down clip names a prefab leaves empty.
	/// </summary>
	protected void setUpDefaultAnims(bool isBigBoy, ref string dyingAnimName, ref string knockDownAnimName, bool isAlly) {
		if (string.IsNullOrEmpty(dyingAnimName)) {
			dyingAnimName = isBigBoy ? "death_big" : "death";
		}
		if (string.IsNullOrEmpty(knockDownAnimName)) {
			knockDownAnimName = isBigBoy ? "knockdown_big" : "knockdown";
		}
	}
	
	protected virtual void setDeathSounds() {
	}
	
	/// <summary>
	/// Finds the weapons held in the hierarchy and makes each one this actor's; doAddAutoFire gives
	/// any weapon without one an auto-fire, and doKeepTarget lets the auto-fires keep shooting at
	/// the current target.
	/// </summary>
	public void RefreshWeaponScripts(bool doAddAutoFire, bool doKeepTarget) {
		weaponScripts = GetComponentsInChildren<Weapon>();
		List<WeaponAutoFire> autoFires = new List<WeaponAutoFire>();
		foreach (Weapon weapon in weaponScripts) {
			weapon.owner = this;
			WeaponAutoFire autoFire = weapon.GetComponent<WeaponAutoFire>();
			if (autoFire == null && doAddAutoFire) {
				autoFire = weapon.gameObject.AddComponent<WeaponAutoFire>();
			}
			if (autoFire != null) {
				autoFire.weapon = weapon;
				autoFire.fireAt(doKeepTarget ? currentTarget : null);
				autoFires.Add(autoFire);
			}
		}
		weaponAutoFireScripts = autoFires.ToArray();
	}
	
	public void refreshMaxRanges() {
		maxRange = 0;
		foreach (Weapon weapon in weaponScripts) {
			if (weapon != null && weapon.rangedAttack != null) {
				maxRange = Mathf.Max(maxRange, weapon.rangedAttack.range * (1 + attackEffects.rangedAttackRange));
			}
		}
	}
	
	/// <summary>
	/// Live, active objects of the tags other than this one, nearest first.
	/// </summary>
	public List<GameObjectAndDistance> getSortedListFromTags(string[] tags) {
		List<GameObjectAndDistance> list = new List<GameObjectAndDistance>();
		if (tags == null) {
			return list;
		}
		taggedObjects.Clear();
		PrefabSpawner.FindGameObjectsWithTags(tags, ref taggedObjects);
		foreach (GameObject tagged in taggedObjects) {
			if (tagged == null || tagged == gameObject || !tagged.activeInHierarchy) {
				continue;
			}
			Actor actor = tagged.GetComponent<Actor>();
			if (actor != null && actor.IsDead) {
				continue;
			}
			GameObjectAndDistance entry = new GameObjectAndDistance();
			entry.objectInQuestion = tagged;
			Vector3 offset = tagged.transform.position - transform.position;
			entry.squareDistanceToObject = offset.x * offset.x + offset.y * offset.y + offset.z * offset.z;
			list.Add(entry);
		}
		list.Sort((a, b) => a.squareDistanceToObject.CompareTo(b.squareDistanceToObject));
		return list;
	}
	
	/// <summary>
	/// True when target is within range and no solid, enabled collider on the mask's layers, other
	/// than the target's or this actor's, stands on the line between them at chest height.
	/// </summary>
	public bool checkLineOfSight(GameObject target, float range, int layerMask) {
		Vector3 from = transform.position + Vector3.up;
		Vector3 to = target.transform.position + Vector3.up;
		float distance = Vector3.Distance(from, to);
		if (distance > range) {
			return false;
		}
		int steps = Mathf.CeilToInt(distance / LINE_OF_SIGHT_STEP);
		foreach (Collider blocker in FindObjectsOfType(typeof(Collider))) {
			GameObject blockerObject = blocker.gameObject;
			if (!blocker.enabled || blocker.isTrigger || (layerMask & (1 << blockerObject.layer)) == 0 || blockerObject == target || blockerObject == gameObject || !blockerObject.activeInHierarchy) {
				continue;
			}
			for (int i = 1; i < steps; i++) {
				if (blocker.bounds.Contains(Vector3.Lerp(from, to, i / (float)steps))) {
					return false;
				}
			}
		}
		return true;
	}
	
	private int lineOfSightMask(GameObject target) {
		return (1 << target.layer) | (1 << LayerMask.NameToLayer("Default"));
	}
	
	protected override void Update() {
		base.Update();
		if (isDying) {
			dyingTimeLeft -= Time.deltaTime;
			if (dyingTimeLeft <= 0) {
				explode(transform);
				onFinalDeath();
			}
			return;
		}
		if (isDead) {
			return;
		}
		updateMoveTarget();
		updateAttackTarget();
	}
	
	void LateUpdate() {
		if (!isAiming || currentTarget == null || isDead) {
			return;
		}
		foreach (AimingPart part in aimingParts) {
			if (part != null && part.aimingPart != null) {
				part.aimingPart.LookAt(currentTarget.transform.position + Vector3.up);
			}
		}
	}
	
	/// <summary>
	/// Heads for the nearest object of the movement tags, and holds position once it is in sight
	/// within half the weapon range.
	/// </summary>
	protected virtual void updateMoveTarget() {
		if (navMeshAgent == null || !navMeshAgent.enabled) {
			return;
		}
		navMeshAgent.speed = currentSpeed / 10;
		if (!isMovingEnabled) {
			navMeshAgent.destination = transform.position;
			return;
		}
		if (currentMovementTargetUpdateTime > 0) {
			currentMovementTargetUpdateTime -= Time.deltaTime;
			return;
		}
		currentMovementTargetUpdateTime = MovementTargetUpdateTime;
		
		List<GameObjectAndDistance> list = getSortedListFromTags(movementTargetTags);
		if (list.Count == 0) {
			navMeshAgent.destination = transform.position;
			return;
		}
		GameObject target = list[0].objectInQuestion;
		float holdRange = maxRange * 0.5f;
		if (list[0].squareDistanceToObject < holdRange * holdRange && checkLineOfSight(target, holdRange, lineOfSightMask(target))) {
			navMeshAgent.destination = transform.position;
		} else {
			navMeshAgent.destination = target.transform.position;
		}
	}
	
	/// <summary>
	/// Keeps the target while it lives and stays in sight; otherwise, on the update timer, takes the
	/// nearest one in range and in sight. The auto-fires shoot at it; with none, aiming stops.
	/// </summary>
	protected virtual void updateAttackTarget() {
		currentAttackTargetUpdateTime -= Time.deltaTime;
		bool isTargetLost = currentTarget != null && (!currentTarget.activeInHierarchy || isActorDead(currentTarget));
		if (currentAttackTargetUpdateTime > 0 && !isTargetLost) {
			return;
		}
		currentAttackTargetUpdateTime = MovementTargetUpdateTime;
		
		GameObject newTarget = findTarget();
		currentTarget = newTarget;
		if (newTarget == null) {
			if (isAiming) {
				stopAnimatingUpper();
				isAiming = false;
			}
			return;
		}
		startAnimatingUpper();
		isAiming = true;
		foreach (WeaponAutoFire autoFire in weaponAutoFireScripts) {
			autoFire.fireAt(newTarget);
		}
	}
	
	/// <summary>
	/// The nearest object of the target tags within weapon range and in sight, or null.
	/// </summary>
	protected GameObject findTarget() {
		if (maxRange <= 0) {
			return null;
		}
		foreach (GameObjectAndDistance candidate in getSortedListFromTags(targetTags)) {
			if (candidate.squareDistanceToObject > maxRange * maxRange) {
				break;
			}
			if (checkLineOfSight(candidate.objectInQuestion, maxRange, lineOfSightMask(candidate.objectInQuestion))) {
				return candidate.objectInQuestion;
			}
		}
		return null;
	}
	
	protected static bool isActorDead(GameObject target) {
		Actor actor = target.GetComponent<Actor>();
		return actor != null && actor.IsDead;
	}
	
	protected virtual void startAnimatingUpper() {
		if (animationControls != null && animationControls.enabled) {
			animationControls.startAnimatingUpper();
		}
	}
	
	protected virtual void stopAnimatingUpper() {
		if (animationControls != null && animationControls.enabled) {
			animationControls.stopAnimatingUpper();
		}
		foreach (WeaponAutoFire autoFire in weaponAutoFireScripts) {
			autoFire.ceaseFire();
		}
	}
	
	public override void applyForce(Vector3 direction, float amount, bool isKnockBack, bool doOverrideVelocity) {
		base.applyForce(direction, amount, isKnockBack, doOverrideVelocity);
		if (isKnockBack && !isDead && animation != null && !string.IsNullOrEmpty(knockDownAnimName) && animation[knockDownAnimName] != null) {
			animation.CrossFade(knockDownAnimName, 0.1f, PlayMode.StopAll);
		}
	}
	
	/// <summary>
	/// Starts dying: weapons stop, the agent halts and the dying animation plays; explode and
	/// onFinalDeath follow when it ends.
	/// </summary>
	protected override void die() {
		isDead = true;
		isDying = true;
		stopAnimatingUpper();
		isAiming = false;
		currentTarget = null;
		playSounds(deathSounds);
		if (navMeshAgent != null && navMeshAgent.enabled) {
			navMeshAgent.Stop();
		}
		if (animationControls != null) {
			animationControls.enabled = false;
		}
		
		dyingAnim = animation != null && !string.IsNullOrEmpty(dyingAnimName) ? animation[dyingAnimName] : null;
		dyingTimeLeft = 0;
		if (dyingAnim != null) {
			animation.CrossFade(dyingAnimName, 0.1f, PlayMode.StopAll);
			dyingTimeLeft = dyingAnim.clip != null ? dyingAnim.clip.length : 0;
		}
	}
	
	private void playSounds(AudioAndVolume[] sounds) {
		if (sounds != null && sounds.Length > 0 && Facades<AudioFacade>.Instance != null) {
			Facades<AudioFacade>.Instance.playSFXFromPool(sounds, transform.position);
		}
	}
	
	/// <summary>
	/// The blast at the end of dying: sounds, the destroyed prefab, and the death attacks on every
	/// target within their range.
	/// </summary>
	protected virtual void explode(Transform transformToExplode) {
		playSounds(explodeSounds);
		if (destroyedPrefab != null) {
			PrefabSpawner.Spawn(destroyedPrefab, transformToExplode.position, transformToExplode.rotation);
		}
		if (meleeDeathAttack != null && meleeDeathAttack.primaryDamage > 0) {
			hitAllInRange(meleeDeathAttack.range, meleeDeathAttack);
		}
		if (rangedDeathAttack != null && rangedDeathAttack.primaryDamage > 0) {
			MeleeAttack blast = new MeleeAttack();
			blast.primaryDamage = rangedDeathAttack.primaryDamage * (1 + attackEffects.rangedAttackDamage);
			blast.specialEffects = rangedDeathAttack.specialEffects;
			hitAllInRange(rangedDeathAttack.range * (1 + attackEffects.rangedAttackRange), blast);
		}
		dyingAnim = null;
	}
	
	private void hitAllInRange(float range, MeleeAttack attack) {
		foreach (GameObjectAndDistance target in getSortedListFromTags(targetTags)) {
			if (target.squareDistanceToObject > range * range) {
				break;
			}
			Weapon.meleeAttackHit(true, target.objectInQuestion, attack, target.objectInQuestion.transform.position - transform.position);
		}
	}
	
	/// <summary>
	/// A small burst where a body without a destroyed prefab went down, gone after lifeTime
	/// seconds.
	/// </summary>
	protected void Destroyed_Bob(GameObject deadObject, Vector3 position, Quaternion rotation, float lifeTime) {
		if (ResourceLoader.Instance.hitFxPrefab == null) {
			return;
		}
		GameObject burst = PrefabSpawner.Spawn(ResourceLoader.Instance.hitFxPrefab, position, rotation);
		TimedDestroyer timer = burst.GetComponent<TimedDestroyer>();
		if (timer != null) {
			timer.startTimer(lifeTime, false);
		}
	}
	
	public override void onFinalDeath() {
		isDying = false;
		if (followerShadow != null) {
			PrefabSpawner.Destroy(followerShadow.gameObject);
			followerShadow = null;
		}
		base.onFinalDeath();
	}
	
	public override void dieQuietly() {
		stopAnimatingUpper();
		isAiming = false;
		isDying = false;
		currentTarget = null;
		base.dieQuietly();
	}
}

/// <summary>
/// A bone turned to face the target while aiming.
/// </summary>
[System.Serializable]
public class AimingPart {
	public Transform aimingPart;
}
