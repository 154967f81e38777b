/*
 * Finds or creates one PickupManager, places random pick-ups at valid spawn points, and runs an
 * item's effect by its name. The stored item sits in statics, so it outlives any one manager
 * object. Boosts are timed: one at a time is held in the boost fields, applied by startBoost,
 * counted down by Update and reverted by endBoost.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places pick-ups in the level, holds the one stored item (kept across scene loads, "noItem" when
/// empty) and applies an item to whoever uses it. Boosts last BOOST_TIME seconds.
/// </summary>
public class PickupManager : MonoBehaviour {
	/// <summary>
	/// Each name here has a case in useItem.
	/// </summary>
	public static string[] PICKUP_NAMES = new string[] {
		"HealthPickup", "SpeedPickup", "PowerPickup", "AutoFirePickup", "Strike", "TurretGun",
		"TurretFire", "TurretMissile", "TeamAssemble", "Grenade", "InvincibilityPickup", "TurretBase" };
	
	private const string NO_ITEM = "noItem";
	private const float BOOST_TIME = 10f;
	private const float SPEED_BOOST_DECIMAL = 0.5f;
	private const float POWER_BOOST_DAMAGE = 1f;
	private const float GRENADE_RADIUS = 8f;
	private static readonly string[] ENEMY_TAGS = new string[] { "Enemy", "Brain" };
	
	private static PickupManager _instance;
	/// <summary>
	/// Looks for a manager in the scene first, then creates one on a new GameObject, so this never
	/// returns null.
	/// </summary>
	public static PickupManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(PickupManager)) as PickupManager;
			}
			if (_instance == null) {
				_instance = new GameObject("PickupManager").AddComponent<PickupManager>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// The next Instance access searches or creates again.
	/// </summary>
	public static void ClearInstance() {
		_instance = null;
	}
	
	private static string storedItem = NO_ITEM;
	private static string defaultItem = NO_ITEM;
	
	public GameObject[] pickupPrefabs;
	public MeleeAttack strikeAttack;
	public MeleeAttack grenadeAttack;
	
	private PlayerRelativeEntryPoint pREP;
	private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
	private List<GameObject> targets = new List<GameObject>();
	
	/// <summary>
	/// At most one boost runs; boostItem is null when none does.
	/// </summary>
	private string boostItem;
	private Actor boostedActor;
	private float boostTimeRemaining;
	
	/// <summary>
	/// Only the registered instance clears the reference, so destroying a second manager keeps the
	/// live one.
	/// </summary>
	void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	public string getCurrentItemName() {
		return storedItem;
	}
	
	public void setItemStored(string itemName) {
		storedItem = itemName;
	}
	
	/// <summary>
	/// The item the next level starts with (an incentive reward), given once by setItemToDefault.
	/// </summary>
	public void setDefaultItem(string itemName) {
		defaultItem = itemName;
	}
	
	/// <summary>
	/// After setDefaultItem("Grenade"), the first call stores Grenade and the next stores noItem,
	/// so the reward is given once.
	/// </summary>
	public void setItemToDefault() {
		storedItem = defaultItem;
		defaultItem = NO_ITEM;
	}
	
	public void setPlayerRelativeEntryPoint(PlayerRelativeEntryPoint pREP) {
		this.pREP = pREP;
	}
	
	/// <summary>
	/// Does nothing without an entry point, prefabs or a valid spawn point. The reused list is
	/// cleared before it is refilled. The integer Random.Range excludes its upper bound, so every
	/// index drawn is valid.
	/// </summary>
	public void placePickup() {
		if (pREP == null || pickupPrefabs == null || pickupPrefabs.Length == 0) {
			return;
		}
		spawnPoints.Clear();
		pREP.getValidSpawnPoints(ref spawnPoints, false);
		if (spawnPoints.Count == 0) {
			return;
		}
		Transform spawnTransform = spawnPoints[Random.Range(0, spawnPoints.Count)].spawnTransform;
		PrefabSpawner.Spawn(pickupPrefabs[Random.Range(0, pickupPrefabs.Length)], spawnTransform.position, spawnTransform.rotation);
	}
	
	public void useStoredItem(GameObject user) {
		if (storedItem == NO_ITEM) {
			return;
		}
		// The slot is emptied before use, so the item is spent even when useItem has no effect,
		// such as a boost on a user with no Actor.
		string itemName = storedItem;
		storedItem = NO_ITEM;
		useItem(itemName, user);
	}
	
	/// <summary>
	/// Unknown names do nothing. actor may be null; health and boosts then skip.
	/// </summary>
	public void useItem(string itemName, GameObject user) {
		Actor actor = user.GetComponent<Actor>();
		switch (itemName) {
		case "HealthPickup":
			if (actor != null) {
				actor.resetHealth();
			}
			break;
		case "SpeedPickup":
		case "PowerPickup":
		case "AutoFirePickup":
		case "InvincibilityPickup":
			startBoost(itemName, actor);
			break;
		case "Strike":
			// float.MaxValue squared is infinity, so every enemy found is hit.
			hitEnemies(user, strikeAttack, float.MaxValue);
			break;
		case "Grenade":
			hitEnemies(user, grenadeAttack, GRENADE_RADIUS);
			break;
		case "TurretGun":
		case "TurretFire":
		case "TurretMissile":
		case "TurretBase":
			// Spawned 2 units in front of the user and facing the same way; init runs only when
			// the turret has an Actor.
			GameObject turret = PrefabSpawner.Spawn(itemName, user.transform.position + user.transform.forward * 2f, user.transform.rotation);
			Actor turretActor = turret == null ? null : turret.GetComponent<Actor>();
			if (turretActor != null) {
				turretActor.init();
			}
			break;
		case "TeamAssemble":
			GameObject mainAlly = AllyManager.Instance.getAllyInstance();
			foreach (string allyName in AllyManager.SEASON_ONE_ALLIES) {
				// Skips the ally whose name starts the main ally's name, so the ally already
				// present is not spawned twice.
				if (mainAlly == null || !mainAlly.name.StartsWith(allyName)) {
					AllyManager.Instance.spawnAlly(allyName, user.transform.position, user.transform.rotation);
				}
			}
			break;
		}
	}
	
	private void hitEnemies(GameObject user, MeleeAttack attack, float radius) {
		if (attack == null) {
			return;
		}
		targets.Clear();
		PrefabSpawner.FindGameObjectsWithTags(ENEMY_TAGS, ref targets);
		foreach (GameObject target in targets) {
			Vector3 direction = target.transform.position - user.transform.position;
			// Squared distances are compared, so no square root is needed.
			if (direction.sqrMagnitude <= radius * radius) {
				Weapon.meleeAttackHit(true, target, attack, direction);
			}
		}
	}
	
	private void startBoost(string itemName, Actor actor) {
		if (actor == null) {
			return;
		}
		// Ending the running boost first reverts its effect before the new one applies. A repeat
		// pick-up restarts the full 10 seconds.
		endBoost();
		boostItem = itemName;
		boostedActor = actor;
		boostTimeRemaining = BOOST_TIME;
		applyBoost(1);
	}
	
	private void endBoost() {
		if (boostItem != null && boostedActor != null) {
			applyBoost(-1);
		}
		boostItem = null;
		boostedActor = null;
	}
	
	/// <summary>
	/// sign +1 applies and -1 takes back the same amount, e.g. speed +0.5 then -0.5. Invincibility
	/// has no case here; Update keeps resetting the actor's health instead.
	/// </summary>
	private void applyBoost(int sign) {
		switch (boostItem) {
		case "SpeedPickup":
			boostedActor.armourEffects.speedDecimal += sign * SPEED_BOOST_DECIMAL;
			boostedActor.resetSpeed();
			break;
		case "PowerPickup":
			boostedActor.attackEffects.rangedAttackDamage += sign * POWER_BOOST_DAMAGE;
			break;
		case "AutoFirePickup":
			PlayerController player = boostedActor as PlayerController;
			if (player != null) {
				player.AutoFire = sign > 0;
			}
			break;
		}
	}
	
	void Update() {
		if (boostItem == null) {
			return;
		}
		if (boostItem == "InvincibilityPickup" && boostedActor != null) {
			boostedActor.resetHealth();
		}
		// With 0.01 s left and a 0.02 s frame, the time reaches -0.01 and the boost ends.
		boostTimeRemaining -= Time.deltaTime;
		if (boostTimeRemaining <= 0) {
			endBoost();
		}
	}
}
