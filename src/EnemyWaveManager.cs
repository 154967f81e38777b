/*
 * Builds and runs enemy waves for one level. Wave definitions come from level settings or the
 * inspector, each wave's spawn groups are generated on demand, and enemy prefabs are pre-cached
 * over several frames before the base WaveManager spawns them. A wave starts through a callback
 * chain: startNextWave, an optional prefab clear, prePopulateCache, then startNextWaveThree, which
 * sets the counters and isActive. During play, Update spawns a level boss once the final wave has
 * spawned everything. On later regular waves it spawns a named enemy while the player keeps their
 * health above a falling threshold, with the cooldown between these shared through GameFacade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyWaveManager : WaveManager {
	const int MAX_TYPES_OF_ENEMY_IN_WAVE = 3;
	const int NUMBER_OF_BRAINS_IN_FINAL_WAVE = 500;
	
	const int MINIMUM_NUMBER_OF_WAVES_BETWEEN_NAMED_ENEMIES = 3;
	const float TIME_BEFORE_NAMED_ENEMY_SPAWNS = 15;
	const float DECIMAL_CHANCE_OF_SPAWNING_NAMED_ENEMY = 0.3f;
	
	/// <summary>
	/// Brain count for the final wave, indexed by level number minus one; level 1 gets 300, and any
	/// level past the array's end uses the last entry.
	/// </summary>
	static readonly int[] FINAL_WAVE_BRAINS = new int[] { 300, 400, 500, 500, 400, 500, 500 };
	
	/// <summary>
	/// Runs initialise lazily on the first access after Start has registered the instance, so
	/// callers get a waves array sized to the definitions; before Start or after OnDestroy it
	/// returns null.
	/// </summary>
	public static EnemyWaveManager Instance {
		get {
			if (_instance != null && !_instance.isInitialised) {
				_instance.initialise();
			}
			return _instance;
		}
	}
	
	public string levelName;
	public float killHeight = -10;
	
	private int currentWaveDifficulty = -1;
	
	/// <summary>
	/// Cooldown for repeated named enemies on the final wave; 0 means none has spawned yet, and
	/// startNextWaveThree resets it to 0.
	/// </summary>
	private float _lastNamedEnemyTime;
	private float _repeatWaveTime;
	
	public float totalWaveTime {
		get { return _repeatWaveTime + currentWaveTime; }
	}
	
	/// <summary>
	/// Seconds the player must spend above the expected health ratio before a named enemy appears;
	/// Update only counts it down while that holds.
	/// </summary>
	public float namedEnemyTimer = TIME_BEFORE_NAMED_ENEMY_SPAWNS;
	
	public EnemyWaveDefinition[] waveDefinitions;
	private List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
	
	public WaveEntryPoint[] potentialEntryPoints;
	static EnemyWaveManager _instance;
	private int consecutiveWaves;
	List<PrepopulateCache> objectsToCache = new List<PrepopulateCache>();
	
	void OnDestroy() {
		_instance = null;
	}
	
	// Use this for initialization
	void Start () {
		isActive = false;
		
		_instance = this;
		
		consecutiveWaves = 0;
        if (Facades<GameFacade>.Instance != null) {
			Facades<GameFacade>.Instance.consecutiveWaves = 0;
		}
	}
	
	/// <summary>
	/// The inspector's waveDefinitions are replaced with one definition per wave only when a level
	/// name is set and its settings are found; otherwise the inspector array is kept. Recreating
	/// waves means that calling this again discards every generated wave.
	/// </summary>
	public void initialise () {
		if (Facades<LevelSettingsFacade>.Instance != null && levelName.Length > 0) {
			if (Facades<GameFacade>.Instance != null) {
				Facades<GameFacade>.Instance.setLevelName(levelName);
			}
            LevelSetting levelSettings = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelName);
			if (levelSettings == null) {
				if (UnityEngine.Debug.isDebugBuild) { Debug.LogWarning("EnemyWaveManager: Level name specified, [" + levelName + "], was not found by LevelSettingsFacade. Unable to set wave definitions from XML."); }
			} else {
				waveDefinitions = new EnemyWaveDefinition[levelSettings.numberOfWaves];
				for ( int i = 0; i < waveDefinitions.Length; i++ ) {
					WaveSettings waveSettings = levelSettings.getWaveSettings(i);
					waveDefinitions[i] = waveSettings.getWaveDefinition();
				}
			}
		}
		
		waves = new Wave[waveDefinitions.Length];
		
		isInitialised = true;
	}
	
	/// <summary>
	/// The last wave, and any index past it, becomes a brain rush: enemies sorted by ascending
	/// health are issued one or two at a time, half a unit apart, drifting from weakest to
	/// strongest as the remaining count falls. Other waves split the definition's total health over
	/// sub-waves and sub-groups, each sub-group using a different enemy type.
	/// </summary>
	void generateWaveFromDefinition(int waveIdx, EnemyWaveDefinition waveDef) {
		if (waveIdx >= waves.Length - 1) {
			List<EnemyDefinition> availableEnemiesThisWave = EnemyManager.Instance.getEnemiesRelativeToLevel(waveDef.waveDifficultyLevel);
			availableEnemiesThisWave.Sort( sortEnemiesHealthAcending );
			
			if (waves[waveIdx] == null) {
				waves[waveIdx] = new Wave();
			} else {
				waves[waveIdx].clearWaveTags();
			}
			
			List<WaveGroup> newWaveGroupInformation = new List<WaveGroup>();
			
			// Facade level numbers start at 1, so level 3 reads FINAL_WAVE_BRAINS[2], which is
			// 500; without a facade, index 0 gives 300.
			int currentLevelNumber = Facades<GameFacade>.Instance == null ? 0 : Facades<GameFacade>.Instance.getCurrentLevelNumber() - 1;
			currentLevelNumber = Mathf.Clamp( currentLevelNumber, 0, FINAL_WAVE_BRAINS.Length - 1 );
			
			int numberOfBrains = FINAL_WAVE_BRAINS[currentLevelNumber];
			int numRemaining = numberOfBrains;
			
			float spawnTimeIndex = 0;
			while ( numRemaining > 0 ) {
				WaveGroup thisGroup = new WaveGroup();
				thisGroup.doWaitTillPreviousGroupFinished = false;
				thisGroup.spawnTimeIndex = spawnTimeIndex;
				
				// Rises from 0 toward 1 as brains are issued; with 500 brains and 125 left, it is
				// 0.75.
				float powerLevelRatio = 1 - Mathf.Clamp01( numRemaining/(float)numberOfBrains ); // 0 - 1
				
				// Ratio times count, minus one, plus a random 0 to 2, floored and clamped. With 4
				// enemies and ratio 0 this is -1 or 0, both the weakest; at 0.75 it is 2 or 3;
				// near 1 it clamps to the strongest.
				EnemyDefinition enemyDef = availableEnemiesThisWave[ Mathf.Clamp( Mathf.FloorToInt( powerLevelRatio * availableEnemiesThisWave.Count - 1 + Random.value * 2 ), 0, availableEnemiesThisWave.Count - 1 ) ];

				thisGroup.spawnDefinition = enemyDef;
				// Integer Random.Range excludes the upper bound, so this is 1 or 2, trimmed to
				// what remains.
				thisGroup.numToSpawn = Mathf.Min( Random.Range( 1, 3 ), numRemaining );
				numRemaining -= thisGroup.numToSpawn;
				thisGroup.potentialEntryPoints = potentialEntryPoints.Clone() as WaveEntryPoint[];
				thisGroup.waveEntry = EEntryType.ALL_IN_ONE_RANDOM;
				spawnTimeIndex += thisGroup.numToSpawn/2.0f;
				newWaveGroupInformation.Add( thisGroup );
			}
			
			waves[waveIdx].waveGroups = newWaveGroupInformation.ToArray();
		} else {
			List<EnemyDefinition> availableEnemiesThisWave = EnemyManager.Instance.getEnemiesRelativeToLevel(waveDef.waveDifficultyLevel);
			
			// In low-memory mode, random types are dropped until four remain, which limits how
			// many prefabs get cached.
			if (GameFacade.IS_LOW_MEMORY_MODE && availableEnemiesThisWave.Count > 4) {
				do {
					availableEnemiesThisWave.RemoveAt(Random.Range(0, availableEnemiesThisWave.Count));
				} while (availableEnemiesThisWave.Count > 4);
			}
			
			waveIdx = Mathf.Clamp(waveIdx, 0, waveDefinitions.Length - 1);
			if (waves[waveIdx] == null) {
				waves[waveIdx] = new Wave();
			} else {
				waves[waveIdx].clearWaveTags();
			}		
			
			List<WaveGroup> newWaveGroupInformation = new List<WaveGroup>();
			
			float totalWaveHealth = waveDef.waveHealthValue;
			int numSubWaves = waveDef.waveSubWaves;
			
			int healthPerSubWave = Mathf.CeilToInt(totalWaveHealth/numSubWaves);
			float spawnTimePerSubWave = waveDef.waveSpawnDuration/numSubWaves;
			
			for ( int i = 0; i < numSubWaves; i++ ) {
				// A fresh copy for each sub-wave lets each sub-group remove the type it uses, so
				// no type repeats within a sub-wave.
				List<EnemyDefinition> availableEnemiesThisSubWave = new List<EnemyDefinition>(availableEnemiesThisWave.ToArray());

				int numSubgroups = Mathf.Min(waveDef.waveSubGroups, availableEnemiesThisSubWave.Count);
				float spawnTimePerSubGroup = spawnTimePerSubWave/numSubgroups;
				
				for ( int j = 0; j < numSubgroups; j++ ) {
					WaveGroup thisGroup = new WaveGroup();
					thisGroup.doWaitTillPreviousGroupFinished = false;
					// Example: 30 seconds over 3 sub-waves gives 10 each; with 2 sub-groups these
					// start 5 apart, so sub-wave 1, group 1 starts at 15.
					thisGroup.spawnTimeIndex = i * spawnTimePerSubWave + j * spawnTimePerSubGroup;
					
					EnemyDefinition enemyDef = availableEnemiesThisSubWave[Random.Range(0, availableEnemiesThisSubWave.Count)];
					availableEnemiesThisSubWave.Remove(enemyDef);
					thisGroup.spawnDefinition = enemyDef;
					// Example: health 1000 over 3 sub-waves gives ceil(333.3) = 334; halved for 2
					// sub-groups that is 167, and 50-health enemies need ceil(3.34) = 4.
					thisGroup.numToSpawn = Mathf.CeilToInt( healthPerSubWave/(float)numSubgroups/ enemyDef.health);
					thisGroup.potentialEntryPoints = potentialEntryPoints.Clone() as WaveEntryPoint[];
					thisGroup.waveEntry = EEntryType.ALL_IN_ONE_RANDOM;
					newWaveGroupInformation.Add( thisGroup );
				}
			}
			
			waves[waveIdx].waveGroups = newWaveGroupInformation.ToArray();
		}
	}
	
	/// <summary>
	/// Comparison for List.Sort: a null sorts after any non-null, lower health sorts first, and
	/// equal health compares equal.
	/// </summary>
	int sortEnemiesHealthAcending( EnemyDefinition x, EnemyDefinition y ) {
		if ((x == null && y != null) || (x != null && y == null)) {
			return x == null ? 1 : -1;
		} else if (x == y) {
			return 0;
		} else if (x.health > y.health) {
			return 1;
		} else if (y.health > x.health) {
			return -1;
		} else {
			return 0;
		}
	}
	
	#region Updates
	protected override void Update () {
		if (!isActive) {
			return;
		}
		
		bool isOnFinalWave = waves != null && waves.Length > 0 && currentWaveIdx >= waves.Length - 1;
		// hasSpawnedBoss is set even when the level has no boss case, so this switch runs once per
		// wave until reset clears the flag.
		if ( isOnFinalWave && !hasSpawnedBoss && numUnspawned <= 0 ) {
			// WHERE WE SPAWN THE BOSS DEPENDING ON LEVEL
			// Without a GameFacade the level is unknown and no boss is spawned.
            int currentLevelNumber = Facades<GameFacade>.Instance == null ? 0 : Facades<GameFacade>.Instance.getCurrentLevelNumber();

			switch (currentLevelNumber) {
			case 1:
				SpawnNamedEnemy("Bruizer");
				break;
			case 2:
				SpawnNamedEnemy("Ogrum");
				break;
			case 3:
				SpawnNamedEnemy("Scarox");
				break;
			case 4:
				SpawnNamedEnemy("Pyrox");
				break;
			case 5:
				if (GameFacade.DO_ENABLE_SEASON_TWO_LEVELS) {
					SpawnNamedEnemy("FrostBeast");
				}
				break;
			case 6:
				SpawnNamedEnemy("Aquagon");
				break;
			case 7:
				SpawnNamedEnemy(EnemyManager.FINAL_BOSS);
				break;
			default:
				break;
			}
			hasSpawnedBoss = true;
		}
		
		base.Update();
		
		if ( Application.isEditor && Input.GetKeyUp("0") && Input.GetKeyUp("9")) {
			SpawnNamedEnemy(EnemyManager.Instance.getRandonNamedEnemyName());
		}
		
		// NAMED ENEMY UPDATES
		if ( Facades<GameFacade>.Instance == null || namedEnemyTimer <= 0 || Facades<GameFacade>.Instance.numberOfWavesBeforeNamedEnemyPossible > 0 || isOnFinalWave ) {
			return;
		}
		
		if ( PlayerController.Instance == null || PlayerController.Instance.IsDead || !isActive ) {
			return;
		}

		if (currentWaveIdx < 5) { return; }

		// Fraction of the spawn duration that has passed. The first fifth is ignored, then the
		// value is shifted so that 0.2 maps to 0; for example, 15 of 30 seconds gives 0.5, then
		// 0.3.
		float timeWeight = currentWaveTime / waveDefinitions[currentWaveIdx].waveSpawnDuration;
		
		if (timeWeight <= 0.2f) {
			return;
		}
		
		timeWeight = Mathf.Clamp01(timeWeight - 0.2f);
		
		// With timeWeight 0.3, difficulties 0 and 1 expect 0.97, 2 expects 0.91, 3 expects 0.82,
		// and any higher value expects 0.7.
		float namedEnemyMaintainHealthRatio = 1;
		switch (currentWaveDifficulty) {
			case 0:
			case 1:
				namedEnemyMaintainHealthRatio -= 0.1f * timeWeight;
				break;
			case 2:
				namedEnemyMaintainHealthRatio -= DECIMAL_CHANCE_OF_SPAWNING_NAMED_ENEMY * timeWeight;
				break;
			case 3:
				namedEnemyMaintainHealthRatio -= 0.6f * timeWeight;
				break;
			default:
				namedEnemyMaintainHealthRatio -= 1f * timeWeight;
				break;
		}
		
		float health = PlayerController.Instance.currentHealth/(float)PlayerController.Instance.startingHealth;
		
		debugPlayerHealthRatio = health;
		debugExpectedPlayerHealthRatio = namedEnemyMaintainHealthRatio;
			
		// Only a player staying healthier than expected brings a named enemy closer.
		if (health > namedEnemyMaintainHealthRatio) {
			namedEnemyTimer -= Time.deltaTime;
		}
		// On a non-final wave, spawning sets the GameFacade cooldown, which stops further spawns
		// until startNextWaveThree restarts the timer.
		if (namedEnemyTimer <= 0) {
			NamedEnemyDefinition namedEnemyDef = EnemyManager.Instance.getNamedEnemy();
			SpawnNamedEnemy(namedEnemyDef);
		}
	}
	
	public float debugPlayerHealthRatio;
	public float debugExpectedPlayerHealthRatio;
	
	public void SpawnNamedEnemy(string namedEnemyName) {		
		SpawnNamedEnemy(EnemyManager.Instance.getNamedEnemy(namedEnemyName));
	}
	
	/// <summary>
	/// The first entry point must be a PlayerRelativeEntryPoint; the enemy is placed at one of its
	/// valid spawn points at random. Adding it to objectsSpawned lets reset remove it. On the final
	/// wave the cooldown is cleared and the timer shortened; otherwise named enemies are blocked
	/// for the next few waves.
	/// </summary>
	public void SpawnNamedEnemy(NamedEnemyDefinition namedEnemyDef) {
		if (!Application.isPlaying) {
			if (UnityEngine.Debug.isDebugBuild) { Debug.Log("EnemyWaveManager: Unable to spawn. The game is not running."); }
			return;
		}
		if (namedEnemyDef == null) {
			if (UnityEngine.Debug.isDebugBuild) { Debug.Log("EnemyWaveManager: Unable to spawn. Named enemy does not exist!"); }
			return;
		}
		
		PlayerRelativeEntryPoint entryPoint = potentialEntryPoints[0] as PlayerRelativeEntryPoint;
		spawnPoints.Clear();
		entryPoint.getValidSpawnPoints(ref spawnPoints, false);
		
		SpawnPoint sP = spawnPoints[Random.Range(0, spawnPoints.Count)];
				
		GameObject spawnedObject = namedEnemyDef.createNamedEnemy(sP.spawnTransform.position, sP.spawnTransform.rotation);		
		if (spawnedObject == null) {
			return;
		}
		objectsSpawned.Add(spawnedObject);
		
		ScreenManagerHUD.Instance.showBossSplat(spawnedObject);
		
		if (waves != null && waves.Length > 0 && currentWaveIdx >= waves.Length - 1) {
			Facades<GameFacade>.Instance.numberOfWavesBeforeNamedEnemyPossible = 0;
			// The first repeat waits 15 seconds and each later one 10% less: 15, 13.5, 12.15.
			if (_lastNamedEnemyTime == 0) {
				_lastNamedEnemyTime = TIME_BEFORE_NAMED_ENEMY_SPAWNS;
			} else {
				_lastNamedEnemyTime *= 0.9f;
			}
			
			namedEnemyTimer = _lastNamedEnemyTime;
			
		} else {
			Facades<GameFacade>.Instance.numberOfWavesBeforeNamedEnemyPossible = MINIMUM_NUMBER_OF_WAVES_BETWEEN_NAMED_ENEMIES;
		}
	}
	#endregion

	#region Wave control functions 
	public bool hasSpawnedBoss;
	public bool isInitialised;

	/// <summary>
	/// With a GameFacade, one wave ends the level after reset cleans it up; without one, the base
	/// handling runs and the next wave starts directly.
	/// </summary>
	protected override void endOfWave() {
		if (Facades<GameFacade>.Instance != null) {
			currentWave = waves[currentWaveIdx];
			reset();
			Facades<GameFacade>.Instance.endLevel(false);
		} else {
			base.endOfWave();
			startNextWave();
		}
	}
	
	TorroNorBehaviour.ReturnFunction onComplete;
	
	System.Collections.IEnumerator e;
	GameObject destroyedPrefab;
	bool isAlreadyListed;
	private PrepopulateCache newPrepopulate;
	
	/// <summary>
	/// On every fourth consecutive wave, all Wave objects are replaced and EnemyManager clears
	/// prefabs before the chain continues.
	/// </summary>
	public void startNextWave() {
		consecutiveWaves++;
		
		if (Facades<GameFacade>.Instance != null) {
			Facades<GameFacade>.Instance.consecutiveWaves++;
		}
		
		hasInformedHudOfWin = false;
		
		Debug.Log("EnemyWaveManager: Clearing all spawn points.");
		List<WaveEntryPoint> potentialEntryPointsUsedThisWave = GetAllEntryPointsUsedSoFarThisWave();
		for (int i = potentialEntryPointsUsedThisWave.Count - 1; i >= 0; i--) {
	    	potentialEntryPointsUsedThisWave[i].spawnQueue.Clear();
			potentialEntryPointsUsedThisWave[i].destroyAllSpawnedObjects();
		}
		
		if (consecutiveWaves > MINIMUM_NUMBER_OF_WAVES_BETWEEN_NAMED_ENEMIES) {
			Debug.Log("EnemyWaveManager: Clearing all wave data.");
			for ( int i = waves.Length - 1; i >= 0; i-- ) {
	        	waves[i] = new Wave();
			}
			consecutiveWaves = 0;
	        // clearPrefabs calls startNextWaveTwo when it finishes, so the wave only starts after
	        // the clear.
	        StartCoroutine(EnemyManager.Instance.clearPrefabs(startNextWaveTwo));
		} else {
			startNextWaveTwo();
		}
	}
	
	private void startNextWaveTwo () {
		StartCoroutine(prePopulateCache(startNextWaveThree));
	}

	/// <summary>
	/// Only a wave with no groups yet is generated and cached. The coroutine yields between steps
	/// to spread the work over frames. Fields carry the iteration state and are cleared before the
	/// stored callback runs, which happens whether or not anything was cached.
	/// </summary>
	public IEnumerator prePopulateCache(TorroNorBehaviour.ReturnFunction onComplete) {
		this.onComplete = onComplete;

		if (waves[currentWaveIdx] == null || waves[currentWaveIdx].waveGroups == null) {
			generateWaveFromDefinition(currentWaveIdx, waveDefinitions[currentWaveIdx]);

			yield return new WaitForEndOfFrame();
			
			objectsToCache.Clear();

			foreach (WaveGroup wG in waves[currentWaveIdx].waveGroups) {
				wG.spawnPrefab = wG.spawnDefinition.enemyPrefab;

				isAlreadyListed = false;
				// Groups sharing a prefab merge into one entry: groups of 3 and 4 give 7.
				for ( int i = 0; i < objectsToCache.Count; i++ ) {
					if (objectsToCache[i].objectToPrepopulate == wG.spawnPrefab) {
						objectsToCache[i].numToPrepopulate += wG.numToSpawn;
						isAlreadyListed = true;
						break;
					}
				}
				if (!isAlreadyListed) {
					newPrepopulate = new PrepopulateCache();
					newPrepopulate.objectToPrepopulate = wG.spawnPrefab;
					newPrepopulate.numToPrepopulate = wG.numToSpawn;
					newPrepopulate.enemyDefinition = wG.spawnDefinition;
					objectsToCache.Add(newPrepopulate);
				}
				
				yield return new WaitForEndOfFrame();
			}

			foreach (PrepopulateCache prePop in objectsToCache) {
				// At most 7 of each enemy and 6 of its destroyed prefab are cached, however many
				// the wave spawns.
				e = PrefabSpawner.PrePopulateCache(prePop.objectToPrepopulate, Mathf.Min(prePop.numToPrepopulate, 7));
				// Stepping the inner enumerator by hand runs it inside this coroutine rather than
				// as a separate one.
				while (e.MoveNext()) { yield return e.Current; }
				
				destroyedPrefab = prePop.enemyDefinition.enemyScript.destroyedPrefab;
				if (destroyedPrefab != null) {
					e = PrefabSpawner.PrePopulateCache(destroyedPrefab, Mathf.Min(prePop.numToPrepopulate, 6));
					while (e.MoveNext()) { yield return e.Current; }
				}
					
				yield return new WaitForEndOfFrame();
	    		e = RangedAttack.prepopulateProjectiles(prePop.enemyDefinition.primaryRangedAttack, 1, prePop.enemyDefinition.primaryRangedAttack.rateOfFire);
				while (e.MoveNext()) { yield return e.Current; }
				
				yield return new WaitForEndOfFrame();

				if (prePop.enemyDefinition.enemyScript.rangedDeathAttack != null && prePop.enemyDefinition.enemyScript.rangedDeathAttack.primaryDamage != 0) {
		    		e = RangedAttack.prepopulateProjectiles(prePop.enemyDefinition.enemyScript.rangedDeathAttack, 1, 1);
					while (e.MoveNext()) { yield return e.Current; }
				}
			}
		}
		
		#region Null Output
		
		objectsToCache.Clear();
		e = null;
		destroyedPrefab = null;
		newPrepopulate = null;
		
		#endregion

		if (this.onComplete != null) {
			this.onComplete();
		}
	}
	
	/// <summary>
	/// Final step of the chain. It also restarts the named-enemy timer and counts the GameFacade
	/// cooldown down by one wave.
	/// </summary>
	public void startNextWaveThree() {
		currentWave = waves[currentWaveIdx];
		
		reset();
		
		totalNumber = 0;
		for ( int i = 0; i < currentWave.waveGroups.Length; i++ ) {
			totalNumber += currentWave.waveGroups[i].numToSpawn;
		}
		totalNumber += objectsSpawned.Count + additionalSpawnsDead;
		
		numUnspawned = totalNumber;
		numSpawnedAlive = 0;
		numSpawnedDead = 0;
		
		isActive = true;
		
		Debug.LogWarning("EnemyWaveManager: New wave started. Current number of cached objects [" + PrefabSpawner.numObjectsCached + "]");
		
		// The last wave, or a missing PlayerDataFacade, gets 9999999, which makes Update use its
		// default, steepest threshold.
		currentWaveDifficulty = currentWaveIdx >= waveDefinitions.Length - 1 || Facades<PlayerDataFacade>.Instance == null ? 9999999 : Facades<PlayerDataFacade>.Instance.difficultyLevel(waveDefinitions[currentWaveIdx].waveSetting.getPowerLevelForLevel(Facades<GameFacade>.Instance.getCurrentLevelNumber()));
		
		namedEnemyTimer = TIME_BEFORE_NAMED_ENEMY_SPAWNS;
		
		if (Facades<GameFacade>.Instance != null) {
			Facades<GameFacade>.Instance.numberOfWavesBeforeNamedEnemyPossible--;
		}
		
		_lastNamedEnemyTime = 0;
	}
	
	/// <summary>
	/// Destroys everything entry points spawned. Actors in objectsSpawned die quietly and other
	/// objects go back through PrefabSpawner; iterating backwards keeps indices valid during
	/// removal. Each wave's group index returns to 0 so it replays from its first group.
	/// </summary>
	public override void reset() {
		lastWaveCompleteTime = currentWaveTime;
		currentWaveTime = 0f;
		_repeatWaveTime = 0.0f;
		additionalSpawnsDead = 0;
		
		currentWaveClearTime = 2f;
		hasSpawnedBoss = false;

		List<WaveEntryPoint> potentialEntryPointsUsedThisWave = GetAllEntryPointsUsedSoFarThisWave();
		for (int i = potentialEntryPointsUsedThisWave.Count - 1; i >= 0; i--) {
	    	potentialEntryPointsUsedThisWave[i].spawnQueue.Clear();
			potentialEntryPointsUsedThisWave[i].destroyAllSpawnedObjects();
		}

		for (int i = objectsSpawned.Count - 1; i >= 0; i--) {
			Actor a = objectsSpawned[i].GetComponent<Actor>();
			if (a != null) {
				a.dieQuietly();
			} else {
				PrefabSpawner.Destroy(objectsSpawned[i]);
			}
			objectsSpawned.RemoveAt(i);
		}
		
		foreach (Wave w in waves) {
			if (w != null) {
				w.currentGroupIdx = 0;
			}
		}
		
		isActive = false;
	}
	#endregion
}
