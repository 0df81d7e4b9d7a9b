/*
 * Fan enemy that, after spawning, moves straight toward Susie with a sideways sine sway, using
 * MovePosition. A push from the player kills a stunned fan. Otherwise it knocks the fan back with
 * decaying speed, then stuns it, and while stunned it wanders randomly for a time that depends on
 * the wave. A fan that leaves the play area is killed. Its trail is cleared on activate and emits
 * only once it starts moving.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class Fan : Enemy {
	public Animator animator;
	public GameObject stunned;
	public Trail fanTrail;

	private Transform target;
	private float stunTimer;
	private float stunWalkTimer;
	/// <summary>
	/// The fan counts as stunned both while knocked back and while the stun timer runs; push kills
	/// it in either state.
	/// </summary>
	public bool isStunned { get { return stunTimer > 0 || isBeingPushed; } }

	private float acceleration = 80f;
	private float velocity = 5f;
	private float minVelocity = 1f;
	private float amplitude = 2f;
	private float frequency = 0.5f;

	private bool isMoving;
	private float stunWalkDelay = 0.25f;
	private float maxVelocity = 13f;

	private bool isBeingPushed;
	private float pushAcceleration = 27.5f;
	private float pushVelocity = 27.5f;
	private Vector3 pushMovementDirection = Vector3.forward;

	public bool isInvulnerable { get { return invulTimer > 0; } }

	protected override void Awake(){
		base.Awake();
		currentType = EnemyType.Fan;
	}

	protected override void Start(){
		base.Start();
		stunned.SetActive(false);
	}

	protected override void Update(){
		base.Update();

		if (stunTimer > 0){
			// While stunned, the fan picks a new random horizontal direction every 0.25 s and
			// drifts at 1.3 units/s (13 × 0.1); the marker hides when the timer runs out.
			if (gameObject.activeInHierarchy){
				stunTimer -= Time.deltaTime;
				stunWalkTimer -= Time.deltaTime;
				if (stunWalkTimer <= 0){
					stunWalkTimer = stunWalkDelay;
					movementDirection = Random.insideUnitSphere;
					movementDirection.y = 0;
					movementDirection.Normalize();
				}
				isMoving = true;
				rigidbody.velocity = movementDirection * maxVelocity * 0.1f;
				if (stunTimer <= 0){
					isMoving = false;
					stunned.SetActive(false);
				}
			}
		}
		// The bounds check runs every frame in every state except Dead.
		checkOutOfScreen();
	}

	protected override void FixedUpdate(){
		base.FixedUpdate();

		if (currentAction == EnemyAction.Move){
			if (!isBeingPushed && !isStunned){
				movementDirection = (target.position - transform.position).normalized;
				movementDirection.y = 0;
				movementDirection.Normalize();
				// This is the change since the previous frame in a sine offset of amplitude 2 at
				// 0.5 Hz. Summed over frames, the fan sways up to 2 units either side of its
				// heading, one cycle every 2 s, perpendicular to movement.
				Vector3 amplFrequ = amplitude * ( Mathf.Sin(2 * Mathf.PI * frequency * Time.time) - Mathf.Sin(2 * Mathf.PI * frequency * (Time.time - Time.deltaTime)) ) * Vector3.Cross(movementDirection, Vector3.up);
				rigidbody.MovePosition(rigidbody.position + amplFrequ + velocity * movementDirection * Time.deltaTime);
			}
		}
		// The knock-back runs regardless of currentAction. With push's values, a speed of 4
		// falling by 15 per second lasts about 0.27 s and covers about 0.53 units before endPush
		// stuns the fan.
		if (isBeingPushed){
			pushVelocity -= pushAcceleration * Time.deltaTime;
			if (pushVelocity > 0){
				if (pushMovementDirection != Vector3.zero){
					rigidbody.MovePosition(rigidbody.position + pushMovementDirection.normalized * pushVelocity * Time.deltaTime);
				}
			}else{
				endPush();
			}
		}
	}

	protected override void LateUpdate(){
		// update visuals
		base.LateUpdate();

		// This reverses the base class's mirroring sign for the fan model, while the base call
		// still resets rotations.
		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? -1 : 1, 1, 1);
		for(int i = 0; i < materials.Length; i++){
			materials[i].SetFloat("_Invert", movementDirection.x < 0 ? -1 : 1);
		}
	}

	void OnTriggerStay(Collider other) {
		if (other.CompareTag("ClothMountain")) {
			// The trigger slowdown to 1 lasts until finishActivate rolls a new speed on the next
			// spawn.
			velocity = minVelocity;
		}
	}

	protected override void OnCollisionStay(Collision collision){
		base.OnCollisionStay(collision);
		// The collision slowdown applies only before wave 7, while the trigger slowdown applies in
		// any wave.
		if (collision.collider.CompareTag("ClothMountain") && WaveManager.Instance.waveIndex < 7){
			velocity = minVelocity;
		}
	}

	public void stun(){
		// Repeated stuns are ignored while stunned or pushed; endPush clears isBeingPushed before
		// calling this, so its stun still takes effect.
		if (!isStunned){
			isMoving = false;
			rigidbody.velocity = Vector3.zero;
			stunned.SetActive(true);
			// Stun lasts 2 s before wave 5, 1.5 s in waves 5–8 and 1 s from wave 9 on.
			if (WaveManager.Instance.waveIndex < 5) {
				stunTimer = 2f;
			} else if (WaveManager.Instance.waveIndex < 9) {
				stunTimer = 1.5f;
			} else {
				stunTimer = 1f;
			}
		}
	}
		
	public void push(Vector3 pushDirection){
		// The 0.1 s invulnerability ignores a second push right after the first, so one contact
		// cannot knock the fan back and then kill it.
		if (invulTimer <= 0){
			if (isStunned){
				kill();
			}else{
				invulTimer = 0.1f;
				pushAcceleration = 15;
				pushVelocity = 4;
				SoundManager.Instance.playEnemyFanStunned();
				// The `this.` prefix selects the private method, which shares its name with the
				// parameter.
				this.pushDirection(pushDirection);
			}
		}
	}

	private void pushDirection(Vector3 pushDirection){
		stunned.SetActive(true);
		// Zeroing the velocity leaves the knock-back to MovePosition alone.
		rigidbody.velocity = Vector3.zero;
		isBeingPushed = true;
		pushMovementDirection = pushDirection;
	}

	private void endPush(){
		isBeingPushed = false;
		pushMovementDirection = Vector3.forward;
		stun();
	}

	public override void activate(Vector3 enemyPosition){
		target = Susie.Instance.transform;
		base.activate (enemyPosition);
		stunned.SetActive(false);
		stunTimer = 0;
		// base.activate set the left/right direction, and this reapplies the fan's mirroring sign
		// to it.
		modelTransform.localScale = new Vector3(movementDirection.x < 0 ? -1 : 1, 1, 1);
		// Clearing the trail and setting its lifetime to 0 stops a streak from the fan's old
		// position to the door.
		fanTrail.Emit = false;
		fanTrail.ClearSystem(true);
		fanTrail.TrailData.Lifetime = 0;
	}
	protected override void finishActivate(){
		base.finishActivate();
		movementDirection = (target.position - transform.position).normalized;
		currentAction = EnemyAction.Move;
		// Each spawn rolls a speed of 2–3, which also undoes any ClothMountain slowdown from the
		// previous use.
		velocity = Random.Range(2f, 3f);
		fanTrail.TrailData.Lifetime = 1;
		fanTrail.Emit = true;
	}

	public override void kill(){
		base.kill();
		// The walking sound stops when the last fan is gone.
		if (Enemy.totalFanAlive == 0){
			SoundManager.Instance.stopWalkFan();
		}
	}

	private void checkOutOfScreen(){
		if (gameObject.activeInHierarchy && currentAction != EnemyAction.Dead){
			// The fan is killed once it leaves the box x in -22..22, z in -17..17.
			if (transform.position.x < -22 || transform.position.x > 22 || transform.position.z < -17 || transform.position.z > 17){
				kill();
			}
		}
	}
}
