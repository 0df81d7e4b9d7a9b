/*
 * Tests the endless enemy spawner by building a small arena in code and driving the spawner either
 * through real frames or by calling its private spawn step directly through reflection. Build sets
 * up the scene, pools and doors. Each test then reseeds Random so its sampled spawn mix repeats.
 * The static counters on Enemy are shared by all spawns and carry over between them. Clear and
 * SetCounters overwrite them so that each sampled spawn starts from a chosen state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The endless spawner EnemyManager.</summary>
public class SpawnerTests : GameTest {
	EnemyManager manager;
	Transform[] doors;
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	/// <summary>Susie in the middle, six doors on the edges, pools of 10 horses, 5 lamps and 5 fans from prefabs kept
	/// under an inactive holder; the spawner is reset as a game starts.</summary>
	void Build() {
		new GameObject("Susie").AddComponent<Susie>();
		Transform holder = Scenes.Obj("Prefabs", null, false).transform;
		Vector3[] at = { new Vector3(-17, 0, 6), new Vector3(17, 0, 6), new Vector3(-17, 0, -6), new Vector3(17, 0, -6), new Vector3(0, 0, 14), new Vector3(0, 0, -14) };
		doors = at.Select((p, i) => { Transform door = Scenes.Obj("Door" + i).transform; door.position = p; return door; }).ToArray();
		manager = Scenes.Add<EnemyManager>("EnemyManager", null, false);
		manager.enemyPrefab = new[] { Prefab<Horse>(holder), Prefab<Lamp>(holder), Prefab<Fan>(holder) };
		manager.numberOfEnemies = new[] { 10, 5, 5 };
		manager.enemyDoors = doors;
		manager.gameObject.SetActive(true);
		manager.reset();
	}

	/// <summary>
	/// Every enemy prefab gets a Rigidbody, a SphereCollider and an empty material list.
	/// </summary>
	static GameObject Prefab<T>(Transform holder) where T : Enemy {
		T enemy = Scenes.Add<T>(typeof(T).Name, holder);
		enemy.gameObject.AddComponent<Rigidbody>();
		enemy.enemyCollider = enemy.gameObject.AddComponent<SphereCollider>();
		enemy.materials = new Material[0];
		return Scenes.Fill(enemy).gameObject;
	}

	/// <summary>
	/// Pooled enemies live under the manager, so inactive children are included and then filtered
	/// by their own active flag.
	/// </summary>
	Enemy[] Alive() { return manager.GetComponentsInChildren<Enemy>(true).Where(e => e.gameObject.activeSelf).ToArray(); }

	/// <summary>One run-out of the spawn timer: the enemy it activated, or null.</summary>
	Enemy Spawn() {
		// Taking a snapshot before the call and diffing after it isolates the one newly activated
		// enemy. SingleOrDefault yields null when the call spawned nothing.
		Enemy[] before = Alive();
		typeof(EnemyManager).GetMethod("generateEnemy", Private).Invoke(manager, null);
		return Alive().Except(before).SingleOrDefault();
	}
	System.Type SpawnKind() { return Spawn().GetType(); }

	/// <summary>Empties the arena but keeps cooldowns and skip counts, so neither the pools nor the cap limit the next spawn.</summary>
	void Clear() {
		// Deactivating every enemy and zeroing the alive totals frees both the pools and the cap.
		// Skip counts and cooldowns are left alone, so the next spawn still follows the kind
		// rules.
		foreach (Enemy e in Alive()) e.gameObject.SetActive(false);
		Enemy.totalEnemiesAlive = Enemy.totalHorseAlive = Enemy.totalLampAlive = Enemy.totalFanAlive = 0;
	}

	void SetCounters(int fanSkipped, int lampSkipped, int fanCooldown = 0, int lampCooldown = 0) {
		Clear();
		Enemy.totalFanSkipped = fanSkipped;
		Enemy.totalLampSkipped = lampSkipped;
		Enemy.fanCooldown = fanCooldown;
		Enemy.lampCooldown = lampCooldown;
	}

	/// <summary>
	/// A spawned enemy is expected to sit exactly on a door position. The result is -1 when it
	/// matches none.
	/// </summary>
	int Door(Enemy e) { return System.Array.FindIndex(doors, d => d.position == e.transform.position); }
	/// <summary>
	/// Reads the private delay the spawner chose for its next spawn.
	/// </summary>
	float Delay() { return (float)typeof(EnemyManager).GetField("enemyTimer", Private).GetValue(manager); }

	[Fact]
	public void SpawnsAHorseAtADoorHalfASecondAfterReset() {
		Build();
		// The first spawn after reset is due at 0.5 seconds, so nothing has appeared by 0.4 and
		// one horse is present by 0.6.
		host.Wait(0.4f);
		Assert.Empty(Alive());
		host.Wait(0.2f);
		Enemy horse = Assert.Single(Alive());
		Assert.IsType<Horse>(horse);
		Assert.Equal(EnemyAction.Spawn, horse.currentAction);
		Assert.NotEqual(-1, Door(horse));
		Assert.Equal(1, Enemy.totalEnemiesAlive);
	}

	[Fact]
	public void AfterResetLampsWaitOneSpawnAndFansTwo() {
		Build();
		Random.seed = 7;
		var second = new HashSet<System.Type>();
		var third = new HashSet<System.Type>();
		for (int i = 0; i < 100; i++) {
			// Every reset must force a horse first. The second spawn may be a horse or a lamp but
			// never a fan, while a fan can appear by the third.
			manager.reset();
			Assert.Empty(Alive());
			Assert.Equal(typeof(Horse), SpawnKind());
			second.Add(SpawnKind());
			third.Add(SpawnKind());
		}
		Assert.Equal(new[] { typeof(Horse), typeof(Lamp) }, second.OrderBy(t => t.Name));
		Assert.Contains(typeof(Fan), third);
	}

	[Fact]
	public void FansRollThirtyPercentFirstThenLampsThirtyPercentOfTheRest() {
		Build();
		Random.seed = 3;
		var kinds = new List<System.Type>();
		for (int i = 0; i < 3000; i++) {
			SetCounters(0, 0);
			kinds.Add(SpawnKind());
		}
		// The fan roll comes first at 30%. Lamps take 30% of the remaining 70%, which is 21%, and
		// horses get the last 49%. Each band allows about three points either way.
		Assert.InRange(kinds.Count(k => k == typeof(Fan)) / 3000f, 0.27f, 0.33f);
		Assert.InRange(kinds.Count(k => k == typeof(Lamp)) / 3000f, 0.18f, 0.24f);
		Assert.InRange(kinds.Count(k => k == typeof(Horse)) / 3000f, 0.46f, 0.52f);
	}

	[Fact]
	public void AKindSkippedMoreThanThreeTimesIsForced() {
		Build();
		Random.seed = 5;
		System.Func<int, int, int, System.Type[]> kinds = (fanSkipped, lampSkipped, fanCooldown) =>
			Enumerable.Range(0, 40).Select(i => { SetCounters(fanSkipped, lampSkipped, fanCooldown); return SpawnKind(); })
				.Distinct().OrderBy(t => t.Name).ToArray();
		// A fan skipped 4 times with its cooldown at 0 wins even over a forced lamp. With the fan
		// cooling down, the forced lamp wins instead. At 3 skips nothing is forced, so all three
		// kinds appear.
		Assert.Equal(new[] { typeof(Fan) }, kinds(4, 4, 0));
		Assert.Equal(new[] { typeof(Lamp) }, kinds(0, 4, 1));
		Assert.Equal(new[] { typeof(Fan), typeof(Horse), typeof(Lamp) }, kinds(3, 3, 0));
	}

	[Fact]
	public void FansUseTheFirstFourDoorsNoDoorComesTwiceInARowAndFansComeAtLeastEveryFifthSpawn() {
		Build();
		Random.seed = 11;
		var spawns = new List<(bool fan, int door)>();
		for (int i = 0; i < 400; i++) {
			Clear();
			Enemy e = Spawn();
			spawns.Add((e is Fan, Door(e)));
		}
		for (int i = 1; i < spawns.Count; i++) Assert.NotEqual(spawns[i - 1].door, spawns[i].door);
		// Fans come only from doors 0 to 3, while other kinds use all six doors.
		Assert.Equal(new[] { 0, 1, 2, 3 }, spawns.Where(s => s.fan).Select(s => s.door).Distinct().OrderBy(d => d));
		Assert.Equal(6, spawns.Where(s => !s.fan).Select(s => s.door).Distinct().Count());
		var fans = spawns.Select((s, i) => s.fan ? i : -1).Where(i => i >= 0).ToList();
		// The largest gap between consecutive fan spawns is exactly 5, so fans never wait longer
		// than five spawns.
		Assert.Equal(5, fans.Zip(fans.Skip(1), (a, b) => b - a).Max());
	}

	[Fact]
	public void StopsAtTenAliveAndSpawnsTheFirstFrameBelow() {
		Build();
		for (int i = 0; i < 10; i++) Assert.NotNull(Spawn());
		// With ten alive the eleventh call activates nothing.
		Assert.Null(Spawn());
		Assert.Equal(10, Alive().Length);
		manager.reset();
		// Faking ten alive holds the timer back even after a full second, and dropping the count
		// to nine lets a spawn happen on the very next frame.
		Enemy.totalEnemiesAlive = 10;
		host.Wait(1);
		Assert.Empty(Alive());
		Enemy.totalEnemiesAlive = 9;
		Engine.Frame(Host.FrameTime);
		Assert.Single(Alive());
	}

	[Fact]
	public void EveryTenthSpawnOfAFanOrLampCutsTheDelayByHalfASecondDownToOneAndAHalf() {
		Build();
		var delays = new List<float>();
		for (int n = 1; n <= 120; n++) {
			// the tenth a lamp, the twentieth a horse, every other a fan
			if (n == 10) SetCounters(0, 4, 1);
			else if (n == 20) SetCounters(0, 0, 1, 1);
			else SetCounters(4, 0);
			Spawn();
			delays.Add(Delay());
		}
		// delays[i] is the delay after spawn i+1. It starts at 6 and drops 0.5 at each tenth fan
		// or lamp spawn. The horse at spawn 20 does not count, so the delay holds at 5.5.
		Assert.Equal(new[] { 6f, 5.5f, 5.5f, 5f, 4.5f }, new[] { delays[8], delays[9], delays[19], delays[29], delays[39] });
		// After nine cuts the delay reaches 1.5 and stays there. Reset restores 6.
		Assert.Equal(new[] { 2f, 1.5f, 1.5f }, new[] { delays[89], delays[99], delays[119] });
		manager.reset();
		Spawn();
		Assert.Equal(6, Delay());
	}
}
