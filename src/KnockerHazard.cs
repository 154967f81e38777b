/*
 * At Start, turns the moving part into a knocking trigger: a sphere trigger of the configured
 * radius, a rigidbody frozen on every axis, and a KnockerHazardMovingPart that holds a clone of
 * the attack effect.
 */
using UnityEngine;

public class KnockerHazard : MonoBehaviour {

    public GameObject movingPart;
    public float sphereColliderRadius;
    SphereCollider sphereCollider;
    public MeleeAttack knockerAttackEffect;

    void Start () {
        sphereCollider = movingPart.GetComponent<SphereCollider>();
        if (sphereCollider == null) {
            sphereCollider = movingPart.AddComponent<SphereCollider>();
        }
        sphereCollider.radius = sphereColliderRadius;
        sphereCollider.isTrigger = true;
        if (movingPart.rigidbody == null) {
            movingPart.AddComponent<Rigidbody>();
        }
        // FreezeAll keeps physics from moving the part.
        movingPart.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        KnockerHazardMovingPart knockerHazardMovingPart = movingPart.AddComponent<KnockerHazardMovingPart>();
        knockerHazardMovingPart.knockEffect = knockerAttackEffect.GetClone();
    }
    
}
