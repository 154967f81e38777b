using UnityEngine;

/// <summary>
/// The level camera: follows the player from its offset, easing towards it; exitAllZones puts
/// the default offset back.
/// </summary>
public class CameraFollowScript : MonoBehaviour {
	public static CameraFollowScript Instance;
	
	public static Camera CurrentCamera {
		get {
			if (Instance != null && Instance.camera != null) {
				return Instance.camera;
			}
			return Camera.mainCamera;
		}
	}
	
	public static void ClearInstance() {
		Instance = null;
	}
	
	public Vector3 defaultOffset = new Vector3(0, 20, -12);
	public float followSpeed = 4f;
	
	private Vector3 offset;
	
	void Awake() {
		Instance = this;
		offset = defaultOffset;
	}
	
	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}
	
	public void exitAllZones() {
		offset = defaultOffset;
	}
	
	/// <summary>
	/// Puts the camera straight at its place behind the player, without easing.
	/// </summary>
	public void clampToPosition() {
		if (PlayerController.Instance == null) {
			return;
		}
		transform.position = PlayerController.Instance.transform.position + offset;
		transform.LookAt(PlayerController.Instance.transform.position);
	}
	
	void LateUpdate() {
		if (PlayerController.Instance == null) {
			return;
		}
		transform.position = Vector3.Lerp(transform.position, PlayerController.Instance.transform.position + offset, Mathf.Clamp01(followSpeed * Time.deltaTime));
	}
}
