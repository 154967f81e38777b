/*
 * Wraps the Transform whose position PlayerRelativeEntryPoint checks and spawns at.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPoint {
	public Transform spawnTransform;
}
