using UnityEngine;

public class RenderBoundingBox : MonoBehaviour
{
    void OnDrawGizmosSelected()
    {
        // Draws an AABB rounded tightly around the mesh attached to this gameObject.
        Gizmos.color = Color.green;
        // Renderer bounds are already in world space, so they are drawn with zero offset and no
        // rotation.
        GizmosPlus.DrawBoundingBox(Vector3.zero, Quaternion.identity, gameObject.renderer.bounds);
    }
}
