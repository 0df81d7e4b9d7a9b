/*
 * Checks scene effects: spawn lava, camera and logo shakes, smoke, delayed animators, ghosts,
 * object toggling, on-screen labels, curved text, and the particle and coin managers. Arena starts
 * the game and loads the arena level at once. Track steps the engine frame by frame and records a
 * transform's position, so a motion can be checked sample by sample. Near compares vectors within
 * 1e-4. Cases that need no arena build their own objects with the Scenes helpers and step frames
 * directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The scene parts, in the arena where it holds them, else on a few objects of their own.</summary>
public class ScenePartsTests : GameTest {
	/// <summary>
	/// Unlike the inherited Arena, this one starts the game first and sets no player two, language
	/// or tutorial flags.
	/// </summary>
	void Arena() {
		host.Start();
		Engine.LoadLevelNow("singleplayer");
		host.Wait(0.1f);
	}

	/// <summary>Where the object is each frame for the given seconds.</summary>
	static List<Vector3> Track(Transform t, float seconds) {
		var seen = new List<Vector3>();
		// The sample count is seconds divided by the frame time, rounded. For example, 0.4 s over
		// a 1/60 s frame rounds to 24 samples.
		for (int i = 0; i < Mathf.RoundToInt(seconds / Host.FrameTime); i++) {
			// Engine.Frame advances exactly one frame, and the position is read after each frame.
			Engine.Frame(Host.FrameTime);
			seen.Add(t.position);
		}
		return seen;
	}

	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " vs " + actual); }

	[Fact]
	public void TheFirstEnemysSpawnLavaAnticipatesBurstsAndShakesTheCameraAlongItsForwardBackToRest() {
		Arena();
		host.Wait(3);
		// J starts play, after which the first enemy's spawn lava appears.
		host.Press(KeyCode.J);
		Assert.True(Until(() => All<SpawnParticles>().Length > 0));
		SpawnParticles lava = One<SpawnParticles>();
		Transform camera = Camera.main.transform;
		Vector3 rest = camera.position;
		// The lava first anticipates, with the spawn sound, then bursts about 2.3 s in. The
		// enemy's collider turns on only once the camera starts moving.
		host.Wait(1.2f);
		Assert.True(lava.spawnAntecipation.isPlaying);
		Assert.NotEmpty(SoundManager.Instance.enemySpawn.played);
		Assert.False(lava.spawnBurst.isPlaying);
		host.Wait(1.1f);
		Assert.True(lava.spawnBurst.isPlaying);
		Assert.False(lava.enemyCollider.enabled);
		Assert.True(Until(() => camera.position != rest));
		Assert.True(lava.enemyCollider.enabled);
		List<Vector3> offsets = Track(camera, 0.4f).Select(p => p - rest).ToList();
		// The shake moves only along z, within 0.25 of rest, and the camera is back at rest 0.4 s
		// later.
		Assert.All(offsets, o => Assert.True(o.x == 0 && o.y == 0 && Mathf.Abs(o.z) <= 0.25f));
		Assert.Contains(offsets, o => o.z != 0);
		Assert.Equal(rest, camera.position);
	}

	[Fact]
	public void ShakesJitterAroundTheirRestPointInRealTimeAndReturn() {
		Arena();
		Transform camera = Camera.main.transform;
		Vector3 rest = camera.position;
		// At a time scale of zero the shake still runs, so it advances on real time.
		Time.timeScale = 0;
		// This shake keeps y and z fixed and x within 0.5 of rest. It shows over twenty distinct x
		// values in 0.45 s and returns to rest 0.1 s after.
		CameraShake.Instance.shake(Vector3.right, 0.5f, 0.5f);
		List<Vector3> seen = Track(camera, 0.45f);
		Assert.All(seen, p => Assert.True(p.y == rest.y && p.z == rest.z && Mathf.Abs(p.x - rest.x) <= 0.5f));
		Assert.True(seen.Select(p => p.x).Distinct().Count() > 20);
		host.Wait(0.1f);
		Assert.Equal(rest, camera.position);
		// stop ends a shake partway through and puts the camera back at rest at once.
		CameraShake.Instance.shake(Vector3.up);
		host.Wait(0.1f);
		CameraShake.Instance.stop();
		Assert.Equal(rest, camera.position);

		Shake shake = Scenes.Obj("Logo").AddComponent<Shake>();
		shake.transform.position = new Vector3(1, 2, 3);
		// The wait lets the new Shake run a frame at its placed position before it is shaken.
		host.Wait(0.1f);
		shake.shake(0.5f);
		seen = Track(shake.transform, 0.45f);
		Assert.All(seen, p => Assert.True(Vector3.Distance(p, new Vector3(1, 2, 3)) <= 0.2f));
		// The logo stays within 0.2 of its rest point but changes position less often than the
		// camera: 6 to 10 distinct positions in 0.45 s.
		Assert.InRange(seen.Distinct().Count(), 6, 10);
		host.Wait(0.1f);
		Assert.Equal(new Vector3(1, 2, 3), shake.transform.position);
	}

	[Fact]
	public void SmokeAlternatesADelayedAnimatorStartsOnceAndGhostsStopAfterTheirDuration() {
		ParticleSystem smoke = Scenes.Obj("Smoke").AddComponent<SmokeController>().particleSystem;
		var phases = new List<float>();
		bool playing = true;
		float since = 0;
		// Over 1500 frames this measures how long each playing or stopped phase lasts. Because
		// playing starts true, the play count is one more than the number of stop-and-start pairs.
		for (int i = 0; i < 1500; i++) {
			Engine.Frame(Host.FrameTime);
			since += Host.FrameTime;
			if (smoke.isPlaying == playing) continue;
			phases.Add(since);
			playing = smoke.isPlaying;
			since = 0;
		}
		Assert.InRange(phases.Count, 6, 12);
		Assert.All(phases, p => Assert.InRange(p, 2, 4.05f));
		Assert.Equal(phases.Count / 2 + 1, smoke.playCount);

		// The object starts inactive, so AnimationDelay is in place before activation. The
		// animator stays off until about 1 s after activation, then gets the show trigger once,
		// and the delay turns itself off.
		GameObject go = Scenes.Obj("Poster", null, false);
		AnimationDelay delay = go.AddComponent<AnimationDelay>();
		delay.animationStartTrigger = "show";
		go.SetActive(true);
		Animator animator = go.GetComponent<Animator>();
		host.Wait(0.95f);
		Assert.False(animator.enabled);
		host.Wait(0.1f);
		Assert.True(animator.enabled);
		Assert.Equal(new[] { "show" }, animator.triggers);
		Assert.False(delay.enabled);

		GhostsManager ghosts = Scenes.Add<GhostsManager>("Ghosts");
		ghosts.ghosts = Scenes.Many<Animator>("Ghost", ghosts.transform, 2);
		// A second play 1 s later restarts the timer, so the ghosts stop about 2 s after the
		// second call, not the first.
		ghosts.play();
		host.Wait(1);
		ghosts.play();
		host.Wait(1.95f);
		Assert.All(ghosts.ghosts, g => Assert.Equal(new[] { "play", "play" }, g.triggers));
		host.Wait(0.1f);
		Assert.All(ghosts.ghosts, g => Assert.Equal("stop", g.lastTrigger));
	}

	[Fact]
	public void EnableObjectTurnsTheLavaAndItsFamilyOnAndOff() {
		host.Start();
		EnableObject lava = TransitionManager.Instance.lavaAnimator.GetComponent<EnableObject>();
		GameObject glow = Scenes.Obj("Glow", lava.transform);
		// activate and deactivate switch only the lava. deactivateWithChildren also turns Glow
		// off, and a later activate brings back only the lava. deactivateWithParent also turns off
		// the transition manager's object.
		lava.activate();
		Assert.True(lava.gameObject.activeInHierarchy);
		lava.deactivate();
		Assert.False(lava.gameObject.activeSelf);
		lava.activate();
		lava.deactivateWithChildren();
		lava.activate();
		Assert.True(lava.gameObject.activeSelf);
		Assert.False(glow.activeSelf);
		lava.deactivateWithParent();
		Assert.False(lava.gameObject.activeSelf);
		Assert.False(TransitionManager.Instance.gameObject.activeSelf);
	}

	[Fact]
	public void LabelsShowTheFrameRateAndTheTutorialFlagsAcrossLevels() {
		host.Start();
		FPS fps = Scenes.Obj("FPS").AddComponent<FPS>();
		fps.label = Scenes.Label("Rate", fps.transform);
		LogScreen log = Scenes.Obj("Log", null, false).AddComponent<LogScreen>();
		log.textMessage = log.gameObject.AddComponent<Text>();
		log.gameObject.SetActive(true);
		// The label stays empty before 0.5 s and then shows the frame rate.
		host.Wait(0.45f);
		Assert.Equal("", fps.label.text);
		host.Wait(0.1f);
		Assert.Equal("60.00 FPS", fps.label.text);
		// Paused, it reads 0 on real time, and the rate again after.
		Time.timeScale = 0;
		host.Wait(1);
		Assert.Equal("0.00 FPS", fps.label.text);
		Time.timeScale = 1;
		host.Wait(1);
		Assert.Equal("60.00 FPS", fps.label.text);
		// Each tutorial flag reads True in a fresh run. The log keeps refreshing after a level
		// load, so a flag changed afterwards shows up. Carriage returns are stripped before
		// comparing.
		Assert.Equal("Weapon Tutorial = True\nEnemy Tutorial = True\nSusie Tutorial = True\nPower Up Tutorial = True\n", log.textMessage.text.Replace("\r", ""));
		Engine.LoadLevelNow("Credits");
		Enemy.runSusieTutorial = false;
		host.Wait(0.1f);
		Assert.Contains("Susie Tutorial = False", log.textMessage.text);
	}

	[Fact]
	public void CurvedTextBendsEachGlyphOntoTheCurveKeepingItsShape() {
		CurvedText text = Scenes.Obj("PreviousBest").AddComponent<CurvedText>();
		// At size 30, each of the 12 non-space glyphs in PREVIOUS BEST gets a four-vertex quad.
		text.fontSize = 30;
		text.text = "PREVIOUS BEST";
		Engine.Frame(Host.FrameTime);
		Assert.Equal(12 * 4, text.vertices.Count);
		for (int i = 0; i < text.vertices.Count; i += 4) {
			Vector3[] q = text.vertices.Skip(i).Take(4).Select(v => v.position).ToArray();
			// The foot is the midpoint of vertices 2 and 3. It lies on a parabola over x from -100
			// to 100: at x = 0, t = 0.5 and y = 15, the top; at x = ±100, y = 0. Each glyph keeps
			// width 15 and height 30, and its upright edge lies along the curve's normal (-slope,
			// 1).
			Vector3 foot = (q[2] + q[3]) / 2;
			float t = (foot.x + 100) / 200, slope = 30 * 2 * (1 - 2 * t) / 200;
			Assert.Equal(2 * t * (1 - t) * 30, foot.y, 0.001);
			Assert.Equal(15, Vector3.Distance(q[0], q[1]), 0.001);
			Assert.Equal(30, Vector3.Distance(q[0], q[3]), 0.001);
			Assert.True(Vector3.Angle(q[0] - q[3], new Vector3(-slope, 1, 0)) < 0.1f);
		}
	}

	[Fact]
	public void ParticleAndCoinManagersMakeTheirEffectsUnderThemAndClearThem() {
		Arena();
		ParticleManager effects = ParticleManager.Instance;
		effects.playEnemyDead(new Vector3(3, 0, 4), Vector3.left);
		effects.playPickupCoin(new Vector3(1, 0, 1));
		effects.playEnemyJump(new Vector3(2, 0, 2));
		effects.playUncleGrandpaPowerUpField();
		// With pickupHeart null, playPickupHeart makes nothing, so only four children exist.
		effects.pickupHeart = null;
		effects.playPickupHeart(Vector3.zero);
		Transform[] made = effects.transform.Cast<Transform>().ToArray();
		Assert.Equal(4, made.Length);
		// The enemy-death effect rises 1 above its point and faces up. The coin effect sits 1.75
		// above, and the jump effect sits offset by (0.13, 0.2, -0.62).
		Near(new Vector3(3, 1, 4), made[0].position);
		Near(Vector3.up, made[0].forward);
		Near(new Vector3(1, 1.75f, 1), made[1].position);
		Near(new Vector3(2.13f, 0.2f, 1.38f), made[2].position);
		// Stopping the power-up field removes only its effect by the next frame, and clear removes
		// the rest.
		effects.stopUncleGrandpaPowerUpField();
		host.Wait(Host.FrameTime);
		Assert.Equal(3, effects.transform.childCount);
		effects.clear();
		host.Wait(Host.FrameTime);
		Assert.Equal(0, effects.transform.childCount);

		CoinManager coins = One<CoinManager>();
		// The coin starts 1 above its point. For direction right its velocity reads (2, 6, 0).
		coins.createCoin(new Vector3(5, 0, -2), Vector3.right);
		Transform coin = coins.transform.GetChild(0);
		Near(new Vector3(5, 1, -2), coin.position);
		Near(new Vector3(2, 6, 0), coin.GetComponent<Rigidbody>().velocity);
		Assert.Single(SoundManager.Instance.coinDroppingSpawn.played);
	}
}
