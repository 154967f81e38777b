/*
 * Keeps the current level name and 1-based wave number, and starts and ends each wave around them.
 * startLevel syncs the wave manager, places and resets the player, and starts the wave either
 * directly or through a LevelStarter. endLevel turns finish time, remaining health and pickups
 * into ranks, records statistics, medals, progress and currency, and then routes to the save
 * screen. The facade registers itself and its achievement listener on the initialise message.
 * setLevelName and setWaveNumber are expected before startLevel, pickupCollected during play, and
 * endLevel afterwards.
 */
using UnityEngine;
using DeepThought;
using System.Collections.Generic;



public class GameFacade : Neuron
{
    //##############################//
    // Member Fields
    //##############################//

    public static bool DO_ENABLE_ALL_UPGRADES_BY_DEFAULT = false;
    public static bool DO_ENABLE_ADS = false;
    public static bool DO_ENABLE_ANALYTICS = false;
    public static bool DO_ENABLE_HIGH_SCORES_SCREEN = false;
    public static bool DO_ENABLE_SIGN_IN = false;
    public static bool DO_ENABLE_INVITES = false;
    public static bool DO_ENABLE_UPGRADES = false;
    public static bool DO_ENABLE_PACK_ONE_ARMOURS = false;
    public static bool DO_ENABLE_PACK_ONE_WEAPONS = false;
    public static bool DO_ENABLE_SPORTS_PACK_WEAPONS = false;
    public static bool DO_ENABLE_SPORTS_PACK_LEVEL = false;
    public static bool DO_SHOW_SEASON_TWO_LEVELS = false;
    public static bool DO_ENABLE_SEASON_TWO_LEVELS = false;
    public static bool DO_ENABLE_SEASON_TWO_ALLIES = false;
    public static bool DO_ENABLE_SEASON_TWO_WEAPONS = false;
    public static bool DO_ENABLE_SEASON_TWO_ARMOURS = false;
    public static bool DO_ENABLE_PACK_TWO_LEVELS = false;
    public static bool DO_ENABLE_PACK_TWO_ARMOURS = false;
    public static bool DO_ENABLE_PACK_TWO_WEAPONS = false;
    /// <summary>
    /// Overwritten from the platform check in intialise.
    /// </summary>
    public static bool IS_LOW_MEMORY_MODE = false;
    public static bool IS_DEMO_MODE = false;

    /// <summary>
    /// Health fractions, ordered best first; endLevel scores Length - i for the first threshold
    /// met. For example, health 0.6 first meets 0.5 at i=1, scoring 3, which becomes rank 2 after
    /// the final clamp and minus one.
    /// </summary>
    private static float[] healthRankThresholds = new float[] { 0.75f, 0.5f, 0.25f, 0.0001f};
    /// <summary>
    /// Wave times in seconds; the first threshold strictly above the time wins. For example, 80 s
    /// gives i=0 and rank 3, 95 s gives i=1 and rank 2, and 200 s gives i=2 and rank 1.
    /// </summary>
    private static float[] timeRankThresholds = new float[] { 90, 110, 100000000, 100000000 };
    /// <summary>
    /// endLevel reads only the length of this array, giving a surviving final wave a raw time score
    /// of 5 that clamps to the top rank.
    /// </summary>
    private static float[] infiniteWaveTimeRankThresholds = new float[] { 60, 120, 160, 100000000 };
    private static int[] infiniteWaveKillRankThresholds = new int[] { 500, 250, 100, 1 };
    /// <summary>
    /// Pickup counts, best first: three or more pickups give rank 3, and zero pickups match the
    /// last entry for rank 0.
    /// </summary>
    private static int[] pickupRankThresholds = new int[] { 3, 2, 1, 0 };

    //Anything that needs to know what wave number we are currently on should be
    //looking to this value. They MIGHT here to access the enemy wave managers
    //value instead of this one, but proceed with caution. Do not rely on the
    //enemy wave manager value being available at any specific time.
    private int _currentWaveNumber = 1;
    public int currentWaveNumber
    {
        get
        {
            return _currentWaveNumber;
        }
    }

	/// <summary>
	/// With five waves, index 4 or above counts as final. Without a wave manager, this reports
	/// false.
	/// </summary>
	public bool IsFinalWave
	{
		get
		{
			if (EnemyWaveManager.Instance == null)
			{
				return false;
			}
			
			return (EnemyWaveManager.Instance.currentWaveIdx >= EnemyWaveManager.Instance.waves.Length - 1);
		}
	}
   
	public bool IsInGame
	{
		get
		{
			return this.isInGame;
		}
	}
	
	public int consecutiveWaves;
	/// <summary>
	/// Set for previews: endLevel shows the rate prompt and skips writing wave rank, medals and
	/// progress.
	/// </summary>
	public bool isLevelPreview;
	private string _currentLevelName;
    /// <summary>
    /// After endLevel, each last*Rank holds -1 to 3, where -1 means no threshold was met.
    /// </summary>
    public int lastSurvivalRank;
    public int lastTimeRank;
    public int lastPickupRank;
    public int lastOverallRank;
	public int numberOfWavesBeforeNamedEnemyPossible;
    public float lastProgress;
	/// <summary>
	/// Cached across starts until clearReferences drops it.
	/// </summary>
	private PlayerRelativeEntryPoint pREP;
	private PlayerController playerScript;
    private GUIScreenDock notificationScreenDock;
    private bool isInGame = false;
    private int pickupsCollected;

    /// <summary>
    /// Cleared at each startLevel, so it only holds achievements from the current wave.
    /// </summary>
    private List<Achievement> achievementsCompletedThisWave;

	//##############################//
    // Constructors
    //##############################//

    public GameFacade(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    {

    }

    //##############################//
    // messages
    //##############################//

    public override void onMessage(Neuron messageItem, Neuron resultItem)
    {
        base.onMessage(messageItem, resultItem);

        // Achievement text is split at '.', with part 0 as the category and part 1 as the name.
        // For example, "x.y" gives category x and name y. Text without a dot throws on
        // splitKey[1].
        switch (messageItem.getName())
        {
            case INITIALISE_STRING:
                intialise();
                break;
            case "onAchievementComplete":
                Neuron achievement = messageItem.getNeuron("achievementName");
                string[] splitKey = achievement.Text.Split('.');

                achievementComplete(splitKey[1], splitKey[0]);
                break;
            default:
                break;
        }
    }

    //##############################//
    // Private Methods
    //##############################//

    private void intialise()
    {
        // Registration makes Facades<GameFacade>.Instance usable, which startLevel relies on. The
        // list is created here, so startLevel must not run before this message.
        Facades<GameFacade>.Register(this);
        IS_LOW_MEMORY_MODE = SendSignalsOnAwakeCheckPlatform.IS_IPOD_MODE;

        Facades<AchievementsFacade>.Instance.RegisterNotificationObject(this);
        achievementsCompletedThisWave = new List<Achievement>();
    }

    /// <summary>
    /// Needs the wave manager. Converts the 1-based wave number to its index, so wave 3 becomes
    /// index 2.
    /// </summary>
    public void startLevel()
    {
        if (EnemyWaveManager.Instance == null)
        {
            if (Debug.isDebugBuild) Debug.LogWarning("GameFacade: Unable to find enemy wave manager GameObject. Cannot start level.");
            return;
        }

        EnemyWaveManager.Instance.currentWaveIdx = _currentWaveNumber - 1;

        // A starter's entry point always wins. Otherwise the cached one is kept, and the first
        // wave-manager entry point is used only when nothing is cached; the as cast yields null if
        // that entry is another type.
        LevelStarter starter = LevelStarter.Instance;
        if (starter != null)
        {
            pREP = starter.pREP;
        }
        else if (pREP == null)
        {
            // Without a starter the player's spawn points are the wave manager's first entry
            // point, where a starter takes them from.
            pREP = EnemyWaveManager.Instance.potentialEntryPoints[0] as PlayerRelativeEntryPoint;
        }

        //Reset any static level data
        Escallator.ResetAllEscallators();
		IceRink.ResetAllIceRinks();
		Goal.ResetAllGoals();

        // Random.Range with integer bounds excludes the maximum, so every spawn point can be
        // chosen. An existing player is reused and reset. Otherwise PlayerDataFacade creates one
        // at a random spawn point.
        if (findPlayer())
        {
            playerScript.enabled = true;
			// Picks a random spawn point.
			playerScript.gameObject.transform.position = pREP.spawnPoints[Random.Range(0, pREP.spawnPoints.Length)].spawnTransform.position;
            playerScript.gameObject.SetActiveRecursively(true);
            playerScript.init();
            ArmourDefinition.addHeroIndicator(playerScript.gameObject);

            playerScript.AutoFire = false; 

            //Reset the player ready for the new wave.
            playerScript.resetHealth();

            playerScript.setCanFire(true);
            playerScript.setCanMelee(true);
            playerScript.setCanMove(true);
			
			//We want to clear any effects that we accidentally caught between levels
			playerScript.clearAllSpecialEffects();	
        }
        else
        {
			Facades<PlayerDataFacade>.Instance.getPlayer(pREP.spawnPoints[Random.Range(0, pREP.spawnPoints.Length)].spawnTransform.position, Quaternion.identity);
        }

        ScreenManagerHUD.waveStart();

        // Without a starter, this method starts the wave itself and makes sure an active ally
        // exists, spawning one and fetching it again if needed.
        if (starter == null)
        {
            LevelSetting ls = Facades<LevelSettingsFacade>.Instance.getLevelSettings(Facades<GameFacade>.Instance.getCurrentLevelName());

            EnemyWaveManager.Instance.startNextWave();

            GameObject ally = AllyManager.Instance.getAllyInstance();
            if (ally == null || ally.active == false)
            {
                Facades<PlayerDataFacade>.Instance.spawnPlayerAlly();
                ally = AllyManager.Instance.getAllyInstance();
            }

            PlayerAlly allyScript = ally.GetComponent<PlayerAlly>();
            if (allyScript != null)
            {
                allyScript.init();
            }


            // The final wave switches to its own music clip.
            if (IsFinalWave)
            {
                Facades<AudioFacade>.Instance.playNewMusicClip("Brain Attack 30 sec", true, 2f, 0f, true);
            }
        }
        else
        {
            // With a starter, the entry point is refreshed and the starter runs the rest of the
            // level start.
            pREP = starter.pREP;
            starter.startLevel();

        }

		//Clear out other allies in the scene so they dont interfere with spawning the main ally
		AllyManager.Instance.despawnAllAlliesExceptMainAlly();
		
      	
		//Set the ally positions when they spawn, rather than in allymanager, as we need to wait for turrets... etc
		AllyManager.Instance.resetAllyPositions();
		

        if (CameraFollowScript.Instance != null)
        {
            CameraFollowScript.Instance.exitAllZones();
            CameraFollowScript.Instance.clampToPosition();
        }

        // Per-wave counters reset here; isInGame stays true until endLevel.
        achievementsCompletedThisWave.Clear();
        pickupsCollected = 0;
        isInGame = true;

		// Wave and level metric data are set before the StartLevel events are logged.
		Facades<TrackingFacade>.Instance.setMetricData("wave", _currentWaveNumber.ToString());
		Facades<TrackingFacade>.Instance.setMetricData("level", Facades<PlayerDataFacade>.Instance.getRankKeyForLevel(Facades<PlayerDataFacade>.Instance.coreLevel));
		Facades<TrackingFacade>.Instance.LogCustomMetric("StartLevel");
		
		Facades<TrackingFacade>.Instance.LogCustomMetric("Start" + _currentLevelName);
    }

    private void achievementComplete(string achievementName, string category)
    {
        // Achievements are ignored until loading has finished and while on the intro menu.
        if (DeepThoughtBehaviour.IsLoadFinished == false || Facades<FlowFacade>.Instance.CurrentLocation == "IntroMenu")
        {
            return;
        }

        // The notification dock is looked up once and cached. If it is missing, nothing is queued
        // or recorded for this wave.
        if (notificationScreenDock == null)
        {
            notificationScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("NotificationPopUp");
            if (notificationScreenDock == null) return;
        }

        ScreenManagerNotificationPopUp.queueNewAchievementNotification(achievementName, category);

        notificationScreenDock.active = true;

        achievementsCompletedThisWave.Add(Facades<AchievementsFacade>.Instance.GetAchievementByKey(category + "." + achievementName));
    }

    /// <summary>
    /// Uses the same cached dock lookup as achievement notifications.
    /// </summary>
    public void displayItemNotification(string itemGained)
    {
        if (notificationScreenDock == null)
        {
            notificationScreenDock = Facades<GUILayoutFacade>.Instance.GetDock("NotificationPopUp");
            if (notificationScreenDock == null) return;
        }

        ScreenManagerNotificationPopUp.queueNewItemNotification(itemGained);
        notificationScreenDock.active = true;
    }

    public void pickupCollected()
    {
        // The count feeds endLevel's pickup rank. Statistics are also bumped for this level and
        // globally.
        pickupsCollected++;
        Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "pickupsCollected", 1.0f);
        Facades<StatisticsFacade>.Instance.modifyStat("Global", "pickupsCollected", 1.0f);
    }

    public List<Achievement> getAchievementsCompletedThisWave()
    {
        // Returns a copy, so callers cannot change the wave's list.
        return new List<Achievement>(achievementsCompletedThisWave);
    }

    /// <summary>
    /// Caches PlayerController.Instance until clearReferences clears it.
    /// </summary>
    private bool findPlayer()
    {
        if (playerScript != null)
        {
            return true;
        }

        playerScript = PlayerController.Instance;
        return playerScript != null;
    }

    public  void endLevel(bool didDie)
    {
        if (isLevelPreview)
        {
            Facades<UserAccountFacade>.Instance.RateApp("Other.RateThisGameTitle", "Other.RateThisGame", "Lure.OK", "Other.Cancel", UserAccountFacade.RateAppType.ShowUntilCancelled);
        }

        if (EnemyWaveManager.Instance == null || !findPlayer())
        {
            if (Debug.isDebugBuild) Debug.LogWarning("GameFacade: Unable to find " + (EnemyWaveManager.Instance == null ? "enemy wave manager" : "player") + " GameObject. Cannot end level.");
            return;
        }

        // isFinalWave is computed after this reset, so a death reads the reset wave index.
        if (didDie)
        {
            EnemyWaveManager.Instance.reset();
        }

        bool isFinalWave = EnemyWaveManager.Instance.currentWaveIdx >= EnemyWaveManager.Instance.waves.Length - 1;

        if (Debug.isDebugBuild) Debug.Log("GameFacade: Is final wave [" + isFinalWave + "]");

        if (PlayerController.Instance != null && PlayerController.Instance.gameObject.activeInHierarchy)
        {
            PlayerController.Instance.setCanMove(false);
            PlayerController.Instance.setCanFire(false);
        }

        //Clear any other enemies
        Object[] turrets = FindObjectsOfType(typeof(Turret));
        if (turrets != null)
        {
            for (int i = turrets.Length - 1; i >= 0; --i)
            {
                (turrets[i] as Turret).dieQuietly();    
            }
        }

        // A death leaves the time score at 0, which becomes rank -1 after the final clamp.
        lastTimeRank = 0;


        if (!didDie)
        {
            if (isFinalWave)
            {
                lastTimeRank = infiniteWaveTimeRankThresholds.Length + 1;

                if (Debug.isDebugBuild) Debug.Log("GameFacade: Speed rank acheieved [" + lastTimeRank + "]. Finish time [" + EnemyWaveManager.Instance.totalWaveTime + "]");
            }
            else
            {
                for (int i = 0; i < timeRankThresholds.Length; ++i)
                {
                    if (timeRankThresholds[i] > EnemyWaveManager.Instance.lastWaveCompleteTime)
                    {
                        lastTimeRank += timeRankThresholds.Length - i;

                        break;
                    }
                }
            }
        }

        if (Debug.isDebugBuild) Debug.Log("GameFacade: Speed rank acheieved [" + lastTimeRank + "]. Finish time [" + EnemyWaveManager.Instance.lastWaveCompleteTime + "]");


        // A death under 10 seconds into the wave counts as a fast death.
        if (didDie && EnemyWaveManager.Instance.lastWaveCompleteTime < 10.0f)
        {
            Facades<StatisticsFacade>.Instance.modifyStat("Global", "fastDeaths", 1.0f);
            Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "fastDeaths", 1.0f);
        }

        Facades<StatisticsFacade>.Instance.modifyStat("Global", "gamePlayTime", EnemyWaveManager.Instance.lastWaveCompleteTime);
        Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "gamePlayTime", EnemyWaveManager.Instance.lastWaveCompleteTime);

        lastSurvivalRank = 0;


        if (!didDie)
        {
            // Health is clamped to 0..1, and a full fraction of 1 also counts as a flawless wave.
            float healthFraction = Mathf.Clamp01(playerScript.currentHealth / (float) playerScript.startingHealth);

            for (int i = 0; i < healthRankThresholds.Length; ++i)
            {
                if (healthRankThresholds[i] <= healthFraction)
                {
                    lastSurvivalRank += healthRankThresholds.Length - i;

                    break;
                }
            }

            if (healthFraction >= 1.0f)
            {
                Facades<StatisticsFacade>.Instance.modifyStat("Global", "flawlessWaves", 1.0f);
                Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "flawlessWaves", 1.0f);
            }

            if (Debug.isDebugBuild) Debug.Log("GameFacade: Survival rank acheieved [" + lastSurvivalRank + "]. Health ratio [" + healthFraction + "]");

            // The player is only disabled when they survived.
            playerScript.enabled = false;
        }

        lastPickupRank = 0;


        // Pickups are scored on survival, and also after a death on the final wave.
        if (!didDie || isFinalWave)
        {
            for (int i = 0; i < pickupRankThresholds.Length; ++i)
            {
                if (pickupRankThresholds[i] <= pickupsCollected)
                {
                    lastPickupRank += pickupRankThresholds.Length - i;

                    break;
                }
            }

            if (Debug.isDebugBuild) Debug.Log("GameFacade: Pickup rank acheieved [" + lastPickupRank + "]. Pickups collected [" + pickupsCollected + "]");
        }

        // Clamping to the array length and subtracting one maps raw scores 0..4 to ranks -1..3.
        // For example, the final-wave time score of 5 becomes 3.
        lastTimeRank = Mathf.Clamp(lastTimeRank, 0, timeRankThresholds.Length) - 1;
        lastSurvivalRank = Mathf.Clamp(lastSurvivalRank, 0, healthRankThresholds.Length) - 1;
        lastPickupRank = Mathf.Clamp(lastPickupRank, 0, pickupRankThresholds.Length) - 1;

        // The overall rank is the floored average. For example, 3, 2 and 1 give 2; 3, 3 and -1
        // give 5/3, floored to 1; all -1 gives -1.
        lastOverallRank = Mathf.FloorToInt(((float) lastTimeRank + lastSurvivalRank + lastPickupRank) / 3.0f);

        if (Debug.isDebugBuild) Debug.Log("GameFacade: Overall rank acheieved [" + lastOverallRank + "]");

        if (Facades<StatisticsFacade>.Instance != null && isLevelPreview == false)
        {
            // The wave number is padded to two digits, so wave 3 reads "wave03".
            Statistic waveStat = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(_currentLevelName, "wave" + _currentWaveNumber.ToString("D2"));

            // Rank 3 earns gold, 2 silver and 1 bronze; ranks 0 and -1 earn no medal.
            if (lastOverallRank >= 3)
            {
                Facades<StatisticsFacade>.Instance.modifyStat("Global", "goldMedals", 1.0f);
                Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "goldMedals", 1.0f);
            }
            else if (lastOverallRank >= 2)
            {
                Facades<StatisticsFacade>.Instance.modifyStat("Global", "silverMedals", 1.0f);
                Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "silverMedals", 1.0f);
            }
            else if (lastOverallRank >= 1)
            {
                Facades<StatisticsFacade>.Instance.modifyStat("Global", "bronzeMedals", 1.0f);
                Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "bronzeMedals", 1.0f);
            }

            waveStat.modifyStat(lastOverallRank);
        }
        else
        {
            if (Debug.isDebugBuild) Debug.Log("GameFacade: Statistics facade was null. Cannot set wave rank.");
        }

        // Read before the progress statistic is raised below, so lastProgress holds the value from
        // before this wave's completion.
        lastProgress = Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer(_currentLevelName, "progress").StatValue;


        if (!didDie || (isFinalWave  && lastTimeRank > 1))
        {
            WaveSettings waveSettings = Facades<LevelSettingsFacade>.Instance.getWaveSettings(_currentLevelName, _currentWaveNumber - 1);

            if (!isLevelPreview)
            {
                Facades<StatisticsFacade>.Instance.modifyStat(_currentLevelName, "progress", waveSettings.completionValue);
            }

            // Gold is 8 plus the overall rank plus floor(fraction of waves reached × 6). For
            // example, wave index 2 of 5 gives 0.6 × 6 = 3.6, floored to 3; with rank 2 that is 13
            // gold.
            float fractionIntoLevel = (float)(EnemyWaveManager.Instance.currentWaveIdx + 1) / (float)(EnemyWaveManager.Instance.waves.Length);
            int goldGained = 8;

			goldGained += lastOverallRank;
			goldGained += Mathf.FloorToInt(fractionIntoLevel * 6.0f);
			
			Facades<PlayerDataFacade>.Instance.changeCurrency(goldGained);
        }

		Facades<TrackingFacade>.Instance.LogCustomMetric("EndLevel");
		Facades<TrackingFacade>.Instance.setMetricData("rank", lastOverallRank.ToString());
		Facades<TrackingFacade>.Instance.LogCustomMetric("Wave" + _currentWaveNumber.ToString("D2"));
		Facades<TrackingFacade>.Instance.LogCustomMetric("Complete" + _currentLevelName);
		
        isInGame = false;



        // In demo mode, the && skips gameEnded and always routes to EndOfWave. The chosen link is
        // followed after the save.
        if (IS_DEMO_MODE == false && ScreenManagerLeadAwayScreen.gameEnded(!didDie))
        {
            ScreenManagerSavingScreen.PostSaveLink = "LeadAwayScreen";
        }
        else
        {
            ScreenManagerSavingScreen.PostSaveLink = "EndOfWave";
        }

        Facades<FlowFacade>.Instance.FollowLink("SaveGame");
    }

    public void clearReferences()
    {
        // Dropping these references makes findPlayer fetch the player again and pREP be taken
        // again on the next start.
        playerScript = null;

        pREP = null;
    }
	
	/// <summary>
	/// The name keys every per-level statistic and the wave settings lookup.
	/// </summary>
	public void setLevelName(string levelName)
	{
		_currentLevelName = levelName;
	}
	
	public string getCurrentLevelName()
	{
		return _currentLevelName;
	}

    public int getCurrentLevelNumber()
    {
        return Facades<LevelSettingsFacade>.Instance.getLevelNumber(_currentLevelName);
    }
	
	//ALWAYS use this method when selecting a new level (class, campaign, or otherwise)
	//NEVER set EnemyWaveManager.currentWaveIdx directly
	public void setWaveNumber(int waveNumber)
	{
		// Takes a 1-based number; startLevel writes this value minus one into the wave manager.
		_currentWaveNumber = waveNumber;
	}
	
	public int getCurrentWaveNumber()
	{
		return _currentWaveNumber;
	}
}
