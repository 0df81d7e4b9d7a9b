using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Play in the game level, driven by keys (W A S D move player one, J throws along
/// the last movement direction), and the rules they rest on.</summary>
public class ArenaTests : GameTest {
	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	WaveManager Waves { get { return One<WaveManager>(); } }
	Player P1 { get { return PlayerCollection.Instance.players[0]; } }
	HUD Hud { get { return One<HUD>(); } }
	Vector3 Door(int i) { return Waves.enemyDoors[i].position; }

	/// <summary>A free enemy of the kind from the wave manager's pools, spawned at a spot by its own activate.</summary>
	T Place<T>(float x, float z) where T : Enemy {
		T enemy = Waves.GetComponentsInChildren<T>(true).First(e => !e.gameObject.activeSelf);
		enemy.activate(new Vector3(x, 0, z));
		return enemy;
	}

	[Fact]
	public void ArmsAreThrownOneThenTwoBounceOffTheWallComeBackAndArePickedUp() {
		Arena();
		Player player = P1;
		Weapon arm1 = player.weapon01, arm2 = player.weapon02;
		GameObject icon1 = Hud.playersShoot1[0], icon2 = Hud.playersShoot2[0];
		host.Wait(1.5f);
		host.Hold(KeyCode.D, 0.1f);
		Assert.True(player.transform.position.x > -3.5f);
		Assert.True(icon1.activeSelf && icon2.activeSelf);

		host.Press(KeyCode.J);
		Assert.True(arm1.gameObject.activeSelf && !arm2.gameObject.activeSelf);
		Assert.True(arm1.transform.forward.x > 0.99f);
		Assert.True(icon1.activeSelf && !icon2.activeSelf);
		host.Press(KeyCode.J);
		Assert.True(arm2.gameObject.activeSelf);
		Assert.False(icon1.activeSelf || icon2.activeSelf);

		host.Hold(KeyCode.W, 0.2f);
		Assert.True(Until(() => arm1.transform.forward.x < 0 && arm2.transform.forward.x < 0, 1));
		Assert.True(arm1.transform.position.x > 14 && arm1.velocity == 30);
		Assert.True(Until(() => player.isWeaponStopped, 2));
		Assert.True(arm1.transform.position.x < player.transform.position.x - 5);
		Assert.True(arm1.gameObject.activeSelf && arm2.gameObject.activeSelf);

		host.Hold(KeyCode.A, 0.3f);
		Assert.True(Until(() => player.hasAllWeapons, 1));
		host.Wait(0.1f);
		Assert.True(icon1.activeSelf && icon2.activeSelf);
		NoExceptions();
	}

	[Fact]
	public void TheFirstWaveGreetsSendsALampFromDoor03ThenTheBannerTheBonusHeartAndTentacles() {
		Random.seed = 3;
		Arena();
		WaveManager waves = Waves;
		Assert.True(waves.goodMorningText.gameObject.activeSelf);
		Assert.False(waves.waveLabelAnimator.gameObject.activeSelf);
		host.Wait(3.5f);
		Assert.Contains("hide", waves.goodMorningText.triggers);
		Assert.True(waves.waveLabelAnimator.gameObject.activeSelf && waves.waveCountLabelAnimator.gameObject.activeSelf);
		Assert.Equal("01", waves.waveCountLabel.text);

		Assert.True(Until(() => All<Enemy>().Length > 0, 1));
		Lamp lamp = Assert.IsType<Lamp>(Assert.Single(All<Enemy>()));
		Assert.Equal(Door(2), lamp.transform.position);
		Assert.Same(waves.transform, lamp.transform.parent);
		Assert.Equal(30, waves.GetComponentsInChildren<Enemy>(true).Length);

		// Once spawned it is set down close to Susie: its next hop reaches her, which frees the wave.
		host.Wait(3.3f);
		lamp.transform.position = new Vector3(-4.5f, 0, 0);
		Assert.True(Until(() => Susie.Instance.life == 2, 5));
		// The rest of the wave is killed as it comes.
		Assert.True(Until(() => {
			foreach (Enemy e in All<Enemy>()) if (e.currentAction != EnemyAction.Dead) e.kill();
			return waves.waveIndex == 1;
		}, 30));
		Assert.True(waves.bonusHeart.gameObject.activeSelf);
		Assert.Equal(Door(2), waves.bonusHeart.transform.position);
		Assert.Equal("02", waves.waveCountLabel.text);

		Assert.True(Until(() => {
			foreach (Enemy e in All<Enemy>()) if (e.currentAction != EnemyAction.Dead) e.kill();
			return All<Tentacle>().Length > 0;
		}, 12));
		Tentacle tentacle = One<Tentacle>();
		tentacle.collider.enabled = false;
		Assert.False(Physics.CheckSphere(tentacle.transform.position, 2.5f, One<TentacleManager>().layerMask));
		tentacle.collider.enabled = true;
		// The single-player script sends one tentacle here, then waits.
		host.Wait(1);
		Assert.Single(All<Tentacle>());
		NoExceptions();
	}

	[Fact]
	public void EnemiesDashHopFansArePushedStunnedThenKilledContactKnocksBackAndSusieLosesALife() {
		Random.seed = 1;
		Arena();
		Player player = P1;
		Fan fan = Place<Fan>(6, -6);
		Horse horse = Place<Horse>(-9, -6);
		Lamp lamp = Place<Lamp>(-4, 0.5f);
		host.Hold(KeyCode.D, 0.1f);

		// The first arm pushes the fan, which is then stunned; the second, during the stun, kills it.
		Assert.True(Until(() => fan.currentAction == EnemyAction.Move, 4));
		host.Press(KeyCode.J);
		Assert.True(Until(() => fan.isStunned, 0.5f));
		host.Wait(0.4f);
		Assert.True(fan.isStunned && fan.stunned.activeSelf);
		Assert.Equal(EnemyAction.Move, fan.currentAction);
		Assert.Equal(0, player.kills);
		host.Press(KeyCode.J);
		Assert.True(Until(() => fan.currentAction == EnemyAction.Dead, 0.5f));
		Assert.Equal(1, player.kills);

		// Walking into the horse: knocked back away from it, then stunned.
		host.Hold(KeyCode.A, 0.4f);
		Assert.Contains("Knockback", player.frontAnimator.triggers);
		Assert.True(Until(() => player.isStunned, 1));
		Assert.True(player.stunned.activeSelf);
		Assert.True(player.transform.position.x - horse.transform.position.x > 3.5f);

		// The horse waits three seconds after spawning, dashes for 0.6 s, then stops.
		Assert.Empty(horse.animator.triggers);
		Assert.True(Until(() => horse.animator.triggers.Contains("dash"), 2));
		Vector3 start = horse.transform.position;
		host.Wait(0.6f);
		Assert.True(start.magnitude - horse.transform.position.magnitude > 1);
		host.Wait(0.5f);
		Vector3 resting = horse.transform.position;
		host.Wait(1);
		Assert.True(Vector3.Distance(resting, horse.transform.position) < 0.1f);

		// The lamp beside Susie hops into her: a life lost and the third HUD heart broken.
		Assert.True(Until(() => Susie.Instance.life < 3, 3));
		Assert.Contains("jump", lamp.animator.triggers);
		Assert.Equal(2, Susie.Instance.life);
		Assert.Equal(new[] { "breakHeart" }, Hud.susieHeartsAnimator[2].triggers);
		Assert.Empty(Hud.susieHeartsAnimator[1].triggers);

		// From wave 7 touching the cloth mountain no longer slows a lamp, but its trigger zone does.
		Waves.waveIndex = 7;
		Rigidbody late = Place<Lamp>(4, 0.5f).GetComponent<Rigidbody>();
		float fastest = 0;
		for (int i = 0; i < 300; i++) {
			host.Wait(Host.FrameTime);
			fastest = Mathf.Max(fastest, late.velocity.magnitude);
		}
		Assert.InRange(fastest, 0.5f, 1.01f);
		NoExceptions();
	}

	[Fact]
	public void KillsDropCoinsThatFlyToThePlayerAndScoreAndTwoKillsInOneThrowMakeACombo() {
		Random.seed = 1;
		Arena();
		Player player = P1;
		Lamp near = Place<Lamp>(3, -6), far = Place<Lamp>(9, -6);
		host.Hold(KeyCode.D, 0.1f);
		Assert.True(Until(() => far.currentAction == EnemyAction.DoNothing, 4));
		Assert.Equal("00", Hud.score.text);
		host.Press(KeyCode.J);
		host.Hold(KeyCode.W, 0.1f);
		Assert.True(Until(() => far.currentAction == EnemyAction.Dead, 0.3f));
		Assert.Equal(EnemyAction.Dead, near.currentAction);
		Assert.Equal(2, player.kills);
		ComboManager combo = One<ComboManager>();
		Assert.True(combo.tiger.gameObject.activeSelf);
		Text comboText = Assert.Single(All<ComboText>()).GetComponent<Text>();
		Assert.Equal("x2", comboText.text);

		Coin[] coins = All<Coin>();
		Assert.Equal(2, coins.Length);
		Coin close = coins.OrderBy(c => Vector3.Distance(c.transform.position, player.transform.position)).First();
		Assert.True(Until(() => close == null, 1.5f));
		Assert.Equal(1, player.coins);
		host.Wait(0.1f);
		Assert.Equal("01", Hud.score.text);
		Assert.Contains("doBounce", Hud.scoreAnimator.triggers);
		host.Hold(KeyCode.D, 0.5f);
		Assert.True(Until(() => player.coins == 2, 1.5f));
		host.Wait(0.1f);
		Assert.Equal("02", Hud.score.text);

		// A resting arm holds the combo up: P1 walks to it, and once the combo has hidden, a second
		// shows the tiger and a text again.
		host.Hold(KeyCode.S, 0.05f);
		Assert.True(Until(() => { host.Hold(KeyCode.A, Host.FrameTime); return player.hasAllWeapons; }, 3));
		host.Hold(KeyCode.D, 0.05f);
		Assert.True(Until(() => !combo.tiger.gameObject.activeSelf && All<ComboText>().Length == 0, 3));
		Vector3 at = player.transform.position;
		near = Place<Lamp>(at.x + 4, at.z);
		far = Place<Lamp>(at.x + 9, at.z);
		Assert.True(Until(() => far.currentAction == EnemyAction.DoNothing, 4));
		host.Press(KeyCode.J);
		Assert.True(Until(() => far.currentAction == EnemyAction.Dead, 0.5f));
		Assert.True(combo.tiger.gameObject.activeSelf);
		Assert.Equal("x2", Assert.Single(All<ComboText>()).GetComponent<Text>().text);
		NoExceptions();
	}

	[Fact]
	public void APickedUpBonusHeartRestoresALife() {
		Arena();
		Susie.Instance.life = 2;
		Heart heart = Waves.bonusHeart;
		heart.activate(Door(2));
		host.Hold(KeyCode.A, 1);
		Assert.Equal(3, Susie.Instance.life);
		Assert.Equal(new[] { "restoreHeart" }, Hud.susieHeartsAnimator[2].triggers);
		Assert.Contains("hide", heart.heartAnimator.triggers);
		host.Wait(0.5f);
		Assert.False(heart.gameObject.activeSelf);
		NoExceptions();
	}

	// Rules the play rests on

	/// <summary>Runs a wave script of the given items through the wave manager's own processWave, the manager otherwise idle.</summary>
	void Script(params WaveItem[] items) {
		WaveManager waves = Waves;
		waves.StopAllCoroutines();
		waves.waveIndex = -1;
		var wave = new BetterList<WaveItem>();
		foreach (WaveItem item in items) wave.Add(item);
		typeof(WaveManager).GetField("currentWave", Private).SetValue(waves, wave);
		waves.StartCoroutine((IEnumerator)typeof(WaveManager).GetMethod("processWave", Private).Invoke(waves, null));
	}
	static WaveItem[] Items(int count, WaveEnemy enemy, WavePosition position = WavePosition.Random) {
		return Enumerable.Repeat(new WaveItem { enemy = enemy, position = position }, count).ToArray();
	}
	/// <summary>The door of each enemy that appears within the given seconds, in order, as "Kind door".</summary>
	string[] Spawns(float seconds) {
		var seen = new System.Collections.Generic.List<Enemy>();
		var doors = new System.Collections.Generic.List<string>();
		for (float t = 0; t < seconds; t += 0.1f) {
			host.Wait(0.1f);
			foreach (Enemy e in All<Enemy>().Except(seen)) {
				seen.Add(e);
				doors.Add(e.GetType().Name + " " + System.Array.FindIndex(Waves.enemyDoors, d => d.position == e.transform.position));
			}
		}
		return doors.ToArray();
	}
	int[] Doors<T>() where T : Enemy {
		return Waves.GetComponentsInChildren<T>(true).Where(e => e.gameObject.activeSelf)
			.Select(e => System.Array.FindIndex(Waves.enemyDoors, d => d.position == e.transform.position)).ToArray();
	}

	[Fact]
	public void RandomDoorsDoNotRepeatFansUseTheFirstFourAndAnItemWithoutADoorIsDroppedAndClearsTheMemory() {
		Random.seed = 11;
		Arena();
		// Four fans take doors 1 to 4; a fifth finds none and is dropped; six lamps then take all six doors; a seventh is dropped.
		Script(Items(5, WaveEnemy.Fan).Concat(Items(7, WaveEnemy.Lamp)).Concat(Items(1, WaveEnemy.Horse)).ToArray());
		string[] spawns = Spawns(6);
		Assert.Equal(11, spawns.Length);
		Assert.Equal(new[] { "Fan 0", "Fan 1", "Fan 2", "Fan 3" }, spawns.Take(4).OrderBy(d => d));
		Assert.Equal(new[] { "Lamp 0", "Lamp 1", "Lamp 2", "Lamp 3", "Lamp 4", "Lamp 5" }, spawns.Skip(4).Take(6).OrderBy(d => d));
		Assert.StartsWith("Horse ", spawns[10]);
		NoExceptions();
	}

	[Fact]
	public void AFullPoolSkipsItsKindAndAKilledEnemyReturnsToThePool() {
		Arena();
		Lamp[] lamps = Enumerable.Range(0, 10).Select(i => Place<Lamp>(-16 + 2 * i, 10)).ToArray();
		Script(new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door01 }, new WaveItem { enemy = WaveEnemy.Horse, position = WavePosition.Door02 });
		host.Wait(1.2f);
		Assert.Equal(10, All<Lamp>().Length);
		Assert.DoesNotContain(0, Doors<Lamp>());
		Assert.Equal(new[] { 1 }, Doors<Horse>());
		lamps[4].kill();
		host.Wait(0.5f);
		Assert.False(lamps[4].gameObject.activeSelf);
		Script(new WaveItem { enemy = WaveEnemy.Lamp, position = WavePosition.Door05 });
		host.Wait(0.1f);
		Assert.True(lamps[4].gameObject.activeSelf);
		Assert.Equal(Door(4), lamps[4].transform.position);
		NoExceptions();
	}

	[Fact]
	public void FansSwayAPushStunsForTwoSecondsARepeatWithinATenthIsIgnoredAndAPushWhilePushedOrStunnedKills() {
		Random.seed = 1;
		Arena();
		Fan fan = Place<Fan>(10, -6), other = Place<Fan>(-10, -6);
		Assert.True(Until(() => fan.currentAction == EnemyAction.Move, 4));
		// Swaying: the fan strays from the straight line to Susie.
		Vector3 from = fan.transform.position, line = -from.normalized;
		float stray = 0;
		for (int i = 0; i < 30; i++) {
			host.Wait(Host.FrameTime);
			Vector3 d = fan.transform.position - from;
			stray = Mathf.Max(stray, (d - Vector3.Dot(d, line) * line).magnitude);
		}
		Assert.True(stray > 0.5f);

		fan.push(Vector3.right);
		fan.push(Vector3.right);
		Assert.True(fan.isStunned && fan.isInvul);
		host.Wait(0.5f);
		Assert.Equal(EnemyAction.Move, fan.currentAction);
		host.Wait(1.5f);
		Assert.True(fan.isStunned && fan.stunned.activeSelf);
		host.Wait(0.5f);
		Assert.False(fan.isStunned || fan.stunned.activeSelf);
		fan.push(Vector3.right);
		host.Wait(0.5f);
		fan.push(Vector3.right);
		Assert.Equal(EnemyAction.Dead, fan.currentAction);

		other.push(Vector3.left);
		host.Wait(0.15f);
		other.push(Vector3.left);
		Assert.Equal(EnemyAction.Dead, other.currentAction);
		NoExceptions();
	}

	[Fact]
	public void TwoPlayersGetTheTwoPlayerScript() {
		Random.seed = 5;
		Arena(PlayerType.Sitter);
		Assert.Equal(2, PlayerCollection.Instance.players.Count);
		WaveManager waves = Waves;
		waves.reset();
		waves.waveIndex = 1;
		// Wave 2 opens with a horse the script waits on; killed, it is followed by a lamp at Door04 and, for two players, two tentacles.
		Assert.True(Until(() => All<Horse>().Length == 1, 1));
		One<Horse>().kill();
		host.Wait(2);
		Assert.Equal(new[] { 3 }, Doors<Lamp>());
		Assert.Equal(2, All<Tentacle>().Length);
		NoExceptions();
	}
}
