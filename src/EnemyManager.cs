/*
 * Keeps a shared, lazily created catalog of enemy definitions. It holds brain and henchman
 * definitions from ResourceLoader, plus named enemies built from fixed name lists. getAllEnemies
 * fills the catalog once; the level queries and the name lookup trigger it. getEnemies and the
 * random named picks read whatever is already loaded. clearPrefabs walks every definition to
 * release its prefabs, then reports completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager {
	/// <summary>
	/// The level distance is inclusive: at level 10, an effectiveLevel of 5 through 15 counts as
	/// relative.
	/// </summary>
	private const int RELATIVE_LEVEL_THRESHOLD = 5;
	
	//Initialized Statics
	public static string[] FIRST_HALF_NAMED_ENEMIES = new string[] {"Pyrox", "Scarox", "Bruizer", "Ogrum"};
	public static string[] SECOND_HALF_NAMED_ENEMIES = new string[] {"Aquagon", "FrostBeast"};
	public static string FINAL_BOSS = "DragonBolt";
	public static string[] HENCHMAN_TYPES = new string[] {"Grunt", "SuicideSquad", "LongRange", "BigBoy"};
	public static string[] BRAIN_TYPES = new string[] {"Brain_Blue", "Brain_Green", "Brain_Orange", "Brain_Red", "Brain_Yellow",
														"Brain_Blue_Special", "Brain_Green_Special", "Brain_Orange_Special", "Brain_Red_Special", "Brain_Yellow_Special"};
	
	private static EnemyManager instance;
	/// <summary>
	/// The first access creates the instance and both of its definition lists.
	/// </summary>
	public static EnemyManager Instance {
		get {
			if (instance == null) {
				instance = new EnemyManager();
				instance.enemyDefinitions = new List<EnemyDefinition>();
				instance.namedEnemyDefinitions = new List<NamedEnemyDefinition>();
			}
			return instance;
		}
	}
	
	private List<EnemyDefinition> enemyDefinitions;
	private List<NamedEnemyDefinition> namedEnemyDefinitions;
	/// <summary>
	/// Holds named definitions requested under names outside the fixed lists, cached so that each
	/// name maps to one object.
	/// </summary>
	private List<NamedEnemyDefinition> exceptions = new List<NamedEnemyDefinition>();
	private NamedEnemyDefinition finalBossDefinition;
	
	private void OnDestroy() {
		instance = null;
	}
	
	private bool hasRetreivedAllEnemies = false;
	/// <summary>
	/// Runs once per instance. Season-two names and the final boss are added only when
	/// GameFacade.DO_ENABLE_SEASON_TWO_LEVELS is set. The final boss is kept out of the named list,
	/// so random named picks never return it.
	/// </summary>
	public void getAllEnemies() {
		if (hasRetreivedAllEnemies) {
			return;
		}
		enemyDefinitions.AddRange(ResourceLoader.Instance.brainDefinitions);
		enemyDefinitions.AddRange(ResourceLoader.Instance.henchmenDefinitions);
		
		namedEnemyDefinitions.Clear();
		foreach (string mainEnemy in FIRST_HALF_NAMED_ENEMIES) {
			namedEnemyDefinitions.Add(new NamedEnemyDefinition(mainEnemy));
		}
		if (GameFacade.DO_ENABLE_SEASON_TWO_LEVELS) {
			foreach (string mainEnemy in SECOND_HALF_NAMED_ENEMIES) {
				namedEnemyDefinitions.Add(new NamedEnemyDefinition(mainEnemy));
			}
			finalBossDefinition = new NamedEnemyDefinition(FINAL_BOSS);
		}
		
		hasRetreivedAllEnemies = true;
	}
	
	public List<EnemyDefinition> getEnemiesRelativeToLevel(int level) {
		if (!hasRetreivedAllEnemies) {
			getAllEnemies();
		}
		List<EnemyDefinition> returnedEnemies = new List<EnemyDefinition>();
		// Scanning from the end returns matches in reverse catalog order.
		for	(int i = enemyDefinitions.Count - 1; i >= 0;  i--) {
			if (Mathf.Abs(enemyDefinitions[i].effectiveLevel - level) <= RELATIVE_LEVEL_THRESHOLD) {
				returnedEnemies.Add(enemyDefinitions[i]);
			}
		}
		return returnedEnemies;
	}
	
	/// <summary>
	/// Returns the exact complement of getEnemiesRelativeToLevel for the same level.
	/// </summary>
	public List<EnemyDefinition> getEnemiesNotRelativeToLevel(int level) {
		if (!hasRetreivedAllEnemies) {
			getAllEnemies();
		}
		List<EnemyDefinition> returnedEnemies = new List<EnemyDefinition>();
		for	(int i = enemyDefinitions.Count - 1; i >= 0;  i--) {
			if (Mathf.Abs(enemyDefinitions[i].effectiveLevel - level) > RELATIVE_LEVEL_THRESHOLD) {
				returnedEnemies.Add(enemyDefinitions[i]);
			}
		}
		return returnedEnemies;
	}
	
	/// <summary>
	/// Returns a copy, so callers can change it without touching the catalog. It does not load the
	/// catalog first.
	/// </summary>
	public List<EnemyDefinition> getEnemies() {
		return new List<EnemyDefinition>(enemyDefinitions);
	}
	
	public EnemyDefinition getEnemyRelativeToLevel(int level) {
		List<EnemyDefinition> enemies = getEnemiesRelativeToLevel(level);
		// Random.Range with ints excludes the upper bound, so every match is equally likely. With
		// no match, indexing the empty list throws.
		return enemies[Random.Range(0, enemies.Count)];
	}
	
	public string getRandonNamedEnemyName() {
		return namedEnemyDefinitions[Random.Range(0, namedEnemyDefinitions.Count)].enemyName;
	}
	public NamedEnemyDefinition getNamedEnemy() {
		return namedEnemyDefinitions[Random.Range(0, namedEnemyDefinitions.Count)];
	}
	/// <summary>
	/// Looks in the named list first, then the final boss, then the cached exceptions, and
	/// otherwise creates and caches a new definition. The final boss is null when season-two levels
	/// are disabled.
	/// </summary>
	public NamedEnemyDefinition getNamedEnemy(string namedEnemyName) {
		if (!hasRetreivedAllEnemies) {
			getAllEnemies();
		}
		
		for (int i = 0; i < namedEnemyDefinitions.Count; i++) {
			if (namedEnemyDefinitions[i].enemyName == namedEnemyName) {
				return namedEnemyDefinitions[i];
			}
		}
		
		if (namedEnemyName == FINAL_BOSS) {
			return finalBossDefinition;
		}
		
		for (int i = 0; i < exceptions.Count; i++) {
			if (exceptions[i].enemyName == namedEnemyName) {
				return exceptions[i];
			}
		}
		
		NamedEnemyDefinition exceptionDef = new NamedEnemyDefinition(namedEnemyName);
		exceptions.Add(exceptionDef);
		return exceptionDef;
	}
	
	public IEnumerator clearPrefabs(DeepThoughtBehaviour.ReturnFunction onComplete) {
		onClearComplete = onComplete;
		IEnumerator methodEnum = null;
		Debug.Log("EnemyManager: Clearing all enemy instances and prefabs.");
		// Each definition's coroutine runs inline by forwarding its yields. Definitions therefore
		// clear one after another, each waiting for its own end of frame.
		for (int i = enemyDefinitions.Count - 1; i >= 0; i--) {
			methodEnum = enemyDefinitions[i].clearPrefabs();
			while (methodEnum.MoveNext()) {yield return methodEnum.Current;}
		}
		for (int i = namedEnemyDefinitions.Count - 1; i >= 0; i--) {
			methodEnum = namedEnemyDefinitions[i].clearPrefabs();
			while (methodEnum.MoveNext()) {yield return methodEnum.Current;}
		}
		for (int i = exceptions.Count - 1; i >= 0; i--) {
			methodEnum = exceptions[i].clearPrefabs();
			while (methodEnum.MoveNext()) {yield return methodEnum.Current;}
		}
		if (finalBossDefinition != null) {
			methodEnum = finalBossDefinition.clearPrefabs();
			while (methodEnum.MoveNext()) {yield return methodEnum.Current;}
		}
		
		// The callback fires only after every definition has cleared.
		if (onComplete != null) {
			onClearComplete();
		}
	}
	private DeepThoughtBehaviour.ReturnFunction onClearComplete;
}
