/*
 * Starts a level scene. On Start it collects the wave managers and takes a random player-relative
 * spawn point as the player start. Each frame it starts music after a short delay, retries
 * spawning the player, and waits for Return or doStartLevel. startLevel places a pickup, switches
 * the flow location to the HUD and starts the wave managers, after which the object disables and
 * destroys itself.
 */
using UnityEngine;

public class LevelStarter : MonoBehaviour {
	public static LevelStarter Instance;
	
	public GameObject playerStart;
	
    public GameObject resourceLoaderPrefab;
	
	public EnemyWaveManager[] waveManagers;
	public Actor[] actors;
	public bool doStartLevel;
	
	public bool doSpawnPlayerInEditor = true;
	
	/// <summary>
	/// Start sets this to false, so Update retries spawnPlayer each frame until one spawn path sets
	/// it true.
	/// </summary>
	private bool hasSpawnedPlayerInEditor = true;
	private bool hasLevelStarted;
	private bool hasStartedMusic;
	
	/// <summary>
	/// Frames to wait before the first music attempt; startAudio(true) skips the wait.
	/// </summary>
	private int delayFrames = 3;

    public PlayerRelativeEntryPoint pREP;

	void OnDestroy() {
		Instance = null;
	}
	void Start() {
		Instance = this;
		
		if (waveManagers == null || waveManagers.Length == 0) {
			waveManagers = FindObjectsOfType(typeof(EnemyWaveManager)) as EnemyWaveManager[];
		}
		
		// Each manager with a player-relative first entry point overwrites pREP and playerStart,
		// so the last one wins.
		foreach (EnemyWaveManager waveManager in waveManagers) {
			if (waveManager.potentialEntryPoints == null || waveManager.potentialEntryPoints.Length == 0 || waveManager.potentialEntryPoints[0] == null) {
				continue;
			}
			PlayerRelativeEntryPoint pREP = waveManager.potentialEntryPoints[0] as PlayerRelativeEntryPoint;
			if (pREP != null) {
				PickupManager.Instance.setPlayerRelativeEntryPoint(pREP);
                this.pREP = pREP;
				playerStart = pREP.spawnPoints[Random.Range(0, pREP.spawnPoints.Length)].spawnTransform.gameObject;
			}
		}
		
		hasSpawnedPlayerInEditor = false;
		hasStartedMusic = false;

		delayFrames = 3;
	}
	
	protected virtual void Update() {
		startAudio();
		if ( !hasSpawnedPlayerInEditor ) {
			spawnPlayer();
		}
		
		// While the tutorial gate holds, startWaveManagers returns early, so calling it every
		// frame after the start retries until the gate passes.
		if ( hasLevelStarted ) {
			startWaveManagers();
		}
		
		if ( hasLevelStarted ) {
			return;
		} else if (Input.GetKeyUp (KeyCode.Return) || doStartLevel) {
			startLevel();
			doStartLevel = false;
		}
	}
	
	protected void startAudio( bool doForce = false ) {
		if (hasStartedMusic) { return; }
		
		if (delayFrames > 0 && !doForce) { delayFrames--; return; }
		
		if (Facades<GameFacade>.Instance == null) { return; }
		string levelName = Facades<GameFacade>.Instance.getCurrentLevelName();
		
		if (Facades<AudioFacade>.Instance != null && levelName != null && levelName.Length > 0) {
			// hasStartedMusic takes the call's result, so a refused clip is retried on later
			// frames.
			hasStartedMusic = Facades<AudioFacade>.Instance.playNewMusicClip( "mu_ingame", true, 2, 0, false );
		}
	}
	
	protected void spawnPlayer() {
		// Waits while a TorroNorBehaviour exists but PlayerDataFacade is not ready yet; it is
		// retried each frame.
		if (PlayerController.Instance != null || (TorroNorBehaviour.Instance != null && Facades<PlayerDataFacade>.Instance == null)) {
			return;
		}
		
		if (playerStart != null) {
			if (Facades<PlayerDataFacade>.Instance != null) {
				Facades<PlayerDataFacade>.Instance.destroyPlayerAndAlly();
				Facades<PlayerDataFacade>.Instance.getPlayer(playerStart.transform);				
				Facades<PlayerDataFacade>.Instance.spawnPlayerAlly();
				hasSpawnedPlayerInEditor = true;
			} else if (doSpawnPlayerInEditor && !hasSpawnedPlayerInEditor) {
				if (resourceLoaderPrefab != null) {
					Instantiate(resourceLoaderPrefab, Vector3.zero, Quaternion.identity);
				}
				
				hasSpawnedPlayerInEditor = true;
				doSpawnPlayerInEditor = false;
				GameObject armourPrefab = UnityEngine.Resources.Load("Armour_05") as GameObject;
                GameObject weaponPrefab = UnityEngine.Resources.Load("Weapons/Weapon_01") as GameObject;
				GameObject playerInstance = Instantiate(armourPrefab, playerStart.transform.position, playerStart.transform.rotation) as GameObject;
				ObjectPositionManager.setNewWeapon(weaponPrefab, playerInstance, true);
				ObjectPositionManager.addHeroIndicator( playerInstance );
				PlayerController player = playerInstance.GetComponent<PlayerController>();
				player.init();
				
				GameObject playerAllyInstance = PrefabSpawner.Spawn("Furno", playerStart.transform.position, playerStart.transform.rotation) as GameObject;
				ObjectPositionManager.addHeroIndicator( playerAllyInstance );
				PlayerAlly playerAlly = playerAllyInstance.GetComponent<PlayerAlly>();
				playerAlly.init();
			}
			
		} else {
			if (UnityEngine.Debug.isDebugBuild) { Debug.LogError("\"PlayerStart\" GameObject has not been assigned in LevelStarter - not spawning player"); }
		}
	}
	
	public virtual void startLevel() {		
		hasLevelStarted = true;
		doStartLevel = false;
		
		startAudio(true);
		spawnPlayer();
		
		// Places exactly one pickup.
		for ( int i = 0; i < 1; i++ ) {
			PickupManager.Instance.placePickup();
		}
		
		if (Facades<FlowFacade>.Instance != null) {
			Facades<FlowFacade>.Instance.CurrentLocation = "HUD";
		}

		// Set music for last wave.
		if (Facades<GameFacade>.Instance != null && Facades<GameFacade>.Instance.IsFinalWave) {
			if (Facades<AudioFacade>.Instance != null) { 
				Facades<AudioFacade>.Instance.playNewMusicClip("Brain Attack 30 sec", true, 2, 0, true); 
			}
		}
		startWaveManagers();
	}
	
	private void startWaveManagers () {
		// First-time players who have not done the tutorial get no waves, except in the web
		// player.
		if (Facades<PlayerDataFacade>.Instance != null && Facades<PlayerDataFacade>.Instance.IsFirstTimePlayingGame && !Facades<PlayerDataFacade>.Instance.hasDoneTutorial && !Application.isWebPlayer) { return; }
		
		foreach ( EnemyWaveManager wm in waveManagers ) {
			// initialise sizes the waves array, which startNextWave needs.
			if (!wm.isInitialised) { wm.initialise(); }
	    	wm.startNextWave();
		}

		// Disabled at once, as the removal waits for the frame's end, so Update does not start the
		// wave managers again.
		enabled = false;
		Destroy(gameObject);
	}
}
