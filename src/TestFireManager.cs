/*
 * Previews a shop weapon. refreshWeapon replaces the pooled model with the weapon
 * ArmourViewManager names and hands that weapon's rangedAttack to its Weapon component. Update
 * fires it forward each frame while IsBeingViewed is true, and setting IsBeingViewed also switches
 * the preview camera. Nothing fires until refreshWeapon has run.
 */
using UnityEngine;

/// <summary>
/// The test-fire stand of the shop: holds the weapon browsed in ArmourViewManager and keeps firing
/// it, seen through testFireCamera, while the weapon pages are viewed.
/// </summary>
public class TestFireManager : MonoBehaviour {
	public static TestFireManager Instance;
	
	public Camera testFireCamera;
	public Transform weaponHolder;
	
	private bool isBeingViewed;
	private GameObject weaponInstance;
	private Weapon weaponScript;
	
	public bool IsBeingViewed {
		get { return isBeingViewed; }
		set {
			isBeingViewed = value;
			if (testFireCamera != null) {
				testFireCamera.enabled = value;
			}
		}
	}
	
	void Awake() {
		Instance = this;
	}
	
	void OnDestroy() {
		// Checked so that destroying an older instance doesn't clear a newer one's registration.
		if (Instance == this) {
			Instance = null;
		}
	}
	
	public void refreshWeapon() {
		if (ArmourViewManager.Instance == null || Facades<WeaponFacade>.Instance == null) {
			return;
		}
		WeaponDefinition weaponDefinition = Facades<WeaponFacade>.Instance.GetWeapon(ArmourViewManager.Instance.CurrentWeaponName);
		if (weaponDefinition == null) {
			return;
		}
		if (weaponInstance != null) {
			// Returns the old model to its pool, so repeated refreshes reuse instances instead of
			// piling them up.
			PrefabSpawner.Destroy(weaponInstance);
		}
		Transform holder = weaponHolder != null ? weaponHolder : transform;
		weaponInstance = weaponDefinition.getHDInstance(holder.position, holder.rotation, true);
		weaponInstance.transform.parent = holder;
		weaponScript = weaponInstance.GetComponentInChildren<Weapon>();
		// A model without a Weapon gets one added, so Update has something to fire.
		if (weaponScript == null) {
			weaponScript = weaponInstance.AddComponent<Weapon>();
		}
		weaponScript.rangedAttack = weaponDefinition.rangedAttack;
	}
	
	void Update() {
		if (isBeingViewed && weaponScript != null) {
			weaponScript.fire((weaponHolder != null ? weaponHolder : transform).forward);
		}
	}
}
