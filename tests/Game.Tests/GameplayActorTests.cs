/*
 * Tests actors in play: a hero's death ending the level, the knocker hazard's damage through
 * armour and resistances, enemy targeting with line of sight, sliding on an ice rink and the
 * turning-circle maths. MakeActor builds an Enemy-tagged actor with a capsule collider, sets its
 * armour before init and adds it to PrefabSpawner's tag list. An actor that is retagged afterwards
 * is added to that list again. Each test steps FrameDriver to run the scene.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

public class GameplayActorTests
{
	/// <summary>
	/// Armour is set before init, which adds its health to the base: armour 50 gives startingHealth
	/// 150.
	/// </summary>
	private static Actor MakeActor(string name, Vector3 position, int armourHealth = 0, SpecialEffect[] resistances = null)
	{
		GameObject actorObject = new GameObject(name);
		actorObject.tag = "Enemy";
		actorObject.transform.position = position;
		actorObject.AddComponent<CapsuleCollider>();
		Actor actor = actorObject.AddComponent<Actor>();
		actor.armourEffects.health = armourHealth;
		actor.armourEffects.specialResistances = resistances;
		actor.init();
		PrefabSpawner.AddObjectToTaglist(actorObject);
		return actor;
	}

	[Fact]
	public void HerosDeathFailsTheWaveAndEndsTheLevel()
	{
		// Builds the tree and names the level City before any gameplay object starts.
		TestTree.Build("GameplayActorTests");
		Facades<GameFacade>.Instance.setLevelName("City");

		EnemyWaveManager waveManager = new GameObject("Waves").AddComponent<EnemyWaveManager>();
		waveManager.levelName = "City";
		waveManager.potentialEntryPoints = new WaveEntryPoint[0];
		GameObject hero = new GameObject("Hero");
		hero.tag = "Player";
		PlayerController player = hero.AddComponent<PlayerController>();
		player.init();
		// One frame lets the new objects start, then PostSaveLink is cleared for the check below.
		FrameDriver.Step(0.1f);
		ScreenManagerSavingScreen.PostSaveLink = null;

		// A melee hit equal to the starting health kills the hero at once.
		Weapon.meleeAttackHit(false, hero, new MeleeAttack { primaryDamage = player.startingHealth }, Vector3.forward);
		Assert.True(player.IsDead);
		// On the next frame the death sends the level to EndOfWave, sets the survival rank to -1
		// and stops the wave manager.
		FrameDriver.Step(0.1f);

		Assert.Equal("EndOfWave", ScreenManagerSavingScreen.PostSaveLink);
		Assert.Equal(-1, Facades<GameFacade>.Instance.lastSurvivalRank);
		Assert.False(waveManager.isActive);
	}

	[Fact]
	public void KnockerDamagesThroughArmourAndItsResistances()
	{
		FrameDriver.Reset();
		Actor actor = MakeActor("Brute", Vector3.zero, 50, new[] { new SpecialEffect { specialType = ESpecialType.FIRE, decimalChance = 1 } });
		// Armour 50 on top of the base 100.
		Assert.Equal(150, actor.startingHealth);

		GameObject knocker = new GameObject("Knocker");
		GameObject movingPart = new GameObject("MovingPart");
		// The moving part is 0.5 from the actor along x, inside the sphere of radius 1.
		movingPart.transform.position = new Vector3(0.5f, 1, 0);
		KnockerHazard hazard = knocker.AddComponent<KnockerHazard>();
		hazard.movingPart = movingPart;
		hazard.sphereColliderRadius = 1;
		hazard.knockerAttackEffect = new MeleeAttack { primaryDamage = 40, specialEffects = new[] {
			new SpecialEffect { specialType = ESpecialType.FIRE, decimalChance = 1, strength = 10 },
			new SpecialEffect { specialType = ESpecialType.ACID, decimalChance = 1, strength = 10, duration = 0.95f } } };
		// Steps until the first hit lands, for at most three frames.
		for (int i = 0; i < 3 && actor.currentHealth == 150; i++)
		{
			FrameDriver.Step(0.1f);
		}

		// The hit takes 40 and knocks the actor away; fire is resisted, acid takes 10 a second.
		Assert.InRange(actor.currentHealth, 109f, 110f);
		// Acid lasts 0.95 s at 10 a second, so health goes from 110 to 100 and the condition then
		// expires.
		Assert.Single(actor.specialConditions);
		for (int i = 0; i < 12; i++)
		{
			FrameDriver.Step(0.1f);
		}
		Assert.Equal(100f, actor.currentHealth, 3);
		Assert.Empty(actor.specialConditions);
		Assert.True(actor.transform.position.x < -0.5f);

		// A pooled instance comes back with the prefab's armour, not what was set after init.
		actor.armourEffects.health = 1000;
		// resetHealth uses the current armour: 1000 plus the base 100 gives 1100, while init gives
		// back the 50 the actor was built with.
		actor.resetHealth();
		Assert.Equal(1100, actor.startingHealth);
		actor.init();
		Assert.Equal(150, actor.startingHealth);
	}

	[Fact]
	public void EnemyShootsTheNearestTargetInSight()
	{
		FrameDriver.Reset();
		// Hidden is 4 ahead behind a wall at z 2; InSight is in the open at x 6, which is further
		// away.
		Actor hidden = MakeActor("Hidden", new Vector3(0, 0, 4));
		Actor inSight = MakeActor("InSight", new Vector3(6, 0, 0));
		// Both are retagged after MakeActor, so they are added to the tag list again under their
		// new tags.
		hidden.gameObject.tag = "Ally";
		inSight.gameObject.tag = "Player";
		PrefabSpawner.AddObjectToTaglist(hidden.gameObject);
		PrefabSpawner.AddObjectToTaglist(inSight.gameObject);
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0, 1, 2);
		wall.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.5f);

		GameObject enemyObject = new GameObject("Enemy");
		enemyObject.tag = "Enemy";
		GameObject gun = new GameObject("Gun");
		gun.transform.parent = enemyObject.transform;
		// 5 damage a shot with range 10, enough to reach either target.
		gun.AddComponent<Weapon>().rangedAttack = new RangedAttack { primaryDamage = 5, rateOfFire = 0.5f, range = 10, projectileSpeed = 20 };
		CombatAI enemy = enemyObject.AddComponent<CombatAI>();
		enemy.init();
		// One simulated second of frames.
		for (int i = 0; i < 10; i++)
		{
			FrameDriver.Step(0.1f);
		}

		// Hidden is nearer but is not hit; only the target in sight loses health.
		Assert.Equal(100f, hidden.currentHealth);
		Assert.True(inSight.currentHealth < 100f);
	}

	[Fact]
	public void AnActorOnIceSlidesFurther()
	{
		FrameDriver.Reset();
		GameObject rinkObject = new GameObject("IceRink");
		// A rink of radius 20 round the origin; OffIce at x 100 is outside it.
		rinkObject.AddComponent<SphereCollider>().radius = 20;
		IceRink rink = rinkObject.AddComponent<IceRink>();
		rink.walls = new GameObject[0];
		rink.gates = new GameObject[0];
		// Only Enemy-tagged actors are affected, which MakeActor gives both of them.
		rink.affectedTags = new List<string> { "Enemy" };
		Actor onIce = MakeActor("OnIce", Vector3.zero);
		Actor offIce = MakeActor("OffIce", new Vector3(100, 0, 0));
		FrameDriver.Step(0.02f);

		// Both get the same push; after 2 s of frames the actor on ice must be more than five
		// times further along z.
		onIce.applyForce(Vector3.forward, 0.1f, false, false);
		offIce.applyForce(Vector3.forward, 0.1f, false, false);
		for (int i = 0; i < 100; i++)
		{
			FrameDriver.Step(0.02f);
		}

		Assert.True(offIce.transform.position.z > 0.5f);
		Assert.True(onIce.transform.position.z > 5 * offIce.transform.position.z);
	}

	[Fact]
	public void TurningCircleTouchesTheHeadingAndTurnsTowardsTheDestination()
	{
		// Heading along z, a destination ahead and to the right is a quarter circle of radius 1 centred 1 to the right.
		Vector3 aheadRight = new Vector3(1, 0, 1);
		Assert.True(Vector3.Distance(new Vector3(1, 0, 0), MathHelper.GetCircleCenter(Vector3.zero, Quaternion.identity, aheadRight)) < 0.001f);
		Assert.Equal(0.5f * Mathf.PI, MathHelper.GetArcDistance(Vector3.zero, Quaternion.identity, aheadRight), 3);

		// Behind and to the left is three quarters of a circle centred 1 to the left.
		Vector3 behindLeft = new Vector3(-1, 0, -1);
		Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), MathHelper.GetCircleCenter(Vector3.zero, Quaternion.identity, behindLeft)) < 0.001f);
		Assert.Equal(1.5f * Mathf.PI, MathHelper.GetArcDistance(Vector3.zero, Quaternion.identity, behindLeft), 3);
	}
}
