using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Power-up, in-game hints, pause, game over, achievements, the HUD
/// sound buttons and the respawn, played in the game level through keys and clicks.
/// </summary>
public class GameFlowTests : GameTest {
	static Player P1 { get { return PlayerCollection.Instance.players[0]; } }
	static GameOverUI Over { get { return SingleplayerUI.Instance.gameOver; } }

	/// <summary>A free pooled enemy, placed through its own activate; it spawns for 3.2 s.</summary>
	static T Place<T>(float x, float z) where T : Enemy {
		T enemy = WaveManager.Instance.GetComponentsInChildren<T>(true).First(e => !e.gameObject.activeSelf);
		enemy.activate(new Vector3(x, 0, z));
		return enemy;
	}

	/// <summary>The external call that sends an achievement's badge.</summary>
	static string Call(AchievementType type) { return "call(" + AchievementManager.Instance.achievementList[(int)type].badgeId + ")"; }


	/// <summary>P1, facing left from its spawn point, kills a lamp in its way; the coin flies to it.</summary>
	void KillForACoin() {
		Place<Lamp>(-10, -6);
		host.Wait(3.3f);
		host.Press(KeyCode.J);
		host.Wait(1.5f);
	}

	/// <summary>Susie's last life goes to a lamp spawned against her cloth mountain.</summary>
	void LoseLastLife() {
		Susie.Instance.life = 1;
		Place<Lamp>(3.25f, 0);
		Assert.True(Until(() => Over.gameObject.activeSelf, 4));
	}

	[Fact]
	public void PowerUpChargesFromKillsAndTheMonsterFormThrowsTheHomingBellyBag() {
		Arena();
		UnityEngine.Random.seed = 3;
		Player p = P1;
		HUD hud = One<HUD>();
		Place<Lamp>(-10, -6);
		host.Wait(3.3f);
		host.Press(KeyCode.J);
		host.Wait(0.3f);
		Assert.Equal(1, p.kills);
		Assert.InRange(p.powerUpValue, 9.8f, 10f);
		// Below 100 the charge drains 0.4 a second; the arrow turns 1.406° a point from 122°, the bar shows from 25.
		host.Wait(5);
		Assert.InRange(p.powerUpValue, 7.8f, 7.95f);
		Assert.InRange(hud.arrow[0].localEulerAngles.z, 122 - 1.406f * p.powerUpValue - 1, 122 - 1.406f * p.powerUpValue + 1);
		Assert.False(hud.powerUpbar[0].gameObject.activeSelf);

		// Two lamps, out of their spawn when the bag gets there: it flies at the one nearest Susie, then
		// from the top bounce line at the other.
		Lamp near = Place<Lamp>(4, 2), far = Place<Lamp>(11, 4);
		host.Wait(1.1f);
		p.activatePowerUpTutorial();
		// Past 87 the arrow's angle crosses 0°, and it turns the short way there.
		for (int frame = 0; frame < 24; frame++) {
			host.Wait(Host.FrameTime);
			Assert.InRange(Mathf.DeltaAngle(0, hud.arrow[0].localEulerAngles.z), -26, 122);
		}
		Assert.True(p.isPowerUpCharged && p.powerUpIndicatorButton.gameObject.activeSelf);
		Assert.Equal(105, p.powerUpValue);
		Assert.True(hud.powerUpbar[0].gameObject.activeSelf);
		Assert.Same(hud.powerUpBarSpritesP1[3], hud.powerUpbar[0].sprite);
		Assert.Equal(3, hud.arrowOscilationAnimator[0].speed);
		Assert.Equal(360 + 122 - 1.406f * 105, hud.arrow[0].localEulerAngles.z, 1);

		// K: input off for the wind-up, then the body animation and the field, then the form.
		host.Press(KeyCode.K);
		Assert.True(p.isPowerUpActivating && !p.inputEnabled);
		Assert.Single(SoundManager.Instance.uncleGrandpaPowerUpActivate.played);
		host.Wait(0.5f);
		Assert.True(p.GetComponent<Animator>().enabled && p.windZone.activeSelf && !p.isPowerUpActive);
		Assert.Contains(Engine.AllObjects(), g => g.name == ParticleManager.Instance.uncleGrandpaPowerUpField.name + "(Clone)");
		host.Wait(1.25f);
		Assert.True(p.isPowerUpActive && p.inputEnabled && p.frontMonsterAnimator.gameObject.activeSelf && !p.windZone.activeSelf);
		BellyBag bag = p.bellyBag;
		Assert.True(bag.gameObject.activeSelf);
		float start = Time.time;

		// Straight at the lamp nearest Susie.
		Vector3 aim = near.transform.position - bag.transform.position;
		aim.y = 0;
		Assert.InRange(Vector3.Angle(bag.transform.forward, aim), 0, 3);
		float farthest = 0;
		bool combo = false;
		while (bag.gameObject.activeSelf && Time.time < start + 9) {
			farthest = Mathf.Max(farthest, Mathf.Abs(bag.transform.position.x));
			combo |= ComboManager.Instance.tiger.gameObject.activeSelf;
			host.Wait(Host.FrameTime);
		}
		Assert.False(bag.gameObject.activeSelf);
		// It turns back at the side bounce lines, at most a frame's step of 2 past x 17.5.
		Assert.InRange(farthest, 17, 19.5f);
		Assert.Equal(EnemyAction.Dead, near.currentAction);
		Assert.Equal(EnemyAction.Dead, far.currentAction);
		Assert.True(p.kills >= 3);
		// Two kills in one flight: the combo shows.
		Assert.True(combo);
		Assert.NotEmpty(SoundManager.Instance.tigerComboFeedback.played);
		Assert.Contains(Engine.AllObjects(), g => g.name == ParticleManager.Instance.bellyBagDestroyed.name + "(Clone)");
		// The broken bag ends the form well before its 10 s, and later kills charge less.
		host.Wait(0.8f);
		Assert.False(p.isPowerUpActive);
		Assert.True(Time.time - start < 9);
		Assert.True(p.frontAnimator.gameObject.activeSelf && !p.frontMonsterAnimator.gameObject.activeSelf);
		float before = p.powerUpValue;
		p.killEnemyByPlayer();
		Assert.Equal(7.5f, p.powerUpValue - before, 3);
		NoExceptions();
	}

	[Fact]
	public void PowerUpRulesCapTenSecondFormFloorOfFiveAndHalfChargeForTwo() {
		Arena();
		UnityEngine.Random.seed = 3;
		Player p = P1;
		// Over 110 drops back to 100; 110 itself is kept.
		p.activatePowerUpTutorial();
		p.killEnemyByPlayer();
		Assert.Equal(100, p.powerUpValue);
		p.killEnemyByPlayer();
		Assert.Equal(110, p.powerUpValue);
		// Charged in front of an obstacle, the bag can't be thrown: the form ends on its 10 s.
		host.Hold(KeyCode.A, 0.385f);
		host.Hold(KeyCode.W, 0.47f);
		Assert.InRange(p.transform.position.x, -9.4f, -8.6f);
		Assert.InRange(p.transform.position.z, -0.4f, 0.9f);
		host.Press(KeyCode.K);
		host.Wait(1.8f);
		Assert.True(p.isPowerUpActive && !p.bellyBag.gameObject.activeSelf);
		host.Wait(9.8f);
		Assert.True(p.isPowerUpActive);
		host.Wait(0.9f);
		Assert.False(p.isPowerUpActive);
		// Each use takes 2.5 off later kills, down to 5.
		foreach (float step in new[] { 7.5f, 5, 5 }) {
			p.powerUpValue = 0;
			p.killEnemyByPlayer();
			Assert.Equal(step, p.powerUpValue);
			p.deactivatePowerUp();
		}
		// With two players each kill charges half.
		Arena(PlayerType.Sitter);
		P1.killEnemyByPlayer();
		Assert.Equal(5, P1.powerUpValue);
		NoExceptions();
	}

	[Fact]
	public void HintsFreezePlayForOneAndAHalfRealSecondsEachAndShowOnce() {
		Arena(hints: true);
		UnityEngine.Random.seed = 3;
		TutorialManager hints = TutorialManager.Instance;
		Func<RectTransform, GameObject, float> freeze = (circle, text) => {
			Assert.True(Until(() => Time.timeScale == 0, 30));
			Assert.True(circle.gameObject.activeSelf && hints.focus.activeSelf);
			// Its text shows with it.
			Assert.True(text == null || Until(() => text.activeInHierarchy && text.GetComponent<UnityEngine.UI.Text>().text != "", 0.1f));
			float from = Time.realtimeSinceStartup;
			Assert.True(Until(() => Time.timeScale == 1, 3));
			return Time.realtimeSinceStartup - from;
		};
		// The thrown arm comes to rest: grab it.
		host.Wait(1.6f);
		host.Press(KeyCode.J);
		Assert.InRange(freeze(hints.armCircle, hints.armText), 1.45f, 1.55f);
		// The wave's first lamp ends its spawn.
		Assert.InRange(freeze(hints.enemyCircle, hints.enemyText), 1.45f, 1.55f);
		Assert.True(Time.time < 9);
		// Full charge.
		P1.activatePowerUpTutorial();
		Assert.InRange(freeze(hints.powerUpCircle, hints.powerUpText), 1.45f, 1.55f);
		// Its circle hides after the hint, with the text under it.
		host.Wait(0.5f);
		Assert.False(hints.powerUpCircle.gameObject.activeSelf || hints.powerUpText.activeInHierarchy);
		// A lamp reaches Susie.
		Place<Lamp>(3.25f, 0);
		Assert.InRange(freeze(hints.reachSusie, null), 1.45f, 1.55f);
		host.Wait(0.5f);
		Assert.False(hints.reachSusie.gameObject.activeSelf);
		// None of them again: a second arm at rest, the wave's next lamps, another charge, the wave's lamp at Susie.
		P1.deactivatePowerUp();
		P1.activatePowerUpTutorial();
		host.Press(KeyCode.J);
		for (int i = 0; i < 8 * 60; i++) {
			host.Wait(Host.FrameTime);
			Assert.Equal(1, Time.timeScale);
		}
		Assert.True(Enemy.totalCreated >= 3 && P1.isPowerUpCharged);
		Assert.Equal(1, Susie.Instance.life);
		NoExceptions();
	}

	[Fact]
	public void PauseFreezesMovesWithRepeatDelayAndPicksResumeRestartOrMenu() {
		Arena();
		host.Wait(1);
		PauseUI pause = SingleplayerUI.Instance.pauseContainer;
		Func<string> selected = () => pause.eventSystem.currentSelectedGameObject.name;
		host.Press("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(pause.gameObject.activeSelf);
		Assert.Single(SoundManager.Instance.interfacePause.played);
		Assert.Equal("Resume", selected());
		// Frozen: keys move nobody.
		Vector3 at = P1.transform.position;
		host.Hold(KeyCode.D, 0.2f);
		Assert.Equal(at, P1.transform.position);
		// Down once within the 0.25 s repeat delay, twice past it, clamped at the end, up again.
		host.Wait(0.3f);
		host.Hold(KeyCode.S, 0.2f);
		Assert.Equal("Restart", selected());
		host.Wait(0.3f);
		host.Hold(KeyCode.S, 0.6f);
		Assert.Equal("Menu", selected());
		host.Wait(0.3f);
		host.Press(KeyCode.W);
		host.Wait(0.3f);
		host.Press(KeyCode.W);
		Assert.Equal("Resume", selected());
		host.Press(KeyCode.J);
		Assert.Equal(1, Time.timeScale);
		host.Wait(0.3f);
		Assert.False(pause.gameObject.activeSelf);
		host.Hold(KeyCode.D, 0.2f);
		Assert.NotEqual(at, P1.transform.position);

		// Pause again resumes.
		host.Press("Pause");
		host.Wait(0.4f);
		host.Press("Pause");
		Assert.Equal(1, Time.timeScale);
		host.Wait(0.3f);
		Assert.False(pause.gameObject.activeSelf);

		// Restart reloads the level.
		SingleplayerUI first = SingleplayerUI.Instance;
		host.Press("Pause");
		host.Wait(0.3f);
		host.Press(KeyCode.S);
		host.Press(KeyCode.J);
		host.Wait(0.1f);
		Assert.NotSame(first, SingleplayerUI.Instance);
		Assert.Equal("singleplayer", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);

		// Menu goes back to the main menu.
		host.Wait(0.5f);
		host.Press("Pause");
		host.Wait(0.3f);
		host.Hold(KeyCode.S, 0.3f);
		host.Press(KeyCode.J);
		host.Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void GameOverShowsTheScoreSavesTheBestShowsAchievementsOneByOneThenSavesAndRestarts() {
		PlayerPrefs.SetInt("ScorePoints", 99);
		UIManager.playerOneType = PlayerType.ChickenMan;
		Arena();
		UnityEngine.Random.seed = 3;
		KillForACoin();
		Assert.Equal(1, PlayerCollection.Instance.score);
		LoseLastLife();
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("01", Over.scoreNormal.text);
		Assert.Equal(1, PlayerPrefs.GetInt("singleplayerBestScore"));
		Assert.False(PlayerPrefs.HasKey("multiplayerBestScore"));
		Assert.False(Over.newBestTitleAnimator.gameObject.activeSelf);
		Assert.Single(SoundManager.Instance.interfaceHighscore.played);
		host.Wait(0.6f);
		Assert.True(Over.scoreBest.gameObject.activeSelf && !Over.scoresAnimator.gameObject.activeSelf);
		Assert.Equal("01", Over.scoreBest.text);

		// The coin's 100th point, then the best score as Chicken Man with its unlocked suit, one at a time.
		string completed = "\n" + Localize.get("Completed");
		Assert.Equal(Localize.get("Score100Points") + completed, Over.achievementDoneText.text);
		Assert.Empty(Application.externalCalls);
		host.Wait(0.5f);
		Assert.True(Over.newBestTitleAnimator.gameObject.activeSelf);
		Assert.Equal(new[] { Call(AchievementType.ScorePoints) }, Application.externalCalls);
		Assert.Equal(Localize.get("BestScoreChickenSuit") + completed, Over.achievementDoneText.text);
		host.Wait(1);
		Assert.Equal(2, Application.externalCalls.Count);
		Assert.Equal(Call(AchievementType.BestScoreChicken), Application.externalCalls[1]);
		Assert.Equal(Localize.get("BathingSuitUnlocked"), Over.achievementUnlockedText.text);
		Assert.True(Over.achievementUnlockedAnimator.gameObject.activeSelf);
		Assert.Equal(99, PlayerPrefs.GetInt("ScorePoints"));
		host.Wait(1);
		Assert.Equal(100, PlayerPrefs.GetInt("ScorePoints"));
		Assert.Equal(1, PlayerPrefs.GetInt("BestScoreChicken"));
		Assert.Empty(AchievementManager.Instance.unclockedAchievements);
		Assert.False(Over.achievementLockAnimator.gameObject.activeSelf);

		// Accept on Play Again restarts.
		host.Press(KeyCode.J);
		host.Wait(0.1f);
		Assert.False(Over.gameObject.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(3, Susie.Instance.life);
		Assert.Equal(0, PlayerCollection.Instance.score);
		NoExceptions();
	}

	[Fact]
	public void GameOverWithTwoPlayersKeepsAnEqualBestUnderTheTwoPlayerKeyAndGoesToTheMenu() {
		PlayerPrefs.SetInt("multiplayerBestScore", 1);
		Arena(PlayerType.Sitter);
		UnityEngine.Random.seed = 3;
		KillForACoin();
		LoseLastLife();
		Assert.Equal(1, PlayerCollection.Instance.score);
		Assert.Equal(1, PlayerPrefs.GetInt("multiplayerBestScore"));
		Assert.False(PlayerPrefs.HasKey("singleplayerBestScore"));
		Assert.False(Over.newBestTitleAnimator.gameObject.activeSelf);
		Assert.Single(SoundManager.Instance.interfaceGameOver.played);
		host.Wait(0.6f);
		Assert.True(!Over.scoreBest.gameObject.activeSelf && Over.scoresAnimator.gameObject.activeSelf);
		Assert.Equal("01", Over.scorePreviousBest.text);
		Assert.Equal(Localize.get("PlayWithFriend") + "\n" + Localize.get("Completed"), Over.achievementDoneText.text);
		host.Wait(0.5f);
		host.Hold(KeyCode.S, 0.1f);
		host.Press(KeyCode.J);
		host.Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void AchievementsProgressFromPlayAreSavedUnderTheirKeysAndUnlockTheAvatars() {
		PlayerPrefs.SetInt("ShootTentacles", 99);
		PlayerPrefs.SetInt("BounceKillEnemies", 4);
		PlayerPrefs.SetInt("ScorePointWithFriend", 199);
		UIManager.playerOneType = PlayerType.ChickenMan;
		Arena(PlayerType.Sitter);
		UnityEngine.Random.seed = 3;
		AchievementManager achievements = AchievementManager.Instance;
		Assert.Equal(99, achievements.achievementList[(int)AchievementType.ShootTentacles].currentValue);
		// P1's arm hits a tentacle.
		TentacleManager.Instance.GetComponentsInChildren<Tentacle>(true).First(t => !t.gameObject.activeSelf).activate(new Vector3(-15, 0, -6));
		host.Wait(1.6f);
		host.Press(KeyCode.J);
		host.Wait(1.5f);
		Assert.Equal(100, achievements.achievementList[(int)AchievementType.ShootTentacles].currentValue);
		// P1 throws right; the arm bounces off P2, then off P1, and kills a lamp; the coin is picked up.
		Lamp lamp = Place<Lamp>(0, -6);
		host.Press(KeyCode.D);
		host.Wait(2.8f);
		host.Press(KeyCode.J);
		host.Wait(2);
		Assert.Equal(EnemyAction.Dead, lamp.currentAction);
		Assert.Equal(5, achievements.achievementList[(int)AchievementType.BounceKillEnemies].currentValue);
		Assert.Equal(1, PlayerCollection.Instance.score);
		// Game over with a friend and a best score as Chicken Man; every unlock shown, then all saved.
		LoseLastLife();
		Assert.Equal(5, achievements.unclockedAchievements.Count);
		host.Wait(9.5f);
		Assert.Empty(achievements.unclockedAchievements);
		Assert.Equal(1, PlayerPrefs.GetInt("ScorePoints"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayWithFriend"));
		Assert.Equal(200, PlayerPrefs.GetInt("ScorePointWithFriend"));
		Assert.Equal(5, PlayerPrefs.GetInt("BounceKillEnemies"));
		Assert.Equal(100, PlayerPrefs.GetInt("ShootTentacles"));
		Assert.Equal(1, PlayerPrefs.GetInt("BestScoreChicken"));
		// To the menu, then Play: the selection screen has no locked avatar left.
		host.Hold(KeyCode.S, 0.1f);
		host.Press(KeyCode.J);
		host.Wait(3);
		host.Click("playButtonClick");
		host.Wait(4);
		PlayerSelector p1 = One<PlayerSelectionUI>().p1Selector;
		Assert.All(p1.playersLocks, label => Assert.False(label.transform.parent.gameObject.activeSelf));
		NoExceptions();
	}

	[Fact]
	public void HudSoundAndMusicButtonsSwitchFlagsSpritesAndSources() {
		Arena();
		host.Wait(1.6f);
		SoundManager sound = SoundManager.Instance;
		HUD hud = One<HUD>();
		Assert.True(sound.inGameMusic.isPlaying);
		host.Press(KeyCode.J);
		Assert.True(sound.weaponShoot.isPlaying);
		host.Click("OnSoundButtonClick");
		Assert.False(UIManager.isSoundEffectsEnabled);
		Assert.Same(hud.soundSprites[1], hud.soundButton.sprite);
		Assert.False(sound.weaponShoot.isPlaying);
		Assert.True(sound.inGameMusic.isPlaying);
		host.Press(KeyCode.J);
		Assert.Single(sound.weaponShoot.played);
		host.Click("OnSoundButtonClick");
		Assert.True(UIManager.isSoundEffectsEnabled);
		Assert.Same(hud.soundSprites[0], hud.soundButton.sprite);

		host.Click("OnMusicButtonClick");
		Assert.False(UIManager.isMusicEnabled);
		Assert.Same(hud.musicSprites[1], hud.musicButton.sprite);
		Assert.False(sound.inGameMusic.isPlaying);
		host.Click("OnMusicButtonClick");
		Assert.True(UIManager.isMusicEnabled);
		Assert.Same(hud.musicSprites[0], hud.musicButton.sprite);
		Assert.True(sound.inGameMusic.isPlaying);
		NoExceptions();
	}

	[Fact]
	public void PlayerKilledByAnEnemyLosesInputCountsADeathAndRespawnsAtItsSpawnPoint() {
		Arena();
		Player p = P1;
		Vector3 spawn = PlayerCollection.Instance.respawnList[0].position;
		host.Wait(1.5f);
		host.Hold(KeyCode.D, 0.3f);
		host.Wait(0.1f);
		p.killPlayerByEnemy();
		Assert.True(p.isDead && !p.inputEnabled && !p.collider.enabled);
		Assert.Equal(1, p.deaths);
		Vector3 at = p.transform.position;
		host.Hold(KeyCode.A, 0.3f);
		Assert.Equal(at, p.transform.position);
		host.Wait(5 - 0.35f - 0.1f);
		Assert.True(p.isDead);
		host.Wait(0.2f);
		Assert.False(p.isDead);
		Assert.True(p.inputEnabled && p.collider.enabled && p.isProtected);
		Assert.Equal(spawn, p.transform.position);
		// Protected just after respawning: a second kill does nothing.
		p.killPlayerByEnemy();
		Assert.Equal(1, p.deaths);
		host.Hold(KeyCode.A, 0.2f);
		Assert.True(p.transform.position.x < spawn.x);
		NoExceptions();
	}
}
