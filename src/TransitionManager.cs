/*
 * Runs a lava transition and then loads a scene. doTransition shows the lava, starts its sounds
 * and arms a 0.8-second real-time timer, and Update loads the stored level when the timer runs
 * out. exitTransition triggers the exit animation and clears the level.
 */
using UnityEngine;

public class TransitionManager : MonoBehaviour {

	public Animator lavaAnimator;
	
	private float delayStartNewLevel;
	private float lastTime;
	private string newLevel = string.Empty;
	
	private static TransitionManager _instance = null;
	public static TransitionManager Instance {
		get {
			return _instance;
		}
	}
	
	[HideInInspector]
	public bool isInTransition {
		get {
			// Reports a transition in progress whenever the lava object is active.
			return lavaAnimator.gameObject.activeInHierarchy;
		}
	}
	
	void Awake() {
		// Keeps the first instance, and still calls DontDestroyOnLoad on every object that reaches
		// Awake.
		if (_instance == null) {
			_instance = this;
		}	
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	void Start () {
	
	}
	
	void Update () {
		// Uses real time, so the countdown also runs while Time.timeScale is zero.
		float delta = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		if (delayStartNewLevel > 0) {
			delayStartNewLevel -= delta;
			if (delayStartNewLevel <= 0 && !string.IsNullOrEmpty(newLevel)) {
				// Loads only if the level has not been cleared by exitTransition during the delay.
				Application.LoadLevel(newLevel);
			}
		}
	}
	
	public void doTransition(string level) {
		// Calls made while the lava is already showing are ignored.
		if (!lavaAnimator.gameObject.activeInHierarchy) {
			// Resets the clock so that the first delta in Update is not the whole time since the
			// last frame.
			lastTime = Time.realtimeSinceStartup;
			lavaAnimator.gameObject.SetActive(true);
			delayStartNewLevel = 0.8f;
			newLevel = level;
			SoundManager.Instance.playTransitionLavaUp();
			SoundManager.Instance.playTransitionLavaLoop();
		}
	}
	
	public void exitTransition() {
		lavaAnimator.SetTrigger("exit");
		// Clearing the level cancels any load that is still pending.
		newLevel = string.Empty;
		SoundManager.Instance.playTransitionLavaDown();
	}
}
