using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An entry point with several spawn points about the level; enemies come in at the points that
/// are not too close to the player. The level's first entry point is one, and the player, the
/// pick-ups and the named enemies start at its points too.
/// </summary>
public class PlayerRelativeEntryPoint : WaveEntryPoint {
	public SpawnPoint[] spawnPoints;
	public float minDistanceFromPlayer = 10f;
	
	private List<SpawnPoint> validSpawnPoints = new List<SpawnPoint>();
	
	/// <summary>
	/// Adds the points at least minDistanceFromPlayer from the player and, when doExcludeVisible,
	/// outside the camera's view. If none qualify, every point is added.
	/// </summary>
	public void getValidSpawnPoints(ref List<SpawnPoint> validPoints, bool doExcludeVisible) {
		int numBefore = validPoints.Count;
		Camera cam = CameraFollowScript.CurrentCamera;
		foreach (SpawnPoint point in spawnPoints) {
			Vector3 position = point.spawnTransform.position;
			if (PlayerController.Instance != null && (position - PlayerController.Instance.transform.position).sqrMagnitude < minDistanceFromPlayer * minDistanceFromPlayer) {
				continue;
			}
			if (doExcludeVisible && cam != null) {
				Vector3 viewPos = cam.WorldToViewportPoint(position);
				if (viewPos.z > 0 && viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1) {
					continue;
				}
			}
			validPoints.Add(point);
		}
		if (validPoints.Count == numBefore) {
			validPoints.AddRange(spawnPoints);
		}
	}
	
	protected override Transform getSpawnTransform() {
		validSpawnPoints.Clear();
		getValidSpawnPoints(ref validSpawnPoints, true);
		if (validSpawnPoints.Count == 0) {
			return transform;
		}
		return validSpawnPoints[Random.Range(0, validSpawnPoints.Count)].spawnTransform;
	}
}
