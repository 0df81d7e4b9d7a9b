/*
 * Singleton that pools enemies and schedules their spawns. Awake creates and deactivates
 * numberOfEnemies[0..2] horses, lamps and fans from the matching enemyPrefab entries. While time
 * is running, Update counts enemyTimer down, and generateEnemy spawns at most one enemy per call
 * at a random door: a fan first, then a lamp, otherwise a horse. Those choices depend on Enemy's
 * static cooldowns, alive counts and skip counts. reset restores those statics, the spawn pacing
 * and the pools for a new run.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {
	private static EnemyManager _instance = null;

	public static EnemyManager Instance
	{
		get { return _instance; }
	}


	public GameObject[] enemyPrefab;
	public Transform[] enemyDoors;
	/// <summary>
	/// Awake reads indices 0–2 whenever this array is non-empty, so it needs at least three
	/// entries, and enemyPrefab needs the same three.
	/// </summary>
	public int[] numberOfEnemies = new int[5];

	private Horse[] horsePool;
	private Lamp[] lampPool;
	private Fan[] fanPool;

	/// <summary>
	/// This list is created in Start, cleared by reset and set to null in OnDestroy.
	/// </summary>
	public static BetterList<Enemy> activeEnemies;

	private float enemyTimer;
	private float enemyDelay = 6;
	private int currentEnemy;

	/// <summary>
	/// -1 matches no door, so the first pick is unrestricted.
	/// </summary>
	private int lastDoor = -1;
	private int maxEnemies = 10;

	void Awake(){
		_instance = this;
		if (numberOfEnemies.Length > 0){
			horsePool = new Horse[numberOfEnemies[0]];
			for(int i = 0; i < numberOfEnemies[0]; i++){
				// create Enemy
				horsePool[i] = ((GameObject)Instantiate(enemyPrefab[0], new Vector3(0,0,0), Quaternion.identity)).GetComponent<Horse>();
				horsePool[i].transform.parent = transform;
				horsePool[i].gameObject.SetActive(false);
			}

			lampPool = new Lamp[numberOfEnemies[1]];
			for(int i = 0; i < numberOfEnemies[1]; i++){
				// create Enemy
				lampPool[i] = ((GameObject)Instantiate(enemyPrefab[1], new Vector3(0,0,0), Quaternion.identity)).GetComponent<Lamp>();
				lampPool[i].transform.parent = transform;
				lampPool[i].gameObject.SetActive(false);
			}

			fanPool = new Fan[numberOfEnemies[2]];
			for(int i = 0; i < numberOfEnemies[2]; i++){
				// create Enemy
				fanPool[i] = ((GameObject)Instantiate(enemyPrefab[2], new Vector3(0,0,0), Quaternion.identity)).GetComponent<Fan>();
				fanPool[i].transform.parent = transform;
				fanPool[i].gameObject.SetActive(false);
			}
		}
	}

	void OnDestroy(){
		_instance = null;
		activeEnemies = null;
	}

	void Start () {
		activeEnemies = new BetterList<Enemy>();
	}

	void Update(){
		// A timeScale of 0 freezes the spawn countdown.
		if (Time.timeScale > 0){
			// generate enemy
			if (enemyTimer > 0){
				enemyTimer -= Time.deltaTime;
			}
			// Once the timer hits zero, generateEnemy runs every frame. At maxEnemies it does not
			// reset the timer, so it retries each frame until an enemy dies.
			if (enemyTimer <= 0){
				generateEnemy();
			}
		}
	}

	/// <summary>
	/// Draws until the door differs from the previous pick of any type. Once a door has been
	/// chosen, length must be at least 2, because with a single door equal to lastDoor the loop
	/// never exits.
	/// </summary>
	private int getNextDoor(int length){
		int selectedDoor;

		do{
			// Randomize a door to spawn the enemy
			selectedDoor = Random.Range(0, length);
		}while(selectedDoor == lastDoor);

		lastDoor = selectedDoor;

		return selectedDoor;
	}
		
	private void generateEnemy(){
		if (Enemy.totalEnemiesAlive < maxEnemies){
			bool hasEnemyInPosition = false;
			// This counts every call that passes the capacity check, whichever type spawns.
			currentEnemy++;
			float chanceToSpawn = 0;

				// A fan needs its cooldown finished and fewer alive than the pool holds. The
				// integer roll 0–99 gives a 30% chance, and more than 3 skips forces the pick.
				// Fans use only doors 0–3.
				if (Enemy.fanCooldown <= 0 && Enemy.totalFanAlive < fanPool.Length && !hasEnemyInPosition){
					chanceToSpawn = Random.Range(0, 100);
					if (chanceToSpawn < 30 || Enemy.totalFanSkipped > 3){
						hasEnemyInPosition = true;
						int selectedDoor = getNextDoor(4);
						Vector3 position = enemyDoors[selectedDoor].position;
						// Search for an enemy to spawn
						for(int i = 0; i < fanPool.Length; i++){
							if (!fanPool[i].gameObject.activeInHierarchy){
								fanPool[i].activate(position);
								break;
							}
						}
					}
				}
				// Lamps are tried only when no fan was chosen, under the same rules but across all
				// six doors.
				if (Enemy.lampCooldown <= 0 && Enemy.totalLampAlive < lampPool.Length && !hasEnemyInPosition){
					chanceToSpawn = Random.Range(0, 100);
					if (chanceToSpawn < 30 || Enemy.totalLampSkipped > 3){
						hasEnemyInPosition = true;
						int selectedDoor = getNextDoor(6);
						Vector3 position = enemyDoors[selectedDoor].position;
						// Search for an enemy to spawn
						for(int i = 0; i < lampPool.Length; i++){
							if (!lampPool[i].gameObject.activeInHierarchy){
								lampPool[i].activate(position);
								break;
							}
						}
					}
				}

				// The horse is the fallback, limited only by free pool slots.
				if (!hasEnemyInPosition){
					// Spawn Horse
					int selectedDoor = getNextDoor(6);
					Vector3 position = enemyDoors[selectedDoor].position;
					// Search for an enemy to spawn
					for(int i = 0; i < horsePool.Length; i++){
						if (!horsePool[i].gameObject.activeInHierarchy){
							horsePool[i].activate(position);
							break;
						}
					}
				}

				// Every tenth call that picked a fan or lamp shortens the delay by 0.5 s (6, 5.5,
				// 5, …) down to a floor of 1.5 s; a tenth call that spawned a horse leaves it
				// unchanged.
				if (currentEnemy % 10 == 0 && hasEnemyInPosition){
					enemyDelay -= 0.5f;
					if (enemyDelay < 1.5f){
						enemyDelay = 1.5f;
					}
				}
			enemyTimer = enemyDelay;
		}
	}

	public void reset(){
		Enemy.totalEnemiesAlive = 0;
		Enemy.totalHorseAlive = 0;
		Enemy.totalLampAlive = 0;
		Enemy.totalFanAlive = 0;
		Enemy.totalHorseSkipped = 0;
		Enemy.totalLampSkipped = 0;
		Enemy.totalFanSkipped = 0;
		Enemy.horseCooldown = 0;
		// With staggered cooldowns, the first spawn is always a horse, lamps become possible from
		// the second and fans from the third.
		Enemy.lampCooldown = 1;
		Enemy.fanCooldown = 2;
		maxEnemies = 10;
		enemyDelay = 6;
		currentEnemy = 0;
		lastDoor = -1;
		// The first spawn of a new run comes 0.5 s after reset.
		enemyTimer = 0.5f;

		if (activeEnemies != null && activeEnemies.size > 0) {
			activeEnemies.Release();
		}

		for(int i = 0; i < numberOfEnemies[0]; i++){
			horsePool[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < numberOfEnemies[1]; i++){
			lampPool[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < numberOfEnemies[2]; i++){
			fanPool[i].gameObject.SetActive(false);
		}
	}
}
