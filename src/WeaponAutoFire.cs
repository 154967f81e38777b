using UnityEngine;

/// <summary>
/// Keeps its weapon firing at a target, as fast as the weapon allows, until ceaseFire or the
/// target is gone.
/// </summary>
public class WeaponAutoFire : MonoBehaviour {
	public Weapon weapon;
	[System.NonSerialized]
	public GameObject target;
	
	public void fireAt(GameObject newTarget) {
		target = newTarget;
	}
	
	public void ceaseFire() {
		target = null;
	}
	
	void Update() {
		if (target == null || weapon == null) {
			return;
		}
		if (!target.activeInHierarchy) {
			ceaseFire();
			return;
		}
		weapon.fire(target.transform.position - weapon.muzzlePosition);
	}
}
