/*
 * Keeps a fixed pool of tentacle objects built in Start, all starting inactive. activateTentacle
 * samples random floor positions until one is clear of the layerMask colliders and then activates
 * the first free tentacle there. getClosestTentacle scans the active ones, and reset deactivates
 * all of them.
 */
using UnityEngine;

public class TentacleManager : MonoBehaviour {

	public LayerMask layerMask;
	public GameObject tentaclePrefab;
	/// <summary>
	/// Sets the pool size in Start; no more than this many tentacles can be active at once.
	/// </summary>
	public int quantity = 4;
	private float tentacleTimer;
	private Tentacle[] tentaclePool;
	
	private static TentacleManager _instance = null;
	public static TentacleManager Instance {
		get{
			return _instance;		
		}
	}
	
	void Awake() {
		_instance = this;
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	void Start () {
		tentaclePool = new Tentacle[quantity];
		for (int i=0; i<quantity; i++) {
			GameObject tentaGo = (GameObject)Instantiate(tentaclePrefab,Vector3.zero, Quaternion.identity);
			tentaGo.transform.parent = transform;
			tentaclePool[i] = tentaGo.GetComponent<Tentacle>();
			// Deactivated at creation, so every pool slot starts free.
			tentaclePool[i].deactivate();
		}
	}
	
	void Update () {
	}
	
	private void activateTentacle(Vector3 position) {
		for (int i=0; i<tentaclePool.Length; i++) {
			// Uses the first inactive tentacle; when all are active, the call does nothing.
			if (!tentaclePool[i].gameObject.activeInHierarchy) {
				tentaclePool[i].activate(position);
				break;
			}
		}
	}
	
	public void activateTentacle() {
		float tries = 0;
		Vector3 position = Vector3.zero;
		bool isOccupied = true;
		do {
			// X is within ±7. Z falls in one of two bands with equal odds, 4 to 9 or -5 to -10, so
			// the middle strip is never used.
			position.x = Random.Range(-7f,7f);
			if (Random.Range(0f, 100f) > 50) {
				position.z = Random.Range(4f,9f);
			}
			else {
				position.z = Random.Range(-5f,-10f);
			}
			// The spot is rejected if any collider on layerMask lies within 2.5 units.
			isOccupied = Physics.CheckSphere(position, 2.5f, layerMask);
			tries++;
		} while ( isOccupied && tries < 2000);
		// After 2000 failed tries the request is dropped without spawning anything.
		if (!isOccupied) {
			activateTentacle(position);
		}			
	}
	
	/// <summary>
	/// Returns false, with closest set to zero, when no tentacle is active.
	/// </summary>
	public bool getClosestTentacle(Vector3 position, out Vector3 closest) {
		bool detected = false;
		closest = Vector3.zero;
		float min = Mathf.Infinity;
		for (int i=0; i<tentaclePool.Length; i++) {
			if (tentaclePool[i].gameObject.activeInHierarchy) {
				float dist = Vector3.Distance(position, tentaclePool[i].transform.position);
				if (dist < min) {
					min = dist;
					closest = tentaclePool[i].transform.position;
					detected = true;
				}
			}
		}
		return detected;
	}
	
	public void reset() {
		for (int i=0; i<tentaclePool.Length; i++) {
			tentaclePool[i].deactivate();
		}
	}
}
