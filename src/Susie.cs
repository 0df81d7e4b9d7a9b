/*
 * Tracks Susie's three lives: each enemy collision kills the enemy, plays damage feedback and
 * takes a life, and Update hides her at zero until reset. A random 30 to 50 second timer also
 * makes her act scared and scream.
 */
using UnityEngine;

public class Susie : MonoBehaviour {

	private static Susie _instance = null;
	public static Susie Instance { get { return _instance;} }

	[HideInInspector]
	public int life = 3;
	public Animator susieAnimator;

	private float elapsedTimerScary;

	private void Awake() {
		_instance = this;
	}

	private void OnDestroy() {
		_instance = null;
	}

	private void Start () {
		elapsedTimerScary = Random.Range(30f, 50f);
	}

	private void Update () {
		if(elapsedTimerScary > 0) {
			elapsedTimerScary -= Time.deltaTime;
			if(elapsedTimerScary <= 0) {
				elapsedTimerScary = Random.Range(30f, 50f);
				susieAnimator.SetTrigger("isScared");
				SoundManager.Instance.playSusieScreaming();
			}
		}

		if(life <= 0) {
			gameObject.SetActive(false);
		}
	}

	private void OnCollisionEnter(Collision collision) {
		if(collision.collider.CompareTag("Enemy")) {
			Enemy enemy = collision.rigidbody.GetComponent<Enemy>();
			enemy.kill(false);
			// The UI gets the life value from before the decrement: at 3 lives it receives 3, then
			// life becomes 2.
			SingleplayerUI.Instance.onSusieLifeChanged(life);
			ParticleManager.Instance.playSusieTakingDamage(transform.position);
			SoundManager.Instance.playSusieTakingDamage();
			susieAnimator.SetTrigger("takingDamage");
			
			life--;
		}
	}

	public void reset() {
		life = 3;
		gameObject.SetActive(true);
	}
}
