using UnityEngine;

/// <summary>
/// A pick-up whose effect is applied to the player at once instead of being stored.
/// </summary>
public class SpecialEffectPickup : ItemPickup {
	protected override void collect(GameObject collector) {
		PickupManager.Instance.useItem(itemName, collector);
	}
}
