/*
 * Shows combo feedback: the simple combo activates the tiger with side particles, the multiple
 * combo activates the hands, thumbs and head with a swinging head tween, and both arm a shared
 * countdown. When that countdown crosses zero in Update, the animators get a hide trigger and the
 * particles stop. Floating kill-count texts come from a pool of eight ComboText objects built in
 * Start.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour {

	private static ComboManager _instance = null;
	public static ComboManager Instance { get { return _instance; } }

	public Animator tiger;
	public Animator tigerHands;
	public Animator thumbsUp;
	public Animator thumbsDown;
	public Animator UGHead;
	public ParticleSystem comboParticleLeft;
	public ParticleSystem comboParticleRight;

	public RectTransform comboTextIndicatorPrefab;
	[HideInInspector]
	public ComboText[] comboPool;

	public RectTransform comboPoolParent;

	/// <summary>
	/// Shared by both combos and hideCombo; each call overwrites it rather than adding time, and
	/// Update acts only when it falls from above zero to zero or below.
	/// </summary>
	private float timerDeactivateCombo;

	private void Awake() {
		_instance = this;
	}

	private void OnDestroy() {
		_instance = null;
	}
	private void Start() {
		int size = 8;

		comboPool = new ComboText[size];
		for(int i=0; i < size; ++i) {
			RectTransform rectTransform = (RectTransform) GameObject.Instantiate(comboTextIndicatorPrefab, Vector3.zero, Quaternion.identity);
			rectTransform.SetParent(comboPoolParent, false);
			comboPool[i] = rectTransform.GetComponent<ComboText>();
			comboPool[i].gameObject.SetActive(false);
		}
	}

	private void Update() {
		if(timerDeactivateCombo > 0f) {
			timerDeactivateCombo -= Time.deltaTime;
			if(timerDeactivateCombo <= 0) {
				tiger.SetTrigger("hide");
				// The hands, thumbs and head are told to hide only when the multiple combo is
				// showing.
				if(tigerHands.gameObject.activeInHierarchy) {
					tigerHands.SetTrigger("hide");
					thumbsUp.SetTrigger("hide");
					thumbsDown.SetTrigger("hide");
					UGHead.SetTrigger("hide");
				}
				comboParticleLeft.Stop();
				comboParticleRight.Stop();
			}
		}
	}

	public void doSimpleCombo() {
		if(!tiger.gameObject.activeInHierarchy) {
			tiger.gameObject.SetActive(true);
			comboParticleLeft.Play();
			comboParticleRight.Play();
			timerDeactivateCombo = 2f;
			SoundManager.Instance.playTigerComboFeedback();
		}
	}

	public void doMultipleCombo() {
		if(!tigerHands.gameObject.activeInHierarchy) {
			tigerHands.gameObject.SetActive(true);
			thumbsUp.gameObject.SetActive(true);
			thumbsDown.gameObject.SetActive(true);
			UGHead.gameObject.SetActive(true);
			timerDeactivateCombo = 4f;

			float initialRotation;
			CustomTweenRotation customTweenRotation = UGHead.GetComponent<CustomTweenRotation>();
			// The tween is set up only the first time; later calls reuse whatever component the
			// head already has. Example: a head at z 10 swings between 6 and 14 degrees.
			if(customTweenRotation == null) {
				initialRotation = UGHead.transform.rotation.eulerAngles.z;
				CustomTweenRotation tweenRotation = CustomTweenRotation.Begin(UGHead.gameObject, 0.3f, Quaternion.identity);
				tweenRotation.from = new Vector3(0, 0, initialRotation - 4f);
				tweenRotation.to = new Vector3(0, 0, initialRotation + 4f);
				tweenRotation.delay = 0.3f;
			}
			SoundManager.Instance.playCrowdComboFeedback();
		}
	}

	public void hideCombo() {
		timerDeactivateCombo = 0.5f;
	}

	public void createTextCombo(int kills, Vector3 position) {
		for(int i=0; i < comboPool.Length; ++i) {
			// The first free text is reused; if all eight are active, the request is dropped.
			if(!comboPool[i].gameObject.activeInHierarchy) {
				comboPool[i].activate(kills, position);
				break;
			}
		}
	}
}
