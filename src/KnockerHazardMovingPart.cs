/*
 * Applies the knock effect to actors that touch the moving part, with a cooldown for each object:
 * an object entering the trigger is recorded, and its later entries are ignored until Update has
 * counted its one-second timer down to zero.
 */
using UnityEngine;
using System.Collections.Generic;

internal class KnockedObject {
    public GameObject knockedObject;
    public float knockCooldownTime = 1f;
}


public class KnockerHazardMovingPart : MonoBehaviour {

    public MeleeAttack knockEffect;
    List<KnockedObject> objectsKnocked = new List<KnockedObject>();

    void Update () {

        for (int i = 0; i < objectsKnocked.Count; i++) {
            objectsKnocked[i].knockCooldownTime -= Time.deltaTime;
            if (objectsKnocked[i].knockCooldownTime <= 0) {
                // The i-- after RemoveAt keeps the next entry from being skipped.
                objectsKnocked.RemoveAt(i);
                i--;
                continue;
            }
        }

    }


    void OnTriggerEnter (Collider other) {
        foreach (var entry in objectsKnocked) {
            if (other.gameObject == entry.knockedObject) {
                return;
            }
        }

        // Objects without an Actor are recorded too, so they also wait out a cooldown.
        KnockedObject knockedObject = new KnockedObject();
        knockedObject.knockedObject = other.gameObject;
        objectsKnocked.Add(knockedObject);

        var actorScript = other.GetComponent<Actor>();
        if (actorScript == null) {
            return;
        }

        Weapon.meleeAttackHit(true, other.gameObject, knockEffect, other.transform.position - transform.position);
    }

}
