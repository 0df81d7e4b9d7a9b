/*
 * Horse enemy that, after spawning, alternates between a wait (DoNothing) and a 0.6 s dash (Move)
 * toward Susie. During a dash it accelerates with AddForce and is capped at its current speed.
 * finishActivate sets the speed, the wait length and the first wait from the wave index. For the
 * shared counters it uses EnemyType.None.
 */
using UnityEngine;

public class Horse : Enemy {

	public Animator animator;
	public ParticleSystem walkDustParticle;

	private Transform target;
	private float walkTimer;		// the time the enemy spend walking, each "step" is a moving action
	private float waitTimer;		// the time the enemy spend waiting

	private float acceleration = 80f;
	private float velocity = 4f;
	private float minVelocity = 2f;
	private float walkDelay = 0.6f;
	private float waitDelay = 3f;

	protected override void Awake(){
		base.Awake();
		currentType = EnemyType.None;
	}

	protected override void Start(){
		base.Start();
	}

	protected override void Update(){
		base.Update();

		// During spawn both timers are 0, so this loop idles until finishActivate sets waitTimer.
		// When a wait ends, a dash starts with its trigger, dust and sound, and when the dash
		// ends, the wait restarts at waitDelay.
		if (currentAction != EnemyAction.Dead){
			// update waiter
			if (waitTimer > 0){
				waitTimer -= Time.deltaTime;
				if (waitTimer <= 0){
					currentAction = EnemyAction.Move;
					walkTimer = walkDelay;
					animator.SetTrigger("dash");
					walkDustParticle.enableEmission = true;
					SoundManager.Instance.playEnemyWalkHorse();
				}
			}

			// update walk
			if (walkTimer > 0){
				walkTimer -= Time.deltaTime;
				if (walkTimer <= 0){
					currentAction = EnemyAction.DoNothing;
					waitTimer = waitDelay;
					walkDustParticle.enableEmission = false;
				}
			}
		}
	}
	protected override void FixedUpdate(){
		base.FixedUpdate();

		// Move the enemy
		if (currentAction == EnemyAction.Move){
			// update enemy Direction
			movementDirection = (target.position - transform.position).normalized;
			// The horse accelerates at 80 units/s² toward the target, and the clamp below caps its
			// speed at velocity.
			rigidbody.AddForce(movementDirection * acceleration, ForceMode.Acceleration);
			if (rigidbody.velocity.magnitude > velocity){
				rigidbody.velocity = rigidbody.velocity.normalized * velocity;
			}
		}
	}

	protected override void LateUpdate(){
		// update visuals
		base.LateUpdate();

		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? -1 : 1, 1, 1);
		for(int i = 0; i < materials.Length; i++){
			materials[i].SetFloat("_Invert", movementDirection.x < 0 ? -1 : 1);
		}
	}

	void OnTriggerStay(Collider other) {
		if (other.CompareTag("ClothMountain")) {
			// The slowdown to 2 lasts until finishActivate rolls a new speed.
			velocity = minVelocity;
		}
	}

	protected override void OnCollisionStay(Collision collision){
		base.OnCollisionStay(collision);
		if (collision.collider.CompareTag("ClothMountain") && WaveManager.Instance.waveIndex < 7){
			velocity = minVelocity;
		}
	}

	public override void activate (Vector3 enemyPosition){
		target = Susie.Instance.transform;
		walkTimer = 0;
		waitTimer = 0;
		movementDirection = (target.position - transform.position).normalized;
		base.activate (enemyPosition);
		// base.activate replaced movementDirection with left or right, and this mirrors the model
		// by that direction using the horse's sign.
		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? -1 : 1, 1, 1);
	}

	protected override void finishActivate(){
		base.finishActivate();
		movementDirection = (target.position - transform.position).normalized;
		currentAction = EnemyAction.DoNothing;
		// For example, at wave 6 the wait is 2.5 s, the speed rolls 4–5 and the first dash starts
		// after 1 s. In later waves the first wait is shorter than the repeating one.
		if (WaveManager.Instance.waveIndex < 5) {
			waitDelay = 3;
			velocity = Random.Range(3f, 4f);
			waitTimer = waitDelay;
		} else if (WaveManager.Instance.waveIndex < 7) {
			waitDelay = 2.5f;
			velocity = Random.Range(4f, 5f);
			waitTimer = 1;
		} else if (WaveManager.Instance.waveIndex < 10) {
			waitDelay = 2.25f;
			velocity = Random.Range(5.5f, 6.5f);
			waitTimer = 0.75f;
		} else {
			waitDelay = 2f;
			velocity = Random.Range(6.5f, 7.5f);
			waitTimer = 0.75f;
		}
	}

	public override void kill(){
		base.kill();
	}
}
