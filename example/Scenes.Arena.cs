using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// The game level: the arena with Susie on her cloth mountain in the middle, bounce lines at
/// x ±17.5, six doors on the edges, the players' spawn points, and the HUD, combo, tutorial,
/// pause and game over screens. Colliders are spheres sized so the scripts' rays at height 2 and
/// at the players' height 0.5 reach enemies, tentacles, players and obstacles.
/// </summary>
public static partial class Scenes {
	static readonly Vector3[] doors = {
		new Vector3(-17, 0, 5), new Vector3(17, 0, 5), new Vector3(-17, 0, -5),
		new Vector3(17, 0, -5), new Vector3(0, 0, 11), new Vector3(0, 0, -12)
	};

	static int Layer(string name) { return LayerMask.NameToLayer(name); }

	static SphereCollider Body(GameObject go, string tag, float radius, float height) {
		go.tag = tag;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.center = new Vector3(0, height, 0);
		return sphere;
	}

	static void Singleplayer() {
		Holder();
		GameObject camera = MainCamera().gameObject;
		CameraShake shake = camera.AddComponent<CameraShake>();
		shake.target = camera;
		shake.shakeDuration = 0.3f;
		// The game's UI object comes before the canvas, so its Update reads the Pause button before
		// the pause panel's does: a second press resumes once instead of resuming and pausing again.
		GameObject ui = Obj("SingleplayerUI");
		InputFor(ui, InputIndex.One);
		SingleplayerUI single = ui.AddComponent<SingleplayerUI>();
		Transform canvas = Obj("Canvas", null).transform;
		single.particleManager = Fill(Add<ParticleManager>("ParticleManager", prefabs)).gameObject;
		single.soundManager = SoundManagerPrefab();
		single.achievementPrefab = AchievementPrefab();
		single.hudEvents = Add<EventSystem>("EventSystem");
		single.hudSystem = Hud(canvas);
		single.pauseContainer = Pause(canvas, single.hudEvents);
		single.gameOver = GameOver(canvas, single.hudEvents);

		Arena();
		Players(canvas);
		Waves(canvas);
		Combo(canvas);
		TutorialManager tutorialManager = Fill(Add<TutorialManager>("TutorialManager", canvas));
		// Each circle hides through an animator on the circle itself, in place of the separate one Fill made.
		foreach (Animator a in new[] { tutorialManager.enemyCircleAnimator, tutorialManager.susieCircleAnimator, tutorialManager.powerUpCircleAnimator }) Object.Destroy(a.gameObject);
		tutorialManager.enemyCircleAnimator = Hides(tutorialManager.enemyCircle.gameObject.AddComponent<Animator>());
		tutorialManager.susieCircleAnimator = Hides(tutorialManager.reachSusie.gameObject.AddComponent<Animator>());
		tutorialManager.powerUpCircleAnimator = Hides(tutorialManager.powerUpCircle.gameObject.AddComponent<Animator>());
		tutorialManager.focus.SetActive(false);
		// Each hint's text sits under its circle, active, and shows when its circle does.
		HintText(tutorialManager.enemyText, tutorialManager.enemyCircle, "EnemyHint");
		HintText(tutorialManager.armText, tutorialManager.armCircle, "ArmHint");
		HintText(tutorialManager.powerUpText, tutorialManager.powerUpCircle, "PowerUpHint");
		foreach (RectTransform circle in new[] { tutorialManager.enemyCircle, tutorialManager.armCircle, tutorialManager.reachSusie, tutorialManager.powerUpCircle })
			circle.gameObject.SetActive(false);

		TutorialUI tutorial = Add<TutorialUI>("TutorialUI", canvas);
		tutorial.transitionPrefab = TransitionPrefab();
		tutorial.onePlayerControls = Many<RectTransform>("OnePlayerControls", tutorial.transform, 2);
		tutorial.twoPlayersControls = Many<RectTransform>("TwoPlayersControls", tutorial.transform, 2);
		tutorial.tilesAnimators = Many<Animator>("Tile", tutorial.transform, 3, false);
		Fill(tutorial);
		foreach (Animator a in new[] { tutorial.tigerAnimator, tutorial.skipTextAnimator, tutorial.fadeAnimator }) a.gameObject.SetActive(false);
	}

	static void HintText(GameObject text, RectTransform circle, string key) {
		text.transform.SetParent(circle, false);
		text.transform.localPosition = new Vector3(0, -80, 0);
		text.AddComponent<Text>();
		text.AddComponent<Localize>().key = key;
	}

	static void Arena() {
		GameObject mountain = Obj("ClothMountain");
		Body(mountain, "ClothMountain", 2.5f, 1.25f);
		mountain.layer = Layer("Obstacle");
		// Its trigger zone slows the enemies in it in any wave; rays pass through it.
		GameObject zone = Obj("ClothZone", mountain.transform);
		Body(zone, "ClothMountain", 3, 1.25f).isTrigger = true;
		zone.layer = Layer("Ignore Raycast");
		// Susie sits inside her cloth mountain: an enemy touches the mountain first (the reach-Susie
		// hint, the slowdown), then takes a life when it reaches her.
		GameObject susie = Obj("Susie", mountain.transform);
		Body(susie, "Untagged", 2.25f, 1.25f);
		Fill(susie.AddComponent<Susie>());
		foreach (Vector3 p in new[] { new Vector3(-9, 0, 2), new Vector3(9, 0, 2) }) {
			GameObject obstacle = Obj("Obstacle");
			obstacle.transform.position = p;
			obstacle.layer = Layer("Obstacle");
			Body(obstacle, "Obstacle", 1.25f, 1.25f);
		}
		TentacleManager tentacles = Add<TentacleManager>("TentacleManager");
		tentacles.layerMask = 1 << Layer("Obstacle");
		Tentacle tentacle = Add<Tentacle>("Tentacle", prefabs);
		tentacle.gameObject.layer = Layer("Obstacle");
		Body(tentacle.gameObject, "Tentacle", 1.25f, 1.25f);
		tentacles.tentaclePrefab = Fill(tentacle).gameObject;

		GameObject coin = Obj("Coin", prefabs);
		Body(coin, "Coin", 0.5f, 0.5f);
		// Drag stands for the floor's friction, so a dropped coin comes to rest instead of sliding away.
		coin.AddComponent<Rigidbody>().drag = 2;
		coin.AddComponent<Coin>();
		Add<CoinManager>("CoinManager").coinPrefab = coin;
	}

	static HUD Hud(Transform canvas) {
		HUD hud = Add<HUD>("HUD", canvas);
		hud.score = Label("Score", hud.transform, "00");
		hud.susieHeartsAnimator = Many<Animator>("Heart", hud.transform, 3);
		hud.playersShoot1 = new[] { Obj("P1Arm1", hud.transform), Obj("P2Arm1", hud.transform) };
		hud.playersShoot2 = new[] { Obj("P1Arm2", hud.transform), Obj("P2Arm2", hud.transform) };
		hud.bellyBag = Many<CustomTweenRotation>("BellyBag", hud.transform, 2);
		hud.powerUpbar = Many<Image>("PowerUpBar", hud.transform, 2, false);
		hud.powerUpBarSpritesP1 = Sprites("BarP1_", 4);
		hud.powerUpBarSpritesP2 = Sprites("BarP2_", 4);
		hud.arrow = Many<RectTransform>("Arrow", hud.transform, 2);
		hud.arrowOscilationAnimator = new[] { hud.arrow[0].gameObject.AddComponent<Animator>(), hud.arrow[1].gameObject.AddComponent<Animator>() };
		hud.soundSprites = Sprites("Sound", 2);
		hud.musicSprites = Sprites("Music", 2);
		foreach (CustomTweenRotation tween in hud.bellyBag) tween.enabled = false;
		return Fill(hud);
	}

	static GameObject[] MenuButtons(Transform parent, params string[] names) {
		var buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			buttons[i] = Label(names[i], parent, names[i]).gameObject;
			buttons[i].AddComponent<Animator>();
		}
		return buttons;
	}

	static PauseUI Pause(Transform canvas, EventSystem events) {
		GameObject go = Obj("Pause", canvas, false);
		InputFor(go, InputIndex.One);
		PauseUI pause = go.AddComponent<PauseUI>();
		pause.eventSystem = events;
		pause.buttons = MenuButtons(go.transform, "Resume", "Restart", "Menu");
		return Fill(pause);
	}

	static GameOverUI GameOver(Transform canvas, EventSystem events) {
		GameObject go = Obj("GameOver", canvas, false);
		InputFor(go, InputIndex.One);
		GameOverUI over = go.AddComponent<GameOverUI>();
		over.eventSystem = events;
		over.buttons = MenuButtons(go.transform, "PlayAgain", "BackToMenu");
		// The plain score and the previous best show in their panels; a new best shows alone.
		over.scoresAnimator = Add<Animator>("Scores", go.transform);
		over.scoreNormal = Label("ScoreNormal", over.scoresAnimator.transform);
		over.scoreBest = Label("ScoreBest", go.transform);
		over.pochetBestTextContainer = Obj("PochetBestText", go.transform);
		over.scorePreviousBest = Label("ScorePreviousBest", over.pochetBestTextContainer.transform);
		over.previousBestText = Add<CurvedText>("PreviousBestText", over.pochetBestTextContainer.transform);
		over.previousBestText.text = "PREVIOUS BEST";
		over.achievementDoneText = Label("AchievementDone", go.transform);
		over.achievementUnlockedText = Label("AchievementUnlocked", go.transform);
		Fill(over);
		foreach (Animator a in new[] { over.fadeAnimator, over.newBestTitleAnimator, over.scoresAnimator, over.achievementLockAnimator, over.achievementDoneAnimator, over.achievementUnlockedAnimator })
			a.gameObject.SetActive(false);
		return over;
	}

	static void Combo(Transform canvas) {
		ComboManager combo = Add<ComboManager>("ComboManager", canvas);
		GameObject text = new GameObject("ComboText", typeof(RectTransform));
		text.transform.SetParent(prefabs, false);
		text.AddComponent<Text>();
		text.AddComponent<Shadow>();
		// Each "hide" clip ends by deactivating its object, as the real clips do; a text so goes back to the pool.
		Clip(text.AddComponent<Animator>(), "hide", 0.3f, "deactivate");
		text.AddComponent<ComboText>();
		combo.comboTextIndicatorPrefab = (RectTransform)text.transform;
		Fill(combo);
		foreach (Animator a in new[] { combo.tiger, combo.tigerHands, combo.thumbsUp, combo.thumbsDown, combo.UGHead })
			Hides(a).gameObject.SetActive(false);
	}

	/// <summary>Gives an animator's object EnableObject and a "hide" clip that ends by deactivating it.</summary>
	static Animator Hides(Animator a) {
		a.gameObject.AddComponent<EnableObject>();
		return Clip(a, "hide", 0.3f, "deactivate");
	}

	static void Waves(Transform canvas) {
		WaveManager waves = Add<WaveManager>("WaveManager");
		waves.enemyPrefab = new[] { Enemy<Horse>("Horse"), Enemy<Lamp>("Lamp"), Enemy<Fan>("Fan") };
		waves.numberOfEnemies = new[] { 10, 10, 10, 0, 0 };
		waves.enemyDoors = new Transform[doors.Length];
		for (int i = 0; i < doors.Length; i++) {
			waves.enemyDoors[i] = Obj("Door0" + (i + 1), waves.transform).transform;
			waves.enemyDoors[i].position = doors[i];
		}
		waves.waveCountLabel = Label("WaveCount", canvas);
		Heart heart = Add<Heart>("BonusHeart", null, false);
		Body(heart.gameObject, "Heart", 1, 1);
		waves.bonusHeart = Fill(heart);
		Fill(waves);
		foreach (Animator a in new[] { waves.goodMorningText, waves.waveLabelAnimator, waves.waveCountLabelAnimator, waves.ugBottom, waves.ugLeft, waves.ugRight })
			a.gameObject.SetActive(false);
	}

	/// <summary>An enemy prefab; its spawn lava runs the spawn events of the real animation.</summary>
	static GameObject Enemy<T>(string name) where T : Enemy {
		GameObject go = Obj(name, prefabs);
		go.layer = Layer("Enemy");
		T enemy = go.AddComponent<T>();
		enemy.enemyCollider = Body(go, "Enemy", 1.25f, 1.25f);
		// Drag stands for the floor's friction: a horse's dash ends in a stop, not a slide (lamps stop
		// themselves, fans move by position).
		go.AddComponent<Rigidbody>().drag = enemy is Horse ? 5 : 0;
		enemy.materials = new[] { new Material((Shader)null) };
		enemy.modelTransform = Obj("Model", go.transform).transform;
		if (enemy is Fan fan) fan.fanTrail = Add<Trail>("FanTrail", go.transform);
		Fill(enemy);
		SpawnParticles spawn = Add<SpawnParticles>("SpawnLava", go.transform);
		spawn.enemyCollider = enemy.enemyCollider;
		Clip(spawn.gameObject.AddComponent<Animator>(), "Entry", 3.2f, "antecipation", "startSpawn", "finishSpawn");
		Fill(spawn);
		return go;
	}

	static void Players(Transform canvas) {
		PlayerCollection players = Add<PlayerCollection>("Players");
		players.playersPrefab = new GameObject[6];
		for (int i = 0; i < 6; i++) players.playersPrefab[i] = PlayerPrefab((PlayerType)i);
		players.respawnList = new Transform[2];
		for (int i = 0; i < 2; i++) {
			players.respawnList[i] = Obj("SpawnPoint" + (i + 1), players.transform).transform;
			players.respawnList[i].position = new Vector3(i == 0 ? -4 : 4, 0.5f, -6);
		}
		players.textIndicatorP1 = Add<RectTransform>("PowerUpIndicatorP1", canvas);
		players.textIndicatorP2 = Add<RectTransform>("PowerUpIndicatorP2", canvas);
		players.armTrailParticleSystem = Many<ParticleSystem>("ArmTrail", players.transform, 4);
		players.idleArmParticleSystem = Many<ParticleSystem>("IdleArm", players.transform, 4);
		players.bellyBagTrailParticleSystem = Many<ParticleSystem>("BellyBagTrail", players.transform, 2);
		foreach (ParticleSystem trail in players.bellyBagTrailParticleSystem) Add<SmokeTrail>("Rainbow", trail.transform);
	}

	/// <summary>The player on a child of the prefab root, its arms and belly bag beside it.</summary>
	static GameObject PlayerPrefab(PlayerType type) {
		GameObject root = Obj(type.ToString(), prefabs);
		GameObject go = Obj("Player", root.transform);
		go.layer = Layer("Player");
		InputFor(go, InputIndex.One);
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody>().useGravity = false;
		// Centred high enough that an arm's ray at height 2 meets it nearly side-on and bounces back.
		Body(go, "Player", 1.1f, 1);
		Player player = go.AddComponent<Player>();
		player.type = type;
		player.materials = new[] { new Material((Shader)null) };
		player.weapon01 = Weapon(root.transform, player, "Weapon01");
		player.weapon02 = Weapon(root.transform, player, "Weapon02");
		player.bellyBag = Add<BellyBag>("BellyBag", root.transform, false);
		player.bellyBag.player = player;
		player.bellyBag.layerMask = Physics.DefaultRaycastLayers;
		Fill(player);
		player.stunned.SetActive(false);
		player.windZone.SetActive(false);
		return root;
	}

	static Weapon Weapon(Transform parent, Player player, string name) {
		Weapon weapon = Add<Weapon>(name, parent, false);
		weapon.player = player;
		weapon.layerMask = Physics.DefaultRaycastLayers;
		Obj("Arm", weapon.transform);
		return weapon;
	}
}
