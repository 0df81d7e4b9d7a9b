/*
 * Spawns one-shot effect prefabs as a singleton: each play method does nothing when its prefab is
 * unassigned, and otherwise instantiates it at a given or fixed position and parents it under this
 * object. That parenting is what lets clear remove every spawned effect at once. The power-up
 * field is the one effect kept in a field, so stopUncleGrandpaPowerUpField can destroy it later.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

	private static ParticleManager _instance = null;
	public static ParticleManager Instance { get { return _instance; } }

	public GameObject enemySpawnLava;	// Enemy spawn effect
	public GameObject enemyExplodeSusie;	// Enemy explode when hit susie
	public GameObject enemyJump;	// Spider jump platform
	public GameObject enemyDead;	// Enemy dead, normal kill
	public GameObject weaponWallHit; // Weapon hit wall effect.
	public GameObject weaponKillEnemy; // Weapon kill an enemy.
	public GameObject weaponLavaSplash; // Weapon hit lava effect.
	public GameObject bellyBagDestroyed;	// Belly bag destroyed.
	public GameObject susieHitEnemy;	// Susie hit an enemy.
	public GameObject susieTakingDamage;	// Susie taking damage.
	public GameObject uncleGrandpaPowerUpReady;	// Grandpa power up ready effect.
	public GameObject uncleGrandpaPowerUpField;	// Grandpa power up field effect.
	/// <summary>
	/// Holds only the most recent field from playUncleGrandpaPowerUpField; a second call replaces
	/// the reference without destroying the earlier object.
	/// </summary>
	private GameObject uncleGrandpaPowerUpFieldInstance;
	public GameObject tentacleSpawn;	// Effect when a tentacle spawn.
	public GameObject pickupCoin;
	public GameObject pickupHeart;

	private void Awake() {
		_instance = this;
	}

	private void Start () {
	}

	private void Update () {
	}

	private void OnDestroy() {
		_instance = null;
	}

	// Clear the transform childrens list.
	public void clear() {
		// Unity's Destroy takes effect at the end of the frame, so children can be destroyed while
		// iterating the transform; the power-up field instance is a child too and is removed here.
		foreach(Transform child in transform) {
			GameObject.Destroy(child.gameObject);
		}
	}

	public void playEnemySpawnLava(Vector3 position, Quaternion rotation) {
		if(enemySpawnLava != null) {
			GameObject g = (GameObject)Instantiate(enemySpawnLava, position, rotation);
			g.transform.parent = transform;
		}
	}

	public void playEnemyExplodeSusie(Vector3 position, Quaternion rotation) {
		if(enemyExplodeSusie != null) {
			GameObject g = (GameObject)Instantiate(enemyExplodeSusie, position, rotation);
			g.transform.parent = transform;
		}
	}

	// Play the effect for spider jump.
	public void playEnemyJump(Vector3 position) {
		if(enemyJump != null) {
			// Fixed offset from the jump point, (0.13, 0.2, -0.62) once the sums are worked out.
			position += new Vector3(0.13f, 0.5f - 0.3f, -0.6f - 0.02f);
			// Quaternion.Euler(-90, 0, 0) turns the effect's local z axis to point up; several
			// effects below use the same rotation.
			GameObject g = (GameObject)Instantiate(enemyJump, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}

	// Play the effect for enemy die.
	public void playEnemyDead(Vector3 position, Vector3 direction) {
		if(enemyDead != null) {
			Debug.DrawLine(position, position + direction * 10f, Color.blue, 10f);
			position.y = 1f;
			GameObject g = (GameObject)Instantiate(enemyDead, position, Quaternion.identity);
			g.transform.parent = transform;
			// Facing direction and then rotating -90 degrees about the local right axis turns the
			// effect's forward axis upward while keeping the heading of direction.
			g.transform.forward = direction;
			g.transform.Rotate(Vector3.right, -90f);
		}
	}

	public void playWeaponWallHit(Vector3 position, Vector3 forward) {
		if(weaponWallHit != null) {
			// Height is forced to 1.3 regardless of the hit point; pickups use 1.75, the lava
			// splash 1.5 and enemy death 1.0.
			position.y = 1.3f;
			GameObject g = (GameObject)Instantiate(weaponWallHit, position, Quaternion.identity);
			g.transform.parent = transform;
			g.transform.forward = forward;
		}
	}

	public void playWeaponKillEnemy(Vector3 position, Quaternion rotation) {
		if(weaponKillEnemy != null) {
			GameObject g = (GameObject)Instantiate(weaponKillEnemy, position, rotation);
			g.transform.parent = transform;
		}
	}

	public void playWeapongLavaSplash(Vector3 position) {
		if(weaponLavaSplash != null) {
			position.y = 1.5f;
			GameObject g = (GameObject)Instantiate(weaponLavaSplash, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}

	public void playBellyBagDestroyed(Vector3 position, Vector3 forward) {
		if(bellyBagDestroyed != null) {
			position.y = 1.3f;
			GameObject g = (GameObject)Instantiate(bellyBagDestroyed, position, Quaternion.identity);
			g.transform.parent = transform;
			g.transform.forward = forward;
		}
	}

	public void playSusieHitEnemy(Vector3 position, Quaternion rotation) {
		if(susieHitEnemy != null) {
			GameObject g = (GameObject)Instantiate(susieHitEnemy, position, rotation);
			g.transform.parent = transform;
		}
	}

	public void playSusieTakingDamage(Vector3 position) {
		if(susieTakingDamage != null) {
			GameObject g = (GameObject)Instantiate(susieTakingDamage, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}

	public void playUncleGrandpaPowerUpReady(Vector3 position, Quaternion rotation) {
		if(uncleGrandpaPowerUpReady != null) {
			GameObject g = (GameObject)Instantiate(uncleGrandpaPowerUpReady, position, rotation);
			g.transform.parent = transform;
		}
	}

	public void playUncleGrandpaPowerUpField() {
		if(uncleGrandpaPowerUpField != null) {
			// Spawned at the fixed world position (0, 5, 0), not at a player.
			uncleGrandpaPowerUpFieldInstance = (GameObject)Instantiate(uncleGrandpaPowerUpField, new Vector3(0, 5f, 0), Quaternion.Euler(-90, 0, 0));
			uncleGrandpaPowerUpFieldInstance.transform.parent = transform;
		}
	}

	public void stopUncleGrandpaPowerUpField() {
		if(uncleGrandpaPowerUpFieldInstance != null) {
			// Unity's null check also treats a destroyed object as null, so once the field is
			// gone, for instance through clear, this does nothing.
			Destroy(uncleGrandpaPowerUpFieldInstance);
		}
	}

	public void playTentacleSpawn(Vector3 position) {
		if(tentacleSpawn != null) {
			GameObject g = (GameObject)Instantiate(tentacleSpawn, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}

	public void playPickupCoin(Vector3 position) {
		if(pickupCoin != null) {
			position.y = 1.75f;
			GameObject g = (GameObject)Instantiate(pickupCoin, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}

	public void playPickupHeart(Vector3 position) {
		if(pickupHeart != null) {
			position.y = 1.75f;
			GameObject g = (GameObject)Instantiate(pickupHeart, position, Quaternion.Euler(-90, 0, 0));
			g.transform.parent = transform;
		}
	}
}
