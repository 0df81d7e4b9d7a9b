/*
 * Drives the menu flow the way a player would, through the host: a fresh start, clicks on named
 * buttons, key presses and set waits. It then checks level names, manager singletons, labels,
 * sounds and the transition state. ToSelection reaches the character selection screen from a fresh
 * start, and Pick presses a key and then waits 0.3 s so the next press is not lost to the repeat
 * delay. The waits are sized so that animations and the lava transition have finished. Shorter
 * waits would catch states mid-transition.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Start, menu Play, credits, selection and the controls tutorial, driven as a player would.</summary>
public class MenuTests : GameTest {
	/// <summary>
	/// Find uses First, so a missing name throws instead of returning null.
	/// </summary>
	static Text Label(string name) { return Find(name).GetComponent<Text>(); }

	/// <summary>
	/// Two seconds for the menu to settle, then Play, then four seconds for the whole lava
	/// transition so the selection screen is in place.
	/// </summary>
	void ToSelection() {
		host.Start();
		host.Wait(2);
		host.Click("playButtonClick");
		host.Wait(4);
	}

	/// <summary>Presses a key, then waits out the carousel's repeat delay.</summary>
	void Pick(KeyCode key) {
		host.Press(key);
		host.Wait(0.3f);
	}

	[Fact]
	public void StartMakesTheManagersShowsBestScoresPlaysMusicAndLoadsTheResourcesLanguage() {
		// The best scores are stored before start so the menu's labels read them on load.
		PlayerPrefs.SetInt("singleplayerBestScore", 42);
		PlayerPrefs.SetInt("multiplayerBestScore", 17);
		host.Start();
		host.Wait(2);
		// Single requires that start creates exactly one of each manager.
		Assert.Single(All<SoundManager>());
		Assert.Single(All<TransitionManager>());
		Assert.Single(All<LocalizationManager>());
		Assert.Equal("42", Label("SingleplayerBestScore").text);
		Assert.Equal("17", Label("MultiplayerBestScore").text);
		Assert.True(SoundManager.Instance.menuLoop1.isPlaying);
		// No copy in the data folder: the file in Resources, where English is the selected one.
		Assert.Contains("Downloaded Data is Empty", LocalizationManager.Instance.progressText.text);
		Assert.Contains("Logo Path is empty!", LocalizationManager.Instance.progressText.text);
		Assert.Equal("English", Localize.currentLanguage);
		Assert.Equal("Play", Label("PlayButton").text);
		Assert.True(LocalizationManager.Instance.events.activeSelf);
	}

	[Fact]
	public void PlayAnimatesPopsTheMonsterAndTheLavaCarriesToSelectionThenExits() {
		host.Start();
		host.Wait(2);
		MainMenuUI menu = One<MainMenuUI>();
		SoundManager sound = SoundManager.Instance;
		host.Click("playButtonClick");
		// A second click in the same frame is ignored, so only one button-press sound plays.
		host.Click("playButtonClick");
		Assert.True(menu.wallAnimator.enabled && menu.logoAnimator.enabled && menu.posterAnimator.enabled);
		Assert.Single(sound.interfaceButtonPress.played);
		Assert.True(sound.menuLoopTransition.isPlaying && !sound.menuLoop1.isPlaying);
		// The monster's mouth and eyes appear only after a delay: hidden right after the click,
		// shown 0.3 s later.
		Assert.False(menu.mouthtAnimator.gameObject.activeSelf);
		host.Wait(0.3f);
		Assert.True(menu.eyeLeftAnimator.gameObject.activeSelf && menu.eyeRightAnimator.gameObject.activeSelf && menu.mouthtAnimator.gameObject.activeSelf);
		// By 1.1 s the lava covers the screen while MainMenu is still loaded. One second later
		// playerSelection has loaded beneath it, and two more seconds end the transition with the
		// exit trigger.
		host.Wait(0.8f);
		Assert.True(TransitionManager.Instance.isInTransition);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		host.Wait(1);
		Assert.Equal("playerSelection", Application.loadedLevelName);
		Assert.True(TransitionManager.Instance.isInTransition);
		host.Wait(2);
		Assert.False(TransitionManager.Instance.isInTransition);
		Assert.Equal("exit", TransitionManager.Instance.lavaAnimator.lastTrigger);
		Assert.True(sound.menuLoop2.isPlaying);
		// The lava-down sound has played once, and its loop has stopped by the end.
		Assert.Single(sound.transitionLavaDown.played);
		Assert.False(sound.transitionLavaLoop.isPlaying);
	}

	[Fact]
	public void CreditsAndBackByButtonAndByCancel() {
		host.Start();
		host.Wait(2);
		host.Click("creditsButtonClick");
		host.Wait(3);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.False(TransitionManager.Instance.isInTransition);
		Assert.Equal(Localize.get("CreditsText"), Label("CreditsText").text);
		host.Click("BackButtonClick");
		host.Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(TransitionManager.Instance.isInTransition);
		host.Click("creditsButtonClick");
		host.Wait(3);
		// The key is named by binding, so the loaded language decides which key cancels.
		host.Press("P01Cancel");
		host.Wait(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(TransitionManager.Instance.isInTransition);
		// One back sound per return: one from the button, one from cancel.
		Assert.Equal(2, SoundManager.Instance.interfaceButtonBack.played.Count);
		Assert.True(SoundManager.Instance.menuLoop1.isPlaying);
		// Coming back to the menu makes no second manager.
		Assert.Single(All<SoundManager>());
		Assert.Single(All<TransitionManager>());
		Assert.Single(All<LocalizationManager>());
	}

	[Fact]
	public void SelectionMovesShowsLocksLetsP2JoinAndLeaveAndCancelsToTheMenu() {
		// ShootTentacles feeds the first lock label, 37/100. The third lock shows 0/200 because
		// nothing stored its progress. With BestScoreChicken set, slot 1's lock panel is hidden.
		PlayerPrefs.SetInt("ShootTentacles", 37);
		PlayerPrefs.SetInt("BestScoreChicken", 1);
		ToSelection();
		PlayerSelectionUI ui = One<PlayerSelectionUI>();
		PlayerSelector p1 = ui.p1Selector;
		Assert.Equal("37/100", p1.playersLocks[0].text);
		Assert.Equal("0/200", p1.playersLocks[2].text);
		Assert.False(p1.playersLocks[1].transform.parent.gameObject.activeSelf);
		Assert.True(ui.pressStart.activeSelf);
		// Two moves right land on Metalhead, which is locked. Its disabled sprite shows, Press
		// Start hides and the locked message appears. One more move reaches Bathing, a free pick,
		// and the error goes away.
		Pick(KeyCode.D);
		Pick(KeyCode.D);
		Assert.Equal(PlayerType.Metalhead, UIManager.playerOneType);
		Assert.Same(p1.disabledUGSprites[2], p1.playersImages[2].sprite);
		Assert.False(ui.pressStart.activeSelf);
		Assert.Equal(Localize.get("CharacterLocked"), ui.avatarError.text);
		Pick(KeyCode.D);
		Assert.Equal(PlayerType.Bathing, UIManager.playerOneType);
		Assert.True(ui.pressStart.activeSelf && !ui.avatarError.gameObject.activeSelf);
		// Right Control makes P2 join on Sitter. Right Alt makes P2 leave, which sets its type
		// back to None, hides its carousel and shows the disabled panel.
		host.Press(KeyCode.RightControl);
		host.Wait(0.2f);
		Assert.Equal(PlayerType.Sitter, UIManager.playerTwoType);
		Assert.True(ui.p2Selector.enabled && ui.playerP2.gameObject.activeSelf && !ui.playerP2Disabled.gameObject.activeSelf);
		host.Press(KeyCode.RightAlt);
		host.Wait(0.2f);
		Assert.Equal(PlayerType.None, UIManager.playerTwoType);
		Assert.True(!ui.p2Selector.enabled && !ui.playerP2.gameObject.activeSelf && ui.playerP2Disabled.gameObject.activeSelf);
		// P2's carousel and its lock labels go with P2's panel.
		Assert.False(ui.p2Selector.playersLocks[0].gameObject.activeInHierarchy);
		host.Press("P01Cancel");
		host.Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SelectionWrapsBothWaysOffsetsP2AndStartsOnlyWithFreeDistinctPicks() {
		ToSelection();
		PlayerSelectionUI ui = One<PlayerSelectionUI>();
		AudioSource wrong = SoundManager.Instance.interfaceButtonWrong;
		// One move left from the start wraps to the last type, ChickenMan, and one move right
		// wraps back to Original.
		Pick(KeyCode.A);
		Assert.Equal(PlayerType.ChickenMan, UIManager.playerOneType);
		Pick(KeyCode.D);
		Assert.Equal(PlayerType.Original, UIManager.playerOneType);
		Pick(KeyCode.RightControl);
		// P2's slot k is type k + 1, and its last slot is Original: the same pick as P1.
		Pick(KeyCode.LeftArrow);
		Assert.Equal(PlayerType.Original, UIManager.playerTwoType);
		Assert.Equal(Localize.get("ChooseDifferentCharacters"), ui.avatarError.text);
		// Leaving and joining again keeps the slot shown, and the type with it.
		Pick(KeyCode.RightAlt);
		Pick(KeyCode.RightControl);
		Assert.Equal(PlayerType.Original, UIManager.playerTwoType);
		// Accept with both players on the same pick is refused with the wrong sound.
		Pick(KeyCode.J);
		Assert.Single(wrong.played);
		// Moving P2 right from its last slot wraps to slot 0, whose type is 0 + 1, Sitter.
		Pick(KeyCode.RightArrow);
		Assert.Equal(PlayerType.Sitter, UIManager.playerTwoType);
		Assert.True(ui.pressStart.activeSelf);
		// Metalhead is locked on P2's slot 1; picked by both, the lock is what is shown.
		Pick(KeyCode.RightArrow);
		Pick(KeyCode.D);
		Pick(KeyCode.D);
		Assert.True(UIManager.playerOneType == PlayerType.Metalhead && UIManager.playerTwoType == PlayerType.Metalhead);
		Assert.Same(ui.p2Selector.disabledUGSprites[1], ui.p2Selector.playersImages[1].sprite);
		Assert.Equal(Localize.get("CharacterLocked"), ui.avatarError.text);
		// Accept on a locked pick is refused as well, and no transition starts.
		Pick(KeyCode.J);
		Assert.Equal(2, wrong.played.Count);
		Assert.False(TransitionManager.Instance.isInTransition);
		// P2 returns to Sitter and P1 returns to Original. The picks are now distinct and free, so
		// accept starts the transition without another wrong sound.
		Pick(KeyCode.LeftArrow);
		Pick(KeyCode.A);
		Pick(KeyCode.A);
		Pick(KeyCode.J);
		Assert.True(TransitionManager.Instance.isInTransition && TutorialUI.isLoadingLevel);
		Assert.Equal(2, wrong.played.Count);
	}

	[Fact]
	public void TheControlsTutorialShowsTheTwoPlayerPanelsAndZqsdAndFreezesPlayUntilAccepted() {
		ToSelection();
		Pick(KeyCode.RightControl);
		// French carries the ZQSD bindings, and the tutorial's keyboard image follows them.
		Localize.setLanguage("French");
		host.Press(KeyCode.J);
		host.Wait(1);
		Assert.Equal("singleplayer", Application.loadedLevelName);
		TutorialUI tutorial = One<TutorialUI>();
		Assert.Same(tutorial.zqsdSprite, tutorial.keyboardImage.sprite);
		// P2 has joined, so the two-player panels show and none of the one-player panels do.
		Assert.True(tutorial.twoPlayersControls.All(c => c.gameObject.activeSelf) && !tutorial.onePlayerControls.Any(c => c.gameObject.activeSelf));
		// Accept counts only once the panels are in.
		host.Press(KeyCode.J);
		// After accept, play stays frozen at a time scale of zero while the tiles show and the
		// fade is paused.
		host.Wait(5);
		Assert.Equal(0, Time.timeScale);
		// The lava leaves on real time, while play is still frozen.
		Assert.False(TransitionManager.Instance.isInTransition);
		Assert.True(tutorial.tilesAnimators.All(t => t.gameObject.activeSelf) && tutorial.fadeAnimator.GetBool("isPaused"));
		// After this press play stays frozen for at least 2.5 s and resumes within the next
		// second. By then the tutorial object is off and the fade is unpaused.
		host.Press(KeyCode.RightControl);
		host.Wait(2.5f);
		Assert.Equal(0, Time.timeScale);
		host.Wait(1);
		Assert.Equal(1, Time.timeScale);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.False(tutorial.fadeAnimator.GetBool("isPaused"));
	}
}
