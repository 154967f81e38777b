using UnityEngine;

/// <summary>
/// One prefab to pre-create before a wave, with the enemy definition it came from.
/// </summary>
public class PrepopulateCache {
	public GameObject objectToPrepopulate;
	public int numToPrepopulate;
	public EnemyDefinition enemyDefinition;
}
