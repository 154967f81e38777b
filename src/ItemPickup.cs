using UnityEngine;

/// <summary>
/// A pick-up lying in the level (tag "Pickup"): when the player touches it, its item is stored
/// for later use and the pick-up goes back to the pool.
/// </summary>
public class ItemPickup : MonoBehaviour {
	public string itemName;
	
	protected virtual void collect(GameObject collector) {
		PickupManager.Instance.setItemStored(itemName);
	}
	
	void OnTriggerEnter(Collider other) {
		if (PlayerController.Instance == null || other.gameObject != PlayerController.Instance.gameObject) {
			return;
		}
		collect(other.gameObject);
		if (Facades<GameFacade>.Instance != null) {
			Facades<GameFacade>.Instance.pickupCollected();
			Facades<GameFacade>.Instance.displayItemNotification(itemName);
		}
		PrefabSpawner.Destroy(gameObject);
	}
}
