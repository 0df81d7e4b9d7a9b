/*
 * Spawns coin prefabs as children of this singleton at a fixed height, plays a drop sound and
 * tosses each coin with an impulse.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour {

	private static CoinManager _instance = null;
	public static CoinManager Instance { get { return _instance;} }

	public GameObject coinPrefab;

	private void Awake() {
		_instance = this;
	}

	private void Start() {
	}

	private void Update() {
	}
	
	private void OnDestroy() {
		_instance = null;
	}

	public void createCoin(Vector3 position, Vector3 direction) {
		position.y = 1f;
		GameObject g = (GameObject)Instantiate(coinPrefab, position, Quaternion.identity);
		g.transform.parent = transform;
		SoundManager.Instance.playCoinDroppingSpawn();
		// The impulse is 6 up plus twice the direction; direction (1,0,0) gives (2,6,0).
		g.rigidbody.AddForce(Vector3.up * 6f + direction * 2f, ForceMode.Impulse);
	}
	
}
