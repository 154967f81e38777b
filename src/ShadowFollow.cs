using UnityEngine;

/// <summary>
/// Keeps a shadow or hero indicator under the bone it follows (or the height mark, on rigs without
/// one), at the height of the height mark.
/// </summary>
public class ShadowFollow : MonoBehaviour {
	public Transform transformToFollow;
	public Transform heightMarkTransform;
	public Vector3 offset;
	
	void LateUpdate() {
		if (heightMarkTransform == null) {
			return;
		}
		Vector3 position = (transformToFollow != null ? transformToFollow.position : heightMarkTransform.position) + offset;
		position.y = heightMarkTransform.position.y + offset.y;
		transform.position = position;
	}
}
