/*
 * Fires the play trigger on every ghost animator, then fires stop once duration seconds have
 * passed; calling play again restarts the full countdown.
 */
using UnityEngine;

public class GhostsManager : MonoBehaviour {

	private static GhostsManager _instance = null;
	public static GhostsManager Instance { get { return _instance; } }
	public Animator[] ghosts;

	public float duration = 2f;
	private float ghostTimer;

	private void Awake() {
		_instance = this;
	}
	
	private void OnDestroy() {
		_instance = null;
	}

	private void Start() {
	}

	private void Update() {
		if(ghostTimer > 0f) {
			ghostTimer -= Time.deltaTime;
			// Runs once per play, on the frame the timer crosses zero.
			if(ghostTimer <= 0f) {
				for(int i=0; i < ghosts.Length; i++) {
					ghosts[i].SetTrigger("stop");
				}
			}
		}
	}

	public void play() {
		ghostTimer = duration;
		for(int i=0; i < ghosts.Length; i++) {
			ghosts[i].SetTrigger("play");
		}
	}
}
