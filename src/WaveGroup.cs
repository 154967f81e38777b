using UnityEngine;

/// <summary>
/// A number of one kind of enemy, released spawnTimeIndex seconds into the wave (or once the groups
/// before it are finished) through one of its potential entry points.
/// </summary>
[System.Serializable]
public class WaveGroup {
	public bool doWaitTillPreviousGroupFinished;
	public float spawnTimeIndex;
	public EnemyDefinition spawnDefinition;
	public GameObject spawnPrefab;
	public int numToSpawn;
	public WaveEntryPoint[] potentialEntryPoints;
	public EEntryType waveEntry;
}
