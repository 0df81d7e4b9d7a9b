/*
 * Builds the menu levels from code: the main menu, the credits and the player selection. Each
 * starts with Holder and MainCamera, then makes a canvas and a UI object whose fields are pointed
 * at newly made children. Every level here builds its own SoundManager and TransitionManager
 * prefabs. The game level in Singleplayer reuses the prefab builders and InputFor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu levels and the manager prefabs that every level keeps at hand.
/// </summary>
public static partial class Scenes {
	/// <summary>
	/// Names of the AudioSources that loop. SoundManagerPrefab compares each source's object name
	/// exactly, so menuLoop2 loops and weaponHitWall does not.
	/// </summary>
	static readonly string[] music = { "inGameMusic", "menuLoop1", "menuLoop2", "menuLoopTransition" };

	public static GameObject SoundManagerPrefab() {
		SoundManager sound = Fill(Add<SoundManager>("SoundManager", prefabs));
		sound.weaponHitWall = Many<AudioSource>("weaponHitWall", sound.transform, 3);
		// Passing true includes sources on inactive children, so every source under the manager,
		// the three wall-hit ones included, gets these settings.
		foreach (AudioSource source in sound.GetComponentsInChildren<AudioSource>(true)) {
			source.playOnAwake = false;
			// A source that already has a clip keeps it; one without gets an empty clip named
			// after the source.
			source.clip = source.clip ?? new AudioClip { name = source.name };
			source.loop = System.Array.IndexOf(music, source.name) >= 0;
		}
		return sound.gameObject;
	}

	/// <summary>The transition lava: its exit clip, on real time as play may be frozen, ends by deactivating it, as the real clip does.</summary>
	public static GameObject TransitionPrefab() {
		TransitionManager transition = Add<TransitionManager>("TransitionManager", prefabs);
		transition.lavaAnimator = Add<Animator>("TransitionLava", transition.transform, false);
		transition.lavaAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
		transition.lavaAnimator.gameObject.AddComponent<EnableObject>();
		Clip(transition.lavaAnimator, "exit", 0.8f, "deactivate");
		return transition.gameObject;
	}

	public static GameObject LocalizationPrefab() {
		LocalizationManager localization = Add<LocalizationManager>("LocalizationManager", prefabs);
		localization.fontList = new[] { new Font("MainFont") };
		return Fill(localization).gameObject;
	}

	public static GameObject AchievementPrefab() {
		return Add<AchievementManager>("AchievementManager", prefabs).gameObject;
	}

	/// <summary>
	/// Returns the added InputManager so a caller can keep it, as Credits does; player-one objects
	/// use index One, P2's selector Two.
	/// </summary>
	static InputManager InputFor(GameObject go, InputIndex index) {
		InputManager input = go.AddComponent<InputManager>();
		input.index = index;
		return input;
	}

	static void MainMenu() {
		Holder();
		MainCamera();
		Transform canvas = Obj("Canvas").transform;
		GameObject ui = Obj("MainMenuUI");
		InputFor(ui, InputIndex.One);
		MainMenuUI menu = ui.AddComponent<MainMenuUI>();
		menu.transitionPrefab = TransitionPrefab();
		menu.soundManager = SoundManagerPrefab();
		menu.localizationManager = LocalizationPrefab();
		menu.eventSystem = Add<EventSystem>("EventSystem");
		menu.singleplayerBestScore = Label("SingleplayerBestScore", canvas);
		menu.multiplayerBestScore = Label("MultiplayerBestScore", canvas);
		menu.menuButtons = new[] {
			UIButton("PlayButton", canvas, menu.playButtonClick, "Play"),
			UIButton("CreditsButton", canvas, menu.creditsButtonClick, "Credits")
		};
		// These three are set by field name through reflection. GetField finds only public
		// instance fields, so a misspelt or non-public name gives null and SetValue throws; the
		// names, mouthtAnimator included, must match exactly.
		foreach (string name in new[] { "eyeLeftAnimator", "eyeRightAnimator", "mouthtAnimator" })
			typeof(MainMenuUI).GetField(name).SetValue(menu, Add<Animator>(name, canvas, false));
		Fill(menu);
		// Nothing above sets these six, so each must be non-null after Fill or this loop throws.
		foreach (Animator animator in new[] { menu.creditsAnimator, menu.posterAnimator, menu.bestBoardAnimator, menu.logoAnimator, menu.wallAnimator, menu.switchAnimator })
			animator.enabled = false;
	}

	static void Credits() {
		Holder();
		MainCamera();
		Transform canvas = Obj("Canvas").transform;
		GameObject ui = Obj("CreditsUI");
		CreditsUI credits = ui.AddComponent<CreditsUI>();
		credits.input = InputFor(ui, InputIndex.One);
		credits.transitionPrefab = TransitionPrefab();
		credits.soundManager = SoundManagerPrefab();
		Label("CreditsText", canvas, "", "CreditsText");
		UIButton("BackButton", canvas, credits.BackButtonClick, "Back");
	}

	static void PlayerSelection() {
		Holder();
		MainCamera();
		Transform canvas = Obj("Canvas").transform;
		PlayerSelectionUI selection = Add<PlayerSelectionUI>("PlayerSelectionUI");
		selection.transitionPrefab = TransitionPrefab();
		selection.soundManager = SoundManagerPrefab();
		selection.achievementPrefab = AchievementPrefab();
		selection.playerP2 = Add<Animator>("PlayerP2", canvas, false);
		selection.playerP2Disabled = Add<Animator>("PlayerP2Disabled", canvas);
		selection.p1Selector = Selector("P1Selector", canvas, InputIndex.One);
		// P2's carousel, with its lock labels, is part of P2's panel.
		selection.p2Selector = Selector("P2Selector", canvas, InputIndex.Two, selection.playerP2.transform);
		// Only the selector script is disabled; its InputManager with index Two stays on, and
		// inputP1 and inputP2 are the components InputFor added in Selector.
		selection.p2Selector.enabled = false;
		selection.inputP1 = selection.p1Selector.GetComponent<InputManager>();
		selection.inputP2 = selection.p2Selector.GetComponent<InputManager>();
		selection.pressStart = Obj("PressStart", canvas, false);
		selection.avatarError = Label("AvatarError", canvas);
		selection.avatarError.gameObject.SetActive(false);
	}

	static PlayerSelector Selector(string name, Transform parent, InputIndex index, Transform panel = null) {
		GameObject go = Obj(name, parent);
		Transform carousel = panel ?? go.transform;
		InputFor(go, index);
		PlayerSelector selector = go.AddComponent<PlayerSelector>();
		selector.playersFadeAnimators = Many<Animator>("Fade", carousel, 6);
		selector.playersImages = Many<Image>("Avatar", carousel, 6);
		// Assumes Many made six avatars; they get sprites Avatar0 to Avatar5, matching the six
		// player prefabs built from PlayerType 0 to 5.
		for (int i = 0; i < 6; i++) selector.playersImages[i].sprite = (Sprite)Asset(typeof(Sprite), "Avatar" + i);
		selector.disabledUGSprites = Sprites("Disabled", 6);
		selector.playersLocks = new Text[4];
		// The labels take the selector name's first two letters: P1Selector gives P1Progress0 to
		// P1Progress3, each under its own Lock0 to Lock3 object on the carousel.
		for (int i = 0; i < 4; i++) selector.playersLocks[i] = Label(name.Substring(0, 2) + "Progress" + i, Obj("Lock" + i, carousel, false).transform);
		return Fill(selector);
	}
}
