/*
 * Base behaviour for pooled enemies. activate moves an inactive enemy to a spawn point, adds it to
 * the shared static counters and starts a spawn phase with colliders off and a kinematic body.
 * Update runs down the spawn timer and then calls finishActivate, which enables colliders and
 * physics and adds the enemy to WaveManager.activeEnemies. kill undoes the counts, plays a sound,
 * hides the enemy and enters Dead, and Update deactivates the GameObject after a short delay so
 * the pool can reuse it. FixedUpdate measures speed, and LateUpdate keeps the model upright and
 * mirrored by direction.
 */
using UnityEngine;

public enum EnemyType
{
	/// <summary>
	/// Horse sets None as its type, and the counters in activate and kill treat None as the horse
	/// case; Normal and Gnome fall through both switches without touching any counter.
	/// </summary>
	None,
	Normal,
	Lamp,
	Fan,
	Gnome
}

public enum EnemyAction
{
	DoNothing,
	Spawn,
	Move,
	Dead
}

public class Enemy : MonoBehaviour {
	/// <summary>
	/// These counters are shared by every enemy and reset by EnemyManager.reset; the decrements in
	/// kill are guarded so they never drop below zero.
	/// </summary>
	static public int totalEnemiesAlive;
	static public int totalCreated;
	static public int totalHorseAlive;
	static public int totalLampAlive;
	static public int totalFanAlive;
	/// <summary>
	/// A skip count is the number of activations since that type last spawned; EnemyManager forces
	/// a type once its count passes 3.
	/// </summary>
	static public int totalHorseSkipped;
	static public int totalLampSkipped;
	static public int totalFanSkipped;

	/// <summary>
	/// Each activation of any enemy lowers every positive cooldown by one and zeroes that type's
	/// skip count. After reset, lamp is 1 and fan is 2, so lamps can first be picked on the second
	/// spawn and fans on the third.
	/// </summary>
	static public int horseCooldown;
	static public int lampCooldown;
	static public int fanCooldown;

	[HideInInspector]
	public EnemyAction currentAction;
	protected float currentVelocity;

	public Material[] materials;
	public GameObject shadow;
	public Transform modelTransform;

	public Collider enemyCollider;
	private Collider enemyCollider2;

	[HideInInspector]
	public EnemyType currentType;


	protected Vector3 lastPosition = Vector3.zero;
	protected Vector3 movementDirection = Vector3.forward;
	/// <summary>
	/// activate copies spawnTimer into elapsedSpawnTimer, so the initial 1.5 is overwritten before
	/// any spawn phase runs.
	/// </summary>
	protected float spawnTimer = 3.2f;		// The time the enemy spends showing the spawn animation
	protected float elapsedSpawnTimer = 1.5f;
	/// <summary>
	/// This is the delay between kill and deactivation; Update restores it to 0.4 before hiding the
	/// object, so the next death starts with the full delay.
	/// </summary>
	protected float deathFeedbackTimer = 0.4f;

	/// <summary>
	/// The first enemy that touches ClothMountain clears this static flag, so the tutorial plays
	/// only once while it stays false.
	/// </summary>
	static public bool runSusieTutorial = true;

	private bool isRunning;

	protected float invulTimer;
	[HideInInspector]
	public bool isInvul { get { return invulTimer > 0; } }

	protected virtual void Awake(){

	}

	protected virtual void Start(){
		// When the enemy has a shield, it has 2 colliders. This class assumes that the first component is the shield collider
		Collider[] allColliders = enemyCollider.GetComponents<Collider>();
		if (allColliders != null && allColliders.Length > 1){
			enemyCollider = allColliders[0];
			enemyCollider2 = allColliders[1];
		}
		// Colliders stay off until finishActivate, so a pooled or spawning enemy cannot be hit.
		enemyCollider.enabled = false;
		if (enemyCollider2 != null){
			enemyCollider2.enabled = false;
		}
	}

	protected virtual void Update(){
		// update invulnerability times
		if (invulTimer > 0){
			invulTimer -= Time.deltaTime;
		}

		if (currentAction == EnemyAction.Spawn){
			// When the countdown reaches zero, finishActivate runs. The Fan and Horse overrides
			// change currentAction, so it runs only once per spawn.
			if (elapsedSpawnTimer > 0){
				elapsedSpawnTimer -= Time.deltaTime;
			}else{
				finishActivate();
			}
		}
		else if (currentAction == EnemyAction.Dead){
			// After the delay, deactivating the object makes activeInHierarchy false, which is
			// what the pool search in EnemyManager looks for.
			if (deathFeedbackTimer > 0){
				deathFeedbackTimer -= Time.deltaTime;
			}else{
				deathFeedbackTimer = 0.4f;
				gameObject.SetActive(false);
			}
		}
	}


	protected virtual void FixedUpdate(){
		// update velocity
		float distance = Vector3.Distance(transform.position, lastPosition);
		lastPosition = transform.position;
		currentVelocity = distance / Time.deltaTime;
		bool newRunning = currentVelocity > 0.1f;
		if (newRunning != isRunning) {
			isRunning = newRunning;
		}
	}


	protected virtual void LateUpdate(){
		// update visuals
		shadow.transform.eulerAngles = new Vector3(0,0,0);
		modelTransform.eulerAngles = new Vector3(0,0,0);
		// The x scale is 1 when moving left and -1 otherwise, and _Invert on each material follows
		// the same sign; Fan and Horse reapply both with the opposite sign.
		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? 1 : -1, 1, 1);
		for(int i = 0; i < materials.Length; i++){
			materials[i].SetFloat("_Invert", movementDirection.x < 0 ? 1 : -1);
		}
	}


	protected virtual void OnCollisionEnter(Collision collision){
		if (collision.collider.CompareTag("Player")){
			// This expects the Player-tagged collider's rigidbody to carry the Player component.
			// The push points from the enemy's centre to the player and passes the enemy type
			// along.
			Player player = collision.rigidbody.GetComponent<Player>();
			if (!player.isDead){
				Vector3 pushDirection = player.transform.position - transform.position;
				player.pushPlayer(pushDirection.normalized, currentType);
			}
		}
	}


	protected virtual void OnCollisionStay(Collision collision){
		if (collision.collider.CompareTag("ClothMountain") && runSusieTutorial){
			runSusieTutorial = false;
			TutorialManager.Instance.playReachSusieTutorial();
		}
	}

	public virtual void activate(Vector3 enemyPosition){
		lastPosition = transform.position;

		totalEnemiesAlive++;
		totalCreated++;
		if (horseCooldown > 0) {
			totalHorseSkipped = 0;
			horseCooldown--;
		}
		if (lampCooldown > 0) {
			totalLampSkipped = 0;
			lampCooldown--;
		}
		if (fanCooldown > 0) {
			totalFanSkipped = 0;
			fanCooldown--;
		}
		// The spawned type zeroes its own skip count and raises the others. For example, if
		// lampSkipped is 3, a horse spawn raises it to 4, which makes the next generateEnemy call
		// force a lamp if one is allowed.
		switch (currentType) {
			case EnemyType.None: {
				totalHorseAlive++;
				totalHorseSkipped = 0;
				totalLampSkipped++;
				totalFanSkipped++;
				break;
			}
			case EnemyType.Lamp: {
				totalLampAlive++;
				totalHorseSkipped++;
				totalLampSkipped = 0;
				totalFanSkipped++;
				break;
			}
			case EnemyType.Fan: {
				totalFanAlive++;
				totalHorseSkipped++;
				totalLampSkipped++;
				totalFanSkipped = 0;
				break;
			}
		}
		transform.position = enemyPosition;
		currentAction = EnemyAction.Spawn;
		elapsedSpawnTimer = spawnTimer;
		// A kinematic body with no gravity keeps the enemy fixed at the door while the spawn
		// animation plays.
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		shadow.SetActive(true);
		enemyCollider.enabled = false;
		if (enemyCollider2 != null) {
			enemyCollider2.enabled = false;
		}
		modelTransform.gameObject.SetActive(true);
		gameObject.SetActive(true);

		// Check which direction the enemy should go
		if (enemyPosition.x < 0) {
			movementDirection = Vector3.right;
			transform.forward = Vector3.forward; 
		} else {
			movementDirection = Vector3.left;
			transform.forward = Vector3.back; 
		}
		shadow.transform.eulerAngles = new Vector3(0,0,0);
		modelTransform.eulerAngles = new Vector3(0,0,0);
		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? 1 : -1, 1, 1);
	}
	protected virtual void finishActivate(){
		elapsedSpawnTimer = spawnTimer;
		shadow.SetActive(true);
		enemyCollider.enabled = true;
		if (enemyCollider2 != null){
			enemyCollider2.enabled = true;
		}
		modelTransform.gameObject.SetActive(true);
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		WaveManager.activeEnemies.Add(this);
		// The tutorial runs only when totalCreated is 1, meaning this is the first activation
		// counted by that static.
		if (totalCreated == 1){
			TutorialManager.Instance.playKillEnemyTutorial(this);
		}
	}

	public void kill(bool generateCoin){
		if (!isInvul){
			// These guards keep each counter at zero or above even if it is already zero.
			if (totalEnemiesAlive > 0){
				totalEnemiesAlive--;
			}
			switch (currentType) {
				case EnemyType.None: {
					if (totalHorseAlive > 0){
						totalHorseAlive--;
					}
					SoundManager.Instance.playHourseKilled();
					break;
				}
				case EnemyType.Lamp: {
					if (totalLampAlive > 0){
						totalLampAlive--;
					}
					SoundManager.Instance.playLampKilled();
					break;
				}
				case EnemyType.Fan: {
					if (totalFanAlive > 0){
						totalFanAlive--;
					}
					SoundManager.Instance.playFanKilled();
					break;
				}
			}
			// Deactivate enemy
			currentAction = EnemyAction.Dead;
			shadow.SetActive(false);
			enemyCollider.enabled = false;
			if (enemyCollider2 != null){
				enemyCollider2.enabled = false;
			}
			modelTransform.gameObject.SetActive(false);

			// With generateCoin false, the enemy is removed without a coin or particles, but the
			// death sound still plays.
			if (generateCoin) {
				// generate coin
				CoinManager.Instance.createCoin(transform.position, transform.forward);
				// generate Feedback
				ParticleManager.Instance.playEnemyDead(transform.position, transform.forward);
			}
			// remove from active enemy list
			WaveManager.activeEnemies.Remove(this);
		}
	}


	/// <summary>
	/// The parameterless overload always grants a coin, and subclasses override it to add behaviour
	/// after the kill.
	/// </summary>
	public virtual void kill(){
		kill(true);
	}

	public virtual void pause(){
	}
	public virtual void resume(){
	}

	/// <summary>
	/// This returns the signed angle in degrees from A to B on the XZ plane, using atan2(x, z)
	/// headings wrapped into -180..180 by DeltaAngle. For example, forward to right gives 90; y is
	/// ignored.
	/// </summary>
	protected float angleDifference(Vector3 vectorA, Vector3 vectorB){
		float headingA = Mathf.Atan2(vectorA.x, vectorA.z) * Mathf.Rad2Deg;
		float headingB = Mathf.Atan2(vectorB.x, vectorB.z) * Mathf.Rad2Deg;
		float delta = Mathf.DeltaAngle(headingA, headingB);
		return delta;
	}
}
