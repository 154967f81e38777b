/*
 * Tests enemy waves and the systems around them: spawning groups and counting kills, the prefab
 * pool's reuse and tag index, timed pickups, a final wave whose boss cannot be spawned, and
 * placing the hero at the level start. MakeWaveManager builds an initialised City manager with the
 * given number of empty waves, so a test can start a wave without loading definitions. MakeGroup
 * and MakePlayerEntry supply a group at one entry point and a player entry with one spawn point.
 * KillAll deals 10000 damage to each object under a tag.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

public class GameplayWaveTests
{
	/// <summary>
	/// The whole group spawns at once at a random entry point; doWait holds it back until the
	/// previous group is dead.
	/// </summary>
	private static WaveGroup MakeGroup(GameObject prefab, int numToSpawn, WaveEntryPoint entryPoint, bool doWait)
	{
		WaveGroup group = new WaveGroup();
		group.spawnPrefab = prefab;
		group.numToSpawn = numToSpawn;
		group.potentialEntryPoints = new WaveEntryPoint[] { entryPoint };
		group.waveEntry = EEntryType.ALL_IN_ONE_RANDOM;
		group.doWaitTillPreviousGroupFinished = doWait;
		return group;
	}

	private static void KillAll(string tag)
	{
		// Searches PrefabSpawner's tag list, and each object found must have an Actor.
		foreach (GameObject enemy in PrefabSpawner.FindGameObjectsWithTag(tag))
		{
			enemy.GetComponent<Actor>().takeDamage(10000, null, Vector3.forward);
		}
	}

	private static PlayerRelativeEntryPoint MakePlayerEntry(Vector3 spawnPosition)
	{
		PlayerRelativeEntryPoint entryPoint = new GameObject("PlayerEntry").AddComponent<PlayerRelativeEntryPoint>();
		GameObject spawn = new GameObject("Spawn");
		spawn.transform.position = spawnPosition;
		entryPoint.spawnPoints = new SpawnPoint[] { new SpawnPoint { spawnTransform = spawn.transform } };
		return entryPoint;
	}

	private static EnemyWaveManager MakeWaveManager(int numWaves, params WaveEntryPoint[] entryPoints)
	{
		EnemyWaveManager waveManager = new GameObject("Waves").AddComponent<EnemyWaveManager>();
		waveManager.levelName = "City";
		waveManager.potentialEntryPoints = entryPoints;
		// Marked initialised, with one definition slot and one empty wave for each index.
		waveManager.isInitialised = true;
		waveManager.waveDefinitions = new EnemyWaveDefinition[numWaves];
		waveManager.waves = new Wave[numWaves];
		for (int i = 0; i < numWaves; i++)
		{
			waveManager.waves[i] = new Wave { waveGroups = new WaveGroup[0] };
		}
		return waveManager;
	}

	[Fact]
	public void WaveSpawnsItsGroupsCountsKillsAndEnds()
	{
		TestTree.Build("GameplayWaveTests");
		Facades<GameFacade>.Instance.setLevelName("City");

		GameObject grunt = new GameObject("Grunt");
		grunt.tag = "Enemy";
		grunt.AddComponent<Actor>();
		WaveEntryPoint entryPoint = new GameObject("Entry").AddComponent<WaveEntryPoint>();
		entryPoint.transform.position = new Vector3(5, 0, 5);
		EnemyWaveManager waveManager = new GameObject("Waves").AddComponent<EnemyWaveManager>();
		waveManager.levelName = "City";
		waveManager.potentialEntryPoints = new WaveEntryPoint[] { entryPoint };
		waveManager.isInitialised = true;
		waveManager.waveDefinitions = new EnemyWaveDefinition[1];
		// Two wave slots, and only the first is filled.
		waveManager.waves = new Wave[2];
		waveManager.waves[0] = new Wave();
		// The second group waits for the first to be dead, however early its time.
		waveManager.waves[0].waveGroups = new WaveGroup[] { MakeGroup(grunt, 2, entryPoint, false), MakeGroup(grunt, 1, entryPoint, true) };
		new GameObject("Hero").AddComponent<PlayerController>().init();
		FrameDriver.Step(0.1f);
		// Cleared after the start-up frame, so the later assert sees only what the wave sets.
		ScreenManagerSavingScreen.PostSaveLink = null;

		waveManager.startNextWave();
		for (int i = 0; i < 20; i++)
		{
			FrameDriver.Step(0.1f);
		}
		// After 2 s the first group of two is out, and the waiting group of one is not.
		Assert.True(waveManager.isActive);
		Assert.Equal(3, waveManager.totalNumber);
		Assert.Equal(2, waveManager.numSpawnedAlive);
		Assert.Equal(1, waveManager.numUnspawned);
		// Spawned enemies appear at the entry point's position.
		Assert.Equal(new Vector3(5, 0, 5), PrefabSpawner.FindGameObjectsWithTag("Enemy")[0].transform.position);

		KillAll("Enemy");
		// Two frames let the deaths be counted and the waiting group spawn.
		FrameDriver.Step(0.1f);
		FrameDriver.Step(0.1f);
		Assert.Equal(2, waveManager.numSpawnedDead);
		Assert.Equal(1, waveManager.numSpawnedAlive);
		Assert.False(waveManager.hasInformedHudOfWin);

		KillAll("Enemy");
		FrameDriver.Step(0.1f);
		Assert.Equal(3, waveManager.numSpawnedDead);
		// Killing the last enemy informs the HUD of the win at once, but the wave stays active for
		// a while.
		Assert.True(waveManager.hasInformedHudOfWin);
		// 2.5 s more ends the wave, leading to EndOfWave, with a completion time between 2 and 3.
		for (int i = 0; i < 25; i++)
		{
			FrameDriver.Step(0.1f);
		}

		Assert.False(waveManager.isActive);
		Assert.Equal("EndOfWave", ScreenManagerSavingScreen.PostSaveLink);
		Assert.InRange(waveManager.lastWaveCompleteTime, 2f, 3f);
	}

	[Fact]
	public void PoolHandsBackADespawnedObjectAndKeepsTheTagIndex()
	{
		FrameDriver.Reset();
		// The pool is process-wide, so it is emptied first.
		PrefabSpawner.DestroyCache();
		GameObject prefab = new GameObject("Brain");
		prefab.tag = "Brain";

		GameObject first = PrefabSpawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
		Assert.Equal(new[] { first }, PrefabSpawner.FindGameObjectsWithTag("Brain"));
		// Destroy deactivates the object and keeps it for reuse, and removes it from the tag list.
		PrefabSpawner.Destroy(first);
		Assert.False(first.activeSelf);
		Assert.Empty(PrefabSpawner.FindGameObjectsWithTag("Brain"));

		// The next spawn reuses the pooled object at the new position; another spawn while that
		// one is in use makes a new object.
		GameObject second = PrefabSpawner.Spawn(prefab, new Vector3(1, 2, 3), Quaternion.identity);
		Assert.Same(first, second);
		Assert.True(second.activeSelf);
		Assert.Equal(new Vector3(1, 2, 3), second.transform.position);
		Assert.NotSame(second, PrefabSpawner.Spawn(prefab, Vector3.zero, Quaternion.identity));
	}

	[Fact]
	public void UsedPickupAppliesItsEffectForItsTime()
	{
		FrameDriver.Reset();
		// PickupManager.Instance is shared, so it is cleared first and holds nothing stored from
		// before.
		PickupManager.ClearInstance();
		Actor hero = new GameObject("Hero").AddComponent<Actor>();
		hero.init();
		float speed = hero.currentSpeed;

		PickupManager.Instance.setItemStored("SpeedPickup");
		// The stored speed pickup raises the hero's speed; eleven 1 s frames outlast its effect
		// and restore the exact speed.
		PickupManager.Instance.useStoredItem(hero.gameObject);
		Assert.True(hero.currentSpeed > speed);
		for (int i = 0; i < 11; i++)
		{
			FrameDriver.Step(1f);
		}
		Assert.Equal(speed, hero.currentSpeed);
	}

	[Fact]
	public void FinalWaveEndsWhenItsBossCannotBeSpawned()
	{
		// Without a game facade the level, and so its boss, is unknown.
		FrameDriver.Reset();
		// Registering null empties the game facade slot.
		Facades<GameFacade>.Register(null);
		EnemyWaveManager waveManager = MakeWaveManager(1);
		FrameDriver.Step(0.1f);
		waveManager.startNextWave();
		FrameDriver.Step(0.1f);
		// With no level known, the single wave counts as won on its first frame.
		Assert.True(waveManager.hasInformedHudOfWin);

		// The first level's boss has no prefab among the resources.
		TestTree.Build("GameplayWaveTests");
		Facades<GameFacade>.Instance.setLevelName("City");
		ResourceLoader.Instance.brainDefinitions = new EnemyDefinition[0];
		ResourceLoader.Instance.henchmenDefinitions = new EnemyDefinition[0];
		waveManager = MakeWaveManager(1, MakePlayerEntry(Vector3.zero));
		FrameDriver.Step(0.1f);
		waveManager.startNextWave();
		FrameDriver.Step(0.1f);
		// The boss is marked as spawned although nothing appeared, and the wave is won.
		Assert.True(waveManager.hasSpawnedBoss);
		Assert.True(waveManager.hasInformedHudOfWin);
	}

	[Fact]
	public void LevelStartPlacesTheHeroAtThePlayerEntryPoint()
	{
		TestTree.Build("GameplayWaveTests");
		Facades<GameFacade>.Instance.setLevelName("City");

		// A wave manager without entry points does not stop the starter from taking another's.
		EnemyWaveManager emptyManager = MakeWaveManager(2);
		PlayerRelativeEntryPoint entryPoint = MakePlayerEntry(new Vector3(3, 0, 4));
		EnemyWaveManager waveManager = MakeWaveManager(2, entryPoint);
		// The empty manager is listed first, so the starter must look past it.
		LevelStarter starter = new GameObject("LevelStarter").AddComponent<LevelStarter>();
		starter.waveManagers = new EnemyWaveManager[] { emptyManager, waveManager };
		GameObject hero = new GameObject("Hero");
		hero.AddComponent<PlayerController>().init();
		new GameObject("Ally").AddComponent<PlayerAlly>();
		// One frame lets the starter pick the entry point, which it keeps in pREP.
		FrameDriver.Step(0.1f);
		Assert.Same(entryPoint, starter.pREP);

		// Without a starter after the references were cleared, the wave manager's entry point is used.
		Object.DestroyImmediate(starter.gameObject);
		Facades<GameFacade>.Instance.clearReferences();
		// startLevel places the hero at the spawn point of waveManager's player entry, (3, 0, 4).
		Facades<GameFacade>.Instance.startLevel();
		Assert.Equal(new Vector3(3, 0, 4), hero.transform.position);
	}
}
