/*
 * Drives in-game and level-flow screens through ScreenTestKit. Boot starts the game, MakeScreen
 * builds a screen manager with the child objects its code looks up, Show moves to a location, and
 * Press sends a handler message. Location reads the flow facade's current location after each
 * press. StartLevel builds a minimal level scene of two one-enemy waves and steps frames until its
 * first wave has started. Several tests also check Time.timeScale, since pausing screens freeze it
 * and leaving them restores it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DeepThought;
using UnityEngine;
using Xunit;

public class LevelScreenTests
{
	private static string Location
	{
		get { return Facades<FlowFacade>.Instance.CurrentLocation; }
	}

	/// <summary>The prefab's buttons: objects with a release event, so their node has an input button.</summary>
	private static System.Action<GameObject> Buttons(params string[] paths)
	{
		return screen =>
		{
			foreach (string path in paths)
			{
				// Every path must name an object MakeScreen created; Transform.Find returns null
				// otherwise, and GetComponent on it throws. One empty event is enough to make the
				// object a button.
				screen.transform.Find(path).GetComponent<GUIEd_Object>().onReleaseEvents = new GUIEd_Event[] { new GUIEd_Event() };
			}
		};
	}

	/// <summary>A dock for a location whose screen the test does not need, as the scene's other screens are.</summary>
	private static void OtherScreen(string location)
	{
		new GameObject(location + "(Clone)").AddComponent<GUIEd_Screen>();
	}

	[Fact]
	public void PauseMenuTurnsTheMusicDownWhileTheGameIsFrozen()
	{
		ScreenTestKit.Boot();
		OtherScreen("HUD");
		// The sound toggles get small textures before the manager looks them up.
		System.Action<GameObject> images = screen =>
		{
			screen.transform.Find("Background/SoundOnButton").GetComponent<GUIEd_Object>().image = new Texture2D(8, 8);
			screen.transform.Find("Background/SoundOffButton").GetComponent<GUIEd_Object>().image = new Texture2D(8, 8);
		};
		ScreenManagerPauseMenu menu = ScreenTestKit.MakeScreen<ScreenManagerPauseMenu>("PauseMenu", images, "Background/SoundOnButton/highlight", "Background/SoundOnButton/icon",
			"Background/SoundOffButton/highlight", "Background/SoundOffButton/icon", "Background/MusicBar", "Background/SFXBar", "Background/contentPanel/Version");
		ScreenTestKit.Show("PauseMenu");
		// Showing the pause menu freezes the game.
		Assert.Equal(0f, Time.timeScale);

		ScreenTestKit.Press(menu, "onMusicDownButtonPressed");
		// Compared to four decimal places, so float rounding around 0.38 does not fail the check.
		Assert.Equal(0.95f * 0.4f, Facades<AudioFacade>.Instance.musicVolume, 4);
		ScreenTestKit.Press(menu, "onContinueButtonPressed");
		// Continue returns to the HUD and sets the time scale back to 1.
		Assert.Equal("HUD", Location);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ItemMenuUsesTheChosenItemAndResumes()
	{
		ScreenTestKit.Boot();
		new GameObject("Hero").AddComponent<PlayerController>().init();
		// Items are picked by list index: button 01 uses index 0 and button 05 uses index 4.
		// Owning 2 and 1 lets each press be seen as a drop of one, to 1 and 0.
		ExpenadableItem health = Facades<ExpendableItemFacade>.Instance.getItems()[0];
		health.numberOwned = 2;
		ExpenadableItem fifth = Facades<ExpendableItemFacade>.Instance.getItems()[4];
		fifth.numberOwned = 1;
		string[] buttons = Enumerable.Range(1, 6).Select(i => "Background/ItemButton" + i).ToArray();
		ScreenManagerItemMenu menu = ScreenTestKit.MakeScreen<ScreenManagerItemMenu>("ItemMenu", Buttons(buttons), buttons.Select(b => b + "/QuantityLabel").ToArray());
		ScreenTestKit.Show("ItemMenu");

		ScreenTestKit.Press(menu, "onButton01Pressed");
		Assert.Equal(1, health.numberOwned);
		Assert.Equal("HUD", Location);
		// Using an item leaves the menu for the HUD, so the menu is shown again before the second
		// press.
		ScreenTestKit.Show("ItemMenu");
		ScreenTestKit.Press(menu, "onButton05Pressed");
		Assert.Equal(0, fifth.numberOwned);
		Assert.Equal("HUD", Location);
	}

	[Fact]
	public void LeadAwayScreenLeadsToTheUpgrades()
	{
		ScreenTestKit.Boot();
		ScreenManagerLeadAwayScreen screen = ScreenTestKit.MakeScreen<ScreenManagerLeadAwayScreen>("LeadAwayScreen");
		ScreenTestKit.Show("LeadAwayScreen");

		ScreenTestKit.Press(screen, "OnUpgradeButtonPressed");
		Assert.Equal("UpgradeScreen", Location);
	}

	[Fact]
	public void BonusCountdownMovesOnToTheBonusOnceTheWaitIsOver()
	{
		ScreenTestKit.Boot();
		ScreenMangerGameplayBonusCountdown screen = ScreenTestKit.MakeScreen<ScreenMangerGameplayBonusCountdown>("GameplayBonusCountdown", "contentPanel/codePanelBG/timePanelBG/timeLbl",
			"titleBar/PointsLabel", "titleBar/TitleLabel");
		// The timer starts before the screen is shown, so the label already reads a time under ten
		// seconds.
		Facades<PlayerIncentiveFacade>.Instance.startTimer();
		ScreenTestKit.Show("GameplayBonusCountdown");
		Assert.StartsWith("00:0", screen.GetComponent<GUIEd_Screen>().GetGUIObject("contentPanel/codePanelBG/timePanelBG/timeLbl").textid);

		// Seven minutes on, as the saved stamp of a session started that long ago reads.
		(Facades<PlayerDataFacade>.Instance.getNeuron("persistantData/levels/lastIncentiveUpgradeTimestamp") as StatNeuron).SetDateTime(System.DateTime.Now.AddSeconds(-421));
		// Once the stamp is rewritten, saveDataLoaded runs and a single 0.05 s frame must be
		// enough to leave for the bonus screen.
		Facades<PlayerIncentiveFacade>.Instance.saveDataLoaded();
		FrameDriver.Step(0.05f);
		Assert.Equal("GameplayBonusScreen", Location);
	}

	[Fact]
	public void BonusScreenHandsTheTakenBonusToTheNextLevel()
	{
		ScreenTestKit.Boot();
		Facades<GameFacade>.Instance.setLevelName("City");
		string[] panel = { "innerPanel/innerTitleBar/bonusTitleLbl", "innerPanel/innerTitleBar/bonusNumber", "picturePanelBorder/bonusTimeBG/bonusTimeLbl",
			"bonusDescriptionBG/bonusDescriptionLbl", "picturePanelBorder/bonusIcon", "picturePanelBorder/bonusImg" };
		ScreenMangerGameplayBonusScreen screen = ScreenTestKit.MakeScreen<ScreenMangerGameplayBonusScreen>("GameplayBonusScreen",
			System.Array.ConvertAll(panel, p => "leftPanel/" + p).Concat(System.Array.ConvertAll(panel, p => "rightPanel/" + p)).Concat(new[] { "titleBar/PointsLabel", "titleBar/TitleLabel" }).ToArray());
		ScreenTestKit.Show("GameplayBonusScreen");
		PlayerIncentiveFacade incentives = Facades<PlayerIncentiveFacade>.Instance;
		Assert.Equal(1, incentives.IncentiveLevel);
		string bonus = incentives.IncentiveName;

		// Taking the bonus hands its name to the pickup manager, drops the incentive level from 1
		// to 0, and moves on to BuildingScreen.
		ScreenTestKit.Press(screen, "OnIncentivePressed");
		Assert.Equal(bonus, PickupManager.Instance.getCurrentItemName());
		Assert.Equal(0, incentives.IncentiveLevel);
		Assert.Equal("BuildingScreen", Location);
	}

	[Fact]
	public void ADoublingBonusEndsWhenItsLevelIsLeft()
	{
		ScreenTestKit.Boot();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		StatNeuron tier = player.getNeuron("persistantData/levels/currentIncentiveUpgradeLevel") as StatNeuron;
		// Tiers 6 and 9 are each used once. Afterwards a 10-point gain adds 20 and damage is
		// doubled.
		tier.OverrideStat(6);
		Facades<PlayerIncentiveFacade>.Instance.useIncentive();
		tier.OverrideStat(9);
		Facades<PlayerIncentiveFacade>.Instance.useIncentive();
		int points = player.getCurrency();
		player.changeCurrency(10);
		Assert.Equal(points + 20, player.getCurrency());
		Assert.Equal(2f, player.damageMultiplier);

		// Leaving the level with "Exit" ends the doubling. The next 10 points add only 10, so the
		// total is points + 20 + 10 = points + 30, and the multiplier is back to 1.
		ScreenManagerBuildingScreen.setForMenuLoad("Exit");
		player.changeCurrency(10);
		Assert.Equal(points + 30, player.getCurrency());
		Assert.Equal(1f, player.damageMultiplier);
	}

	/// <summary>
	/// The level scene's objects the wave code looks up: a wave manager of two one-enemy waves whose
	/// entry point holds the spawn points, the hero, the sidekick and the level starter; its first wave is started.
	/// </summary>
	private static EnemyWaveManager StartLevel(bool firstTimePlayer = false)
	{
		// A player who has played before: the tutorial holds no wave back.
		if (!firstTimePlayer)
		{
			Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "gamePlayTime").modifyStat(60);
		}
		Facades<GameFacade>.Instance.setLevelName("City");
		// One template enemy, tagged "Enemy" so tests can find the spawned copy by tag.
		GameObject grunt = new GameObject("Grunt");
		grunt.tag = "Enemy";
		grunt.AddComponent<Actor>();
		PlayerRelativeEntryPoint entry = new GameObject("Entry").AddComponent<PlayerRelativeEntryPoint>();
		entry.spawnPoints = new SpawnPoint[] { new SpawnPoint() };
		entry.spawnPoints[0].spawnTransform = new GameObject("PlayerStart").transform;
		EnemyWaveManager waveManager = new GameObject("Waves").AddComponent<EnemyWaveManager>();
		waveManager.levelName = "City";
		waveManager.potentialEntryPoints = new WaveEntryPoint[] { entry };
		// Marked initialised by hand, since the fields it needs are filled in directly below.
		waveManager.isInitialised = true;
		waveManager.waveDefinitions = new EnemyWaveDefinition[1];
		waveManager.waves = new Wave[2];
		// Both waves are identical: one group that spawns a single grunt from the one entry point.
		for (int i = 0; i < 2; ++i)
		{
			WaveGroup group = new WaveGroup();
			group.spawnPrefab = grunt;
			group.numToSpawn = 1;
			group.potentialEntryPoints = new WaveEntryPoint[] { entry };
			group.waveEntry = EEntryType.ALL_IN_ONE_RANDOM;
			waveManager.waves[i] = new Wave();
			waveManager.waves[i].waveGroups = new WaveGroup[] { group };
		}
		new GameObject("Hero").AddComponent<PlayerController>().init();
		new GameObject("Sidekick").AddComponent<PlayerAlly>();
		new GameObject("LevelStarter").AddComponent<LevelStarter>();
		// One frame lets the new components start before the level is started.
		FrameDriver.Step(0.05f);
		Facades<GameFacade>.Instance.startLevel();
		// Twenty 0.1 s frames, two seconds in all, for the first wave to begin.
		for (int i = 0; i < 20; ++i)
		{
			FrameDriver.Step(0.1f);
		}
		return waveManager;
	}

	[Fact]
	public void TheFirstWaveOfALevelStartsOnce()
	{
		ScreenTestKit.Boot();
		StartLevel();
		// Two seconds of frames must start the first wave once, not twice.
		Assert.Equal(1, Facades<GameFacade>.Instance.consecutiveWaves);
	}

	[Fact]
	public void EndOfWaveNextStartsTheFollowingWave()
	{
		ScreenTestKit.Boot();
		EnemyWaveManager waveManager = StartLevel();
		OtherScreen("HUD");
		// 10000 damage kills the wave's only enemy, and four seconds of frames let the wave end.
		PrefabSpawner.FindGameObjectsWithTag("Enemy")[0].GetComponent<Actor>().takeDamage(10000, null, Vector3.forward);
		for (int i = 0; i < 40; ++i)
		{
			FrameDriver.Step(0.1f);
		}
		Assert.False(waveManager.isActive);
		Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("City", "progress").modifyStat(1);
		// Raising both the stored progress and lastProgress to 1 is what unlocks the next wave for
		// the results screen.
		Facades<GameFacade>.Instance.lastProgress = 1;
		ScreenManagerEndOfWave screen = ShowResults();

		ScreenTestKit.Press(screen, "onNextButtonPressed");
		// The wave number counts from 1 and the manager's index from 0, so the second wave reads
		// as 2 and 1.
		Assert.Equal(2, Facades<GameFacade>.Instance.currentWaveNumber);
		Assert.Equal(1, waveManager.currentWaveIdx);
		Assert.True(waveManager.isActive);
		Assert.Equal("HUD", Location);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>The results screen as its prefab holds it, shown.</summary>
	private static ScreenManagerEndOfWave ShowResults()
	{
		ScreenManagerEndOfWave screen = ScreenTestKit.MakeScreen<ScreenManagerEndOfWave>("EndOfWave", "NextLevelButton", "NextLevelDisabledButton",
			"PlayAgainButton", "PlayAgainDisabledButton", "MainMenuButton", "titleBar/PointsLabel", "titleBar/TitleLabel", "BackgroundHolder/AchievementBar01",
			"BackgroundHolder/AchievementBar02", "BackgroundHolder/AchievementBar03", "BackgroundHolder/Background/LevelName", "BackgroundHolder/Background/LevelPercent",
			"Background/statArea/levelStatsSectionTint/level_image", "Background/statArea/levelStatsSectionTint/unlockFlash",
			"BackgroundHolder/Background/OverallMedal_01", "BackgroundHolder/Background/OverallMedal_02", "BackgroundHolder/Background/OverallMedal_03",
			"BackgroundHolder/Background/PickupMedal_01", "BackgroundHolder/Background/PickupMedal_02", "BackgroundHolder/Background/PickupMedal_03",
			"BackgroundHolder/Background/SurvivalMedal_01", "BackgroundHolder/Background/SurvivalMedal_02", "BackgroundHolder/Background/SurvivalMedal_03",
			"BackgroundHolder/Background/TimeMedal_01", "BackgroundHolder/Background/TimeMedal_02", "BackgroundHolder/Background/TimeMedal_03");
		ScreenTestKit.Show("EndOfWave");
		return screen;
	}

	[Fact]
	public void RightArrowAfterAPreviewWithTheNextWaveLockedStartsNoReplay()
	{
		ScreenTestKit.Boot();
		StartLevel();
		OtherScreen("HUD");
		// Progress is not raised here, so the next wave stays locked while the level was only a
		// preview.
		Facades<GameFacade>.Instance.isLevelPreview = true;
		PrefabSpawner.FindGameObjectsWithTag("Enemy")[0].GetComponent<Actor>().takeDamage(10000, null, Vector3.forward);
		for (int i = 0; i < 40; ++i)
		{
			FrameDriver.Step(0.1f);
		}
		ShowResults();

		// The right arrow is held for one 0.1 s frame, and one more frame passes before the
		// checks.
		Hold(KeyCode.RightArrow, 0.1f);
		FrameDriver.Step(0.1f);
		// Nothing is started, so the results screen stays and the game stays frozen.
		Assert.Equal("EndOfWave", Location);
		Assert.Equal(0f, Time.timeScale);
	}

	/// <summary>The HUD's portrait pack, as its prefab holds it: an atlas and its map of one portrait per armour.</summary>
	private static System.Action<GameObject> Portraits(params string[] armours)
	{
		return screen =>
		{
			// A fresh folder per call, so map files from different tests never meet.
			string folder = Path.Combine(Path.GetTempPath(), "ScreenTests-" + System.Guid.NewGuid());
			Directory.CreateDirectory(folder);
			// One map line per armour, e.g. "HUDPortraits/Armour_05 = 0 0 64 64"; every entry uses
			// the same 64 × 64 rectangle.
			File.WriteAllLines(Path.Combine(folder, "HUDPortraits.txt"), System.Array.ConvertAll(armours, a => "HUDPortraits/" + a + " = 0 0 64 64"));
			string resources = FrameDriver.ResourcesPath;
			// ResourcesPath is pointed at the folder only for this load and then put back, so
			// later loads read from the usual place.
			FrameDriver.ResourcesPath = folder;
			TexturePack pack = new GameObject("HUDPortraits").AddComponent<TexturePack>();
			pack.map = Resources.Load("HUDPortraits") as TextAsset;
			FrameDriver.ResourcesPath = resources;
			// The atlas is 64 wide and 64 tall per armour, so two armours give 64 × 128.
			pack.explicitTexture = new Texture2D(64, 64 * armours.Length);
			pack.originalSize = new Vector2(64, 64 * armours.Length);
			screen.transform.Find("Background/Face").GetComponent<GUIEd_Object>().texturePack = pack;
			// The hero's face and the sidekick's face share one pack.
			screen.transform.Find("AllyBackground/Face").GetComponent<GUIEd_Object>().texturePack = pack;
		};
	}

	/// <summary>The HUD as its prefab holds it, beside the sidekick's definition.</summary>
	private static ScreenManagerHUD MakeHud()
	{
		AllyDefinition furno = new AllyDefinition();
		furno.allyName = Facades<PlayerDataFacade>.Instance.currentAllyName;
		furno.armourName = "Armour_02";
		// The sidekick wears Armour_02, which has an entry in the portrait pack that MakeHud
		// builds.
		ResourceLoader.Instance.allyDefinitions = new AllyDefinition[] { furno };
		List<string> paths = new List<string> { "Background/Score", "Background/Face", "AllyBackground/Face", "AllyBackground/enemyCountLbl",
			"WaveInfoPanel/WaveNumberLabel", "WaveInfoPanel/NumberLabel", "LeftPad/LeftStick", "RightPad", "fireIcon", "BossHUD",
			"BottomMenuBar/ItemMenuButton", "BottomMenuBar/ItemMenuButtonDisabled", "BottomMenuBar/WeaponToggle_1", "BottomMenuBar/WeaponToggle_2" };
		// Fifteen chevrons each for hero and sidekick, "Chevron01" to "Chevron15".
		for (int i = 1; i <= 15; ++i)
		{
			paths.Add(string.Format("Background/Chevron{0:D2}", i));
			paths.Add(string.Format("AllyBackground/Chevron{0:D2}", i));
		}
		paths.AddRange(new[] { "health", "speed", "power", "autofire", "grenade", "turretGun", "turretFire", "turretMissile", "strike", "teamAssemble", "turretBomb", "invincibility" }.Select(n => "BottomMenuBar/ItemIcon/pickup_" + n));
		paths.AddRange(Enumerable.Range(1, 5).Select(i => string.Format("IconBrain{0:D2}", i)));
		// Three pickup slots times eight icons, e.g. "IconPickup01/health_Pickup".
		paths.AddRange(from i in Enumerable.Range(1, 3) from n in new[] { "health", "speed", "damage", "autofire", "airstrike", "turret", "team", "grenade" } select string.Format("IconPickup{0:D2}/{1}_Pickup", i, n));
		return ScreenTestKit.MakeScreen<ScreenManagerHUD>("HUD", Portraits("Armour_05", "Armour_02"), paths.ToArray());
	}

	[Fact]
	public void HudItemButtonUsesTheHeldItemOnTheHero()
	{
		ScreenTestKit.Boot();
		StartLevel();
		ScreenManagerHUD hud = MakeHud();
		ScreenTestKit.Show("HUD");

		PlayerController hero = PlayerController.Instance;
		// Health is lowered so the pickup has something to restore.
		hero.currentHealth = 10;
		PickupManager.Instance.setItemStored("HealthPickup");
		ScreenTestKit.Press(hud, "onItemMenuButtonPressed");
		Assert.Equal(hero.startingHealth, hero.currentHealth);
		// Using the stored item must also empty the slot.
		Assert.Equal("noItem", PickupManager.Instance.getCurrentItemName());
	}

	[Fact]
	public void HudCountsTheShownCurrencyUpToThePointsEarned()
	{
		ScreenTestKit.Boot();
		StartLevel();
		ScreenManagerHUD hud = MakeHud();
		ScreenTestKit.Show("HUD");

		Facades<PlayerDataFacade>.Instance.changeCurrency(100);
		// Four seconds of frames for the shown score to count up to the new total.
		for (int i = 0; i < 40; ++i)
		{
			FrameDriver.Step(0.1f);
		}
		Assert.Equal(Facades<PlayerDataFacade>.Instance.getCurrency().ToString(), hud.GetComponent<GUIEd_Screen>().GetGUIObject("Background/Score")._object.textData.text);
	}

	[Fact]
	public void BuildingScreenLoadsTheMenusAndContinuesToTheChosenOne()
	{
		ScreenTestKit.Boot();
		ScreenManagerBuildingScreen screen = ScreenTestKit.MakeScreen<ScreenManagerBuildingScreen>("BuildingScreen",
			s => s.GetComponent<GUIEd_Screen>().dontDestroyOnLoad = true, "NumberLabel", "panelBlack", "panelGreen", "ContinueButton/Label", "ContinueButtonDisabled/Label");
		screen.sceneLoader = screen.gameObject.AddComponent<SceneLoader>();
		// With "Quit", the continue button leads back to the intro menu.
		ScreenManagerBuildingScreen.setForMenuLoad("Quit");
		ScreenManagerBuildingScreen.DO_SHOW_HINTS = true;
		ScreenTestKit.Show("BuildingScreen");
		Assert.True(screen.GetComponent<GUIEd_Screen>().GetGUIObject("ContinueButton").isActive);
		Assert.Equal("Continue", screen.GetComponent<GUIEd_Screen>().GetGUIObject("ContinueButton/Label").textid);

		ScreenTestKit.Press(screen, "OnCompleteButtonPressed");
		Assert.Equal("IntroMenu", Location);
	}

	/// <summary>
	/// Steps 0.1 s frames with the key held while the accumulated time stays below seconds. For 0.1
	/// that is one frame; for 2 it is about twenty, since summed floats drift slightly.
	/// </summary>
	private static void Hold(KeyCode key, float seconds)
	{
		FrameInput input = new FrameInput();
		input.keys.Add(key);
		for (float t = 0f; t < seconds; t += 0.1f)
		{
			FrameDriver.Step(0.1f, input);
		}
	}

	[Fact]
	public void FireKeyCountsForTheTutorialsAttackStage()
	{
		ScreenTestKit.Boot();
		// Made before the level starts, and the level starts as a first-time player, so the
		// tutorial runs.
		GUIEd_Screen tutorial = ScreenTestKit.MakeScreen<GUIEd_Screen>("Tutorial", "LeftPad/LeftTab/MoveImage", "RightPad/RightTab/ShootImage", "ItemArrow");
		StartLevel(true);
		MakeHud();
		ScreenTestKit.Show("HUD");

		Hold(KeyCode.D, 2f);
		// Moving for two seconds completes the move stage and shows the shooting tab.
		Assert.True(tutorial.GetGUIObject("RightPad/RightTab").isActive);
		Hold(KeyCode.Space, 2f);
		// Firing with Space counts for the attack stage and moves the tutorial on to the item
		// arrow.
		Assert.True(tutorial.GetGUIObject("ItemArrow").isActive);
	}
}
