/*
 * Drives one player character: reads movement and button input, moves the rigidbody, throws
 * weapons, and switches the visible spike or belly-bag pose to match the facing direction. Update
 * handles visuals, timers (stun, protection, reload, knockback, death, power-up) and the power-up
 * meter, while FixedUpdate handles physics movement and the decaying knockback push. Other objects
 * call the public entry points (pushPlayer, stun, killPlayerByEnemy, killEnemyByPlayer,
 * bellyBackOutScreen), which only set state and timers that Update and FixedUpdate then act on.
 * restartPlayer is the single reset path, used at Start and again when the death countdown
 * expires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum PlayerType
{
	Original,
	Sitter,
	Metalhead,
	Bathing,
	Drag,
	ChickenMan,
	None
}

/// <summary>
/// The InputManager is fetched in Awake and read every frame, so the attribute guarantees it is
/// present on the same GameObject.
/// </summary>
[RequireComponent( typeof( InputManager ) )]
public class Player : MonoBehaviour {
	public Material[] materials;
	public Weapon weapon01;
	public Weapon weapon02;
	public BellyBag bellyBag;

	public ParticleSystem dustParticle;
	public GameObject stunned;
	public Transform modelTransform;
	public GameObject obstacleCollider;

    // FRONT SPIKES
	public Animator frontAnimator;

	public GameObject frontSpikeUp;
	public GameObject frontSpikeUpDiag;
	public GameObject frontSpikeStraight;
	public GameObject frontSpikeDownDiag;
	public GameObject frontSpikeDown;

	public GameObject frontLeftArm;
	public GameObject frontRightArm;

	// BACK SPIKES
	public Animator backAnimator;

	public GameObject backSpikeUp;
	public GameObject backSpikeUpDiag;
	public GameObject backSpikeStraight;
	public GameObject backSpikeDownDiag;
	public GameObject backSpikeDown;

	public GameObject backLeftArm;
	public GameObject backRightArm;

	// FRONT MONSTER
	public Animator frontMonsterAnimator;

	public GameObject frontBellyBagUp;
	public GameObject frontBellyBagUpDiag;
	public GameObject frontBellyBagStraight;
	public GameObject frontBellyBagDownDiag;
	public GameObject frontBellyBagDown;

	// BACK MONSTER
	public Animator backMonsterAnimator;

	public GameObject backBellyBagUp;
	public GameObject backBellyBagUpDiag;
	public GameObject backBellyBagStraight;
	
	private Animator playerAnimator;

	public GameObject windZone;

	public Transform powerUpRootIndicator;
	public RectTransform powerUpIndicatorButton;

	[HideInInspector] public bool isMoving;
	[HideInInspector] public InputManager input;

	private bool isRunning;
	[HideInInspector] public bool isDead;
	[HideInInspector] public bool isBeingPushed;
	[HideInInspector] public bool isAnimatingAlpha;
	[HideInInspector] public bool isProtected;
	/// <summary>
	/// Seconds of stun left; isStunned is derived from it being positive, and stunWalkTimer paces
	/// the random direction changes while stunned.
	/// </summary>
	private float stunTimer;
	private float stunWalkTimer;

	public PlayerType type;
	private Material playerMaterial;

	/// <summary>
	/// Used both as the run speed and as the cap on velocity magnitude in FixedUpdate; stunned
	/// wandering uses 10% of it.
	/// </summary>
	private float maxVelocity = 13f;
	private Vector3 velocity = Vector3.zero;
	private float acceleration = 30f;

	private float protectedTimer;
	public float reloadTimer;
	private float knockBackTimer;

	[HideInInspector] public bool inputEnabled = true;
	[HideInInspector] public Vector3 movementDirection = Vector3.zero;
	private Vector3 lastDirection = Vector3.left;

	/// <summary>
	/// Delay before a dead player is restarted; it is copied into elapsedTimeDead on death and on
	/// restart, so the 3.5 initial value of that field is replaced in Start.
	/// </summary>
	public float respawTime = 5f;
	public Vector3 respawPosition = Vector3.zero;

	private float stunDuration = 2f;
	private float stunWalkDelay = 0.25f;

	/// <summary>
	/// These starting values are overwritten by pushPlayer, which sets acceleration 20 and velocity
	/// 10 (6 for a Gnome) on each push.
	/// </summary>
	private float pushPlayerAcceleration = 27.5f;
	private float pushPlayerVelocity = 27.5f;
	private Vector3 pushMovementDirection = Vector3.forward;

	private bool isRespawning = false;
	private float elapsedTimeDead = 3.5f;
	private float protectedDuration = 1.5f;
	private float reloadDuration = 1.5f;

	/// <summary>
	/// Meter points gained per kill; restartPlayer sets 10 for one player or 5 for two, and each
	/// deactivation lowers it by 2.5 down to a floor of 5.
	/// </summary>
	private float powerUpEnemyKillValue = 10f;
	private float powerUpDecayVelocity = 0.4f;

	private Vector3 shootDirection;

	private EnemyType enemyInContact;

	[HideInInspector] public bool isPowerUpActive = false;
	[HideInInspector] public bool isPowerUpActivating = false;
	[HideInInspector] public bool isPowerUpCharged = false;
	[HideInInspector] public float powerUpValue = 0f;
	/// <summary>
	/// Seconds of active power-up left; Update counts it down and starts deactivation once it
	/// crosses zero, so a zero value means no timer is running.
	/// </summary>
	private float maxTimePowerUpActive = 0f;

	[HideInInspector] public int kills;
	[HideInInspector] public int deaths;
	[HideInInspector] public int coins;
	[HideInInspector] public int victories;

	[HideInInspector] public Vector3 deathPosition;

	public bool isStunned {
		get {
			return (stunTimer > 0);
		}
	}

	/// <summary>
	/// A weapon whose GameObject is inactive is treated as in hand, so this is true when the reload
	/// delay has finished and at least one of the two weapons has not been thrown.
	/// </summary>
	public bool isHoldingWeapon {
		get {
            return ( ( reloadTimer <= 0 ) && ( !weapon01.gameObject.activeInHierarchy || !weapon02.gameObject.activeInHierarchy ) );
		}
	}
	
	/// <summary>
	/// True only when neither weapon is out in the scene, i.e. both are in hand.
	/// </summary>
	public bool hasAllWeapons {
		get {
			return ( !weapon01.gameObject.activeInHierarchy && !weapon02.gameObject.activeInHierarchy );
		}
	}
	
	public bool isWeaponStopped {
		get {
            return ( weapon01.velocity == 0 && weapon02.velocity == 0 );
		}
	}

	/// <summary>
	/// As with the weapons, an inactive belly bag means it is held rather than thrown.
	/// </summary>
	public bool isHoldingBellyBag {
		get {
            return !bellyBag.gameObject.activeInHierarchy;
		}
	}

	/// <summary>
	/// The Animator stays disabled until the first power-up activation enables it; later
	/// activations use the "Bestoid" trigger instead.
	/// </summary>
	void Awake () {
		input = GetComponent<InputManager>();
		playerAnimator = GetComponent<Animator>();
		playerAnimator.enabled = false;
	}

	// Use this for initialization
	void Start () {
		// Counters are zeroed here only; restartPlayer also clears coins but leaves kills and
		// deaths, so those persist across respawns.
		kills = 0;
		deaths = 0;
		coins = 0;

		restartPlayer();
	}
	
	// Update is called once per frame
	void Update () {
		// isRespawning is set by restartPlayer and cleared on the first unpaused frame afterwards.
		if( isRespawning && Time.timeScale > 0 )
			isRespawning = false;

		// Dust and walking sound run only while moving on foot; the walking sound is started only
		// for the first input index, but any player stopping will stop it.
		if( isMoving && !isDead && !isBeingPushed && Time.timeScale > 0 ) {
			dustParticle.enableEmission = true;

			if( input.index == InputIndex.One ) {
				SoundManager.Instance.playUncleGrandpaWalking();
			}
		} else {
			dustParticle.enableEmission = false;
			SoundManager.Instance.stopUncleGrandpaWalking();
		}

		// Facing is flipped by mirroring the model on x and setting the shared materials' _Invert
		// to match; when x is exactly zero the previous facing is kept.
		if( movementDirection.x < 0 ) {
			modelTransform.localScale = new Vector3( 1f, 1f, 1f );

			for ( int i = 0; i < materials.Length; i++ )
				materials[i].SetFloat( "_Invert", 1f );

		} else if( movementDirection.x > 0 ) {
			modelTransform.localScale = new Vector3( -1f, 1f, 1f );

			for ( int i = 0; i < materials.Length; i++ )
				materials[i].SetFloat( "_Invert", -1f );
		}

		// While being pushed the left arms follow isHoldingWeapon; otherwise they stay hidden and
		// only the right arms show, when both weapons are in hand.
		if( isBeingPushed ) {
			frontLeftArm.gameObject.SetActive( isHoldingWeapon );
			frontRightArm.gameObject.SetActive( hasAllWeapons );
			backLeftArm.gameObject.SetActive( isHoldingWeapon );
			backRightArm.gameObject.SetActive( hasAllWeapons );
		} else {
			frontLeftArm.gameObject.SetActive( false );
			frontRightArm.gameObject.SetActive( hasAllWeapons );
			backLeftArm.gameObject.SetActive( false );
			backRightArm.gameObject.SetActive( hasAllWeapons );
		}
		
		// Picks one of five spike poses from the signs of movementDirection: x nonzero with z>0 is
		// UpDiag and z<0 is DownDiag, x zero with z>0 is Up and z<0 is Down, and z of zero is
		// Straight. Positive z shows the back animator, negative z the front, and z of zero leaves
		// them as they were. A spike shows only while holding a weapon or protected, and never
		// while pushed.
		if( !isPowerUpActive ) {
			if( movementDirection.x != 0 ) {
				if( movementDirection.z > 0 ) {
					frontAnimator.gameObject.SetActive( false );
					backAnimator.gameObject.SetActive( true );

					frontSpikeUp.SetActive( false );
					frontSpikeUpDiag.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					frontSpikeStraight.SetActive( false );
					frontSpikeDownDiag.SetActive( false );
					frontSpikeDown.SetActive( false );

					backSpikeUp.SetActive( false );
					backSpikeUpDiag.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					backSpikeStraight.SetActive( false );
					backSpikeDownDiag.SetActive( false );
					backSpikeDown.SetActive( false );

				} else if( movementDirection.z < 0 ) {
					frontAnimator.gameObject.SetActive( true );
					backAnimator.gameObject.SetActive( false );

					frontSpikeUp.SetActive( false );
					frontSpikeUpDiag.SetActive( false );
					frontSpikeStraight.SetActive( false );
					frontSpikeDownDiag.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					frontSpikeDown.SetActive( false );

					backSpikeUp.SetActive( false );
					backSpikeUpDiag.SetActive( false );
					backSpikeStraight.SetActive( false );
					backSpikeDownDiag.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					backSpikeDown.SetActive( false );

				} else {
					frontSpikeUp.SetActive( false );
					frontSpikeUpDiag.SetActive( false );
					frontSpikeStraight.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					frontSpikeDownDiag.SetActive( false );
					frontSpikeDown.SetActive( false );

					backSpikeUp.SetActive( false );
					backSpikeUpDiag.SetActive( false );
					backSpikeStraight.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					backSpikeDownDiag.SetActive( false );
					backSpikeDown.SetActive( false );
				}

			} else {
				if( movementDirection.z > 0 ) {
					frontAnimator.gameObject.SetActive( false );
					backAnimator.gameObject.SetActive( true );

					frontSpikeUp.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					frontSpikeUpDiag.SetActive( false );
					frontSpikeStraight.SetActive( false );
					frontSpikeDownDiag.SetActive( false );
					frontSpikeDown.SetActive( false );

					backSpikeUp.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					backSpikeUpDiag.SetActive( false );
					backSpikeStraight.SetActive( false );
					backSpikeDownDiag.SetActive( false );
					backSpikeDown.SetActive( false );

				} else if( movementDirection.z < 0 ) {
					frontAnimator.gameObject.SetActive( true );
					backAnimator.gameObject.SetActive( false );

					frontSpikeUp.SetActive( false );
					frontSpikeUpDiag.SetActive( false );
					frontSpikeStraight.SetActive( false );
					frontSpikeDownDiag.SetActive( false );
					frontSpikeDown.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );

					backSpikeUp.SetActive( false );
					backSpikeUpDiag.SetActive( false );
					backSpikeStraight.SetActive( false );
					backSpikeDownDiag.SetActive( false );
					backSpikeDown.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );

				} else {
					frontSpikeUp.SetActive( false );
					frontSpikeUpDiag.SetActive( false );
					frontSpikeStraight.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					frontSpikeDownDiag.SetActive( false );
					frontSpikeDown.SetActive( false );

					backSpikeUp.SetActive( false );
					backSpikeUpDiag.SetActive( false );
					backSpikeStraight.SetActive( ( isHoldingWeapon || isProtected ) && !isBeingPushed );
					backSpikeDownDiag.SetActive( false );
					backSpikeDown.SetActive( false );
				}
			}

		} else {
			// player bellybag monster
			if( movementDirection.x != 0 ) { // diags
				// Same direction mapping for the powered-up monster, using the belly-bag objects
				// and ignoring isBeingPushed. The back set has only Up, UpDiag and Straight, so
				// every back belly bag is hidden when facing down.
				if( movementDirection.z > 0 ) {
					frontMonsterAnimator.gameObject.SetActive( false );
					backMonsterAnimator.gameObject.SetActive( true );

					frontBellyBagUp.SetActive( false );
					frontBellyBagUpDiag.SetActive( isHoldingBellyBag || isProtected );
					frontBellyBagStraight.SetActive( false );
					frontBellyBagDownDiag.SetActive( false );
					frontBellyBagDown.SetActive( false );

					backBellyBagUp.SetActive( false );
					backBellyBagUpDiag.SetActive( isHoldingBellyBag || isProtected );
					backBellyBagStraight.SetActive( false );
				} else if( movementDirection.z < 0 ) {
					frontMonsterAnimator.gameObject.SetActive( true );
					backMonsterAnimator.gameObject.SetActive( false );

					frontBellyBagUp.SetActive( false );
					frontBellyBagUpDiag.SetActive( false );
					frontBellyBagStraight.SetActive( false );
					frontBellyBagDownDiag.SetActive( isHoldingBellyBag || isProtected );
					frontBellyBagDown.SetActive( false );

					backBellyBagUp.SetActive( false );
					backBellyBagUpDiag.SetActive( false );
					backBellyBagStraight.SetActive( false );
				} else {
					frontBellyBagUp.SetActive( false );
					frontBellyBagUpDiag.SetActive( false );
					frontBellyBagStraight.SetActive( isHoldingBellyBag || isProtected );
					frontBellyBagDownDiag.SetActive( false );
					frontBellyBagDown.SetActive( false );

					backBellyBagUp.SetActive( false );
					backBellyBagUpDiag.SetActive( false );
					backBellyBagStraight.SetActive( isHoldingBellyBag || isProtected );
				}
			} else { // straight
				if( movementDirection.z > 0 ) {
					frontMonsterAnimator.gameObject.SetActive( false );
					backMonsterAnimator.gameObject.SetActive( true );

					frontBellyBagUp.SetActive( isHoldingBellyBag || isProtected );
					frontBellyBagUpDiag.SetActive( false );
					frontBellyBagStraight.SetActive( false );
					frontBellyBagDownDiag.SetActive( false );
					frontBellyBagDown.SetActive( false );

					backBellyBagUp.SetActive( isHoldingBellyBag || isProtected );
					backBellyBagUpDiag.SetActive( false );
					backBellyBagStraight.SetActive( false );
				} else if( movementDirection.z < 0 ) {
					frontMonsterAnimator.gameObject.SetActive( true );
					backMonsterAnimator.gameObject.SetActive( false );

					frontBellyBagUp.SetActive( false );
					frontBellyBagUpDiag.SetActive( false );
					frontBellyBagStraight.SetActive( false );
					frontBellyBagDownDiag.SetActive( false );
					frontBellyBagDown.SetActive( isHoldingBellyBag || isProtected );

					backBellyBagUp.SetActive( false );
					backBellyBagUpDiag.SetActive( false );
					backBellyBagStraight.SetActive( false );
				} else {
					frontBellyBagUp.SetActive( false );
					frontBellyBagUpDiag.SetActive( false );
					frontBellyBagStraight.SetActive( isHoldingBellyBag || isProtected );
					frontBellyBagDownDiag.SetActive( false );
					frontBellyBagDown.SetActive( false );

					backBellyBagUp.SetActive( false );
					backBellyBagUpDiag.SetActive( false );
					backBellyBagStraight.SetActive( isHoldingBellyBag || isProtected );
				}
			}
		}

        // Death countdown: killPlayer sets elapsedTimeDead to respawTime, and when it reaches zero
        // here restartPlayer revives the player at respawPosition.
        if ( elapsedTimeDead > 0 && isDead ) { 
			elapsedTimeDead -= Time.deltaTime;

			if( elapsedTimeDead <= 0 ) {
				restartPlayer();
			}
		}

		// Shots from input are ignored while powered up; the belly bag is thrown once by
		// activatePowerUp instead. No input is read during the activation sequence.
		if( inputEnabled && Time.timeScale > 0 && !isPowerUpActivating ) {
            if ( input.isShootDown() && !isPowerUpActive ) {
				shoot();
			}

			if( input.isPowerUpDown() && !isPowerUpActive && isPowerUpCharged && !isStunned ) {
				StartCoroutine( startActivatePoweUp() );
			}
		}

		// Stunned wandering: every 0.25 s a new random horizontal direction is chosen and the body
		// drifts at 1.3 units/s (13 × 0.1); with a 2 s stun that is about eight direction changes
		// before the stun icon is hidden.
		if ( stunTimer > 0 ) {
			stunTimer -= Time.deltaTime;
			stunWalkTimer -= Time.deltaTime;

			if ( stunWalkTimer <= 0 ) {
				stunWalkTimer = stunWalkDelay;

				// The y component is dropped before normalizing so the wander stays on the ground
				// plane.
				movementDirection = Random.insideUnitSphere;
				movementDirection.y = 0;
				movementDirection.Normalize();
			}
			
			isMoving = true;

			rigidbody.velocity = movementDirection * maxVelocity * 0.1f;

			if ( stunTimer <= 0 ) {
				isMoving = false;
				stunned.SetActive( false );
			}
        }

		// Respawn protection lasts protectedDuration (1.5 s); while it lasts, stun and
		// killPlayerByEnemy have no effect.
		if ( protectedTimer > 0 ) {
			protectedTimer -= Time.deltaTime;
			
			if ( protectedTimer <= 0 ) {
				isProtected = false;
			}
		}
		
		if ( reloadTimer > 0 )
			reloadTimer -= Time.deltaTime;
		
		if ( knockBackTimer > 0 )
			knockBackTimer -= Time.deltaTime;
		
		// Once the 10 s power-up timer crosses zero, startDeactivatePowerUp runs once, because the
		// timer is then no longer positive.
		if( maxTimePowerUpActive > 0 ) {
			maxTimePowerUpActive -= Time.deltaTime;

			if( maxTimePowerUpActive <= 0 ) {
				startDeactivatePowerUp();
			}
		}

		powerUpIndicatorButton.gameObject.SetActive( isPowerUpCharged );

		// Meter logic: while not charged, the value decays by 0.4 per second, so a 10-point kill
		// fades in 25 s. Reaching 100 marks it charged, shows the indicator button at the screen
		// position of powerUpRootIndicator and may start the tutorial.
		if( !isPowerUpActive && !isPowerUpCharged ) {
			if( powerUpValue >= 100f ) {
				isPowerUpCharged = true;

				Vector2 currentPositionOnScreen = RectTransformUtility.WorldToScreenPoint( Camera.main, powerUpRootIndicator.position );
				
				powerUpIndicatorButton.position = new Vector3( currentPositionOnScreen.x, currentPositionOnScreen.y, 0f );

				if( TutorialManager.runPowerUpTutorial ) {
					TutorialManager.Instance.playPowerUpTutorial( transform.position );
				}

			} else if( powerUpValue > 0 ) {
				powerUpValue -= powerUpDecayVelocity * Time.deltaTime;
			}

		} else if( !isPowerUpActive && isPowerUpCharged ) {
			// While charged but not used, the button keeps tracking the player's screen position
			// each frame.
			Vector2 currentPositionOnScreen = RectTransformUtility.WorldToScreenPoint( Camera.main, powerUpRootIndicator.position );
				
			powerUpIndicatorButton.position = new Vector3( currentPositionOnScreen.x, currentPositionOnScreen.y, 0f );
		}

		// Pressing F4 sets the meter above 100 so the next frame marks the power-up as charged.
		if( Input.GetKeyDown( KeyCode.F4 ) ) {
			powerUpValue = 105f;
		}
    }

	/// <summary>
	/// Normal movement runs only when not dead, pushed or stunned; it pins the body to height 0.5
	/// and a fixed forward so physics cannot tip or lift it.
	/// </summary>
	void FixedUpdate () {
		if( !isDead && !isBeingPushed && !isStunned ) {
			Vector3 currentPosition = rigidbody.position;
			currentPosition.y = 0.5f;
			rigidbody.position = currentPosition;

			rigidbody.transform.forward = Vector3.forward;

			isMoving = false;

			if( inputEnabled && Time.timeScale > 0 ) {
				Vector3 move = input.getDirection();

				if( move != Vector3.zero ) {

					if( !isPowerUpActive ) {
						frontAnimator.SetBool( "isRunning", true );
						backAnimator.SetBool( "isRunning", true );
					} else {
						frontMonsterAnimator.SetBool( "isRunning", true );
						backMonsterAnimator.SetBool( "isRunning", true );
					}

					isMoving = true;
					movementDirection = move;
					lastDirection = movementDirection;
					
					// The velocity is clamped because a direction longer than 1 would exceed the
					// cap: input (1,0,1) has length 1.414, giving about 18.4 units/s, which is cut
					// back to 13.
					rigidbody.velocity = movementDirection * maxVelocity;

					if(rigidbody.velocity.magnitude > maxVelocity) {
						rigidbody.velocity = rigidbody.velocity.normalized * maxVelocity;
					}
				} else {
					if( !isPowerUpActive ) {
						frontAnimator.SetBool( "isRunning", false );
						backAnimator.SetBool( "isRunning", false );
					} else {
						frontMonsterAnimator.SetBool( "isRunning", false );
						backMonsterAnimator.SetBool( "isRunning", false );
					}

					// With no input the player stops, but the facing is restored to the last moved
					// direction so the sprite facing and the shot direction are kept.
					movementDirection = lastDirection;
					rigidbody.velocity = Vector3.zero;
				}
			}
		}

		// Knockback: velocity falls by pushPlayerAcceleration per second, so a 10 push at 20/s
		// lasts 0.5 s (a Gnome's 6 lasts 0.3 s) before endPushPlayer runs. MovePosition is used
		// because the normal movement branch is skipped while pushed.
		if( isBeingPushed ) {
			pushPlayerVelocity -= pushPlayerAcceleration * Time.deltaTime;

			if( pushPlayerVelocity > 0 ) {

				if( pushMovementDirection != Vector3.zero ) {
					isMoving = true;
					rigidbody.MovePosition( rigidbody.position + pushMovementDirection.normalized * pushPlayerVelocity * Time.deltaTime );
				}
			} else {
				endPushPlayer();
			}
		}
	}

    void LateUpdate() {
    }

	/// <summary>
	/// Touching a Coin counts it, plays feedback, adds achievement progress (with an extra one in
	/// two-player games) and destroys the coin.
	/// </summary>
	void OnCollisionEnter( Collision collision ) {
		if( collision.collider.CompareTag( "Coin" ) ) {
			coins++;
			SoundManager.Instance.playUncleGrandpaPickupCoin();
			ParticleManager.Instance.playPickupCoin( collision.collider.transform.position );
			AchievementManager.Instance.addProgressAchievement( AchievementType.ScorePoints );

			if( PlayerCollection.Instance.isTwoPlayerGame ) {
				AchievementManager.Instance.addProgressAchievement( AchievementType.ScorePointWithFriend );
			}

			Destroy( collision.gameObject );
		}
	}

	/// <summary>
	/// Full reset used at Start and after death: the power-up is cleared, the collider and model
	/// are re-enabled, both weapons are set in hand with a 1.5 s reload, the player is protected
	/// for 1.5 s, and it is moved to respawPosition facing left with the front animator showing.
	/// </summary>
	public void restartPlayer() {
		elapsedTimeDead = respawTime;

        gameObject.layer = LayerMask.NameToLayer( "Player" );

		isRespawning = true;

		powerUpValue = 0;
		maxTimePowerUpActive = 0;
		isPowerUpActive = false;
		isPowerUpActivating = false;
		isPowerUpCharged = false;

		// Two-player games halve the meter gain per kill.
		if( PlayerCollection.Instance.isTwoPlayerGame ) {
			powerUpEnemyKillValue = 5;
		} else {
			powerUpEnemyKillValue = 10;
		}

		isDead = false;

		inputEnabled = true;
		isMoving = false;
		isBeingPushed = false;

		collider.enabled = true;

		isProtected = true;
		protectedTimer = protectedDuration;
		coins = 0;
		knockBackTimer = 0;

		dustParticle.enableEmission = false;

		windZone.SetActive( false );
		
		reloadTimer = reloadDuration;
		
		weapon01.gameObject.SetActive( false );
		weapon02.gameObject.SetActive( false );

		obstacleCollider.SetActive( true );

		movementDirection = Vector3.zero;
		lastDirection = Vector3.left;
		
		transform.position = respawPosition;

		modelTransform.gameObject.SetActive( true );
		frontAnimator.gameObject.SetActive( true );
		backAnimator.gameObject.SetActive( false );

		frontAnimator.SetBool( "isRunning", false );
		backAnimator.SetBool( "isRunning", false );

		frontLeftArm.gameObject.SetActive( false );
		frontRightArm.gameObject.SetActive( true );

		backLeftArm.gameObject.SetActive( false );
		backRightArm.gameObject.SetActive( true );

		frontMonsterAnimator.gameObject.SetActive( false );
		backMonsterAnimator.gameObject.SetActive( false );
	}

	/// <summary>
	/// Ignored while a push is already running or within 0.1 s of the last one; the enemy type is
	/// stored so endPushPlayer can decide whether to stun.
	/// </summary>
	public void pushPlayer( Vector3 pushDirection, EnemyType type ) {
		if( !isBeingPushed && knockBackTimer <= 0 ) {
			pushPlayerAcceleration = 20f;
			pushPlayerVelocity = ( ( type != EnemyType.Gnome ) ? 10f : 6f );
			enemyInContact = type;
			SoundManager.Instance.playUncleGrandpaKnockback();
			pushPlayerDirection( pushDirection );
		}
	}
	
	/// <summary>
	/// Clears the velocity and disables input for the push; FixedUpdate then moves the body along
	/// pushMovementDirection until the push velocity runs out.
	/// </summary>
	void pushPlayerDirection( Vector3 pushDirection ) {
		if( knockBackTimer <= 0 ) {
			knockBackTimer = 0.1f;
			
			frontAnimator.SetTrigger( "Knockback" );
			backAnimator.SetTrigger( "Knockback" );

			rigidbody.velocity = Vector3.zero;
			inputEnabled = false;
			isBeingPushed = true;
			pushMovementDirection = pushDirection;
		}
	}
	
	/// <summary>
	/// Hands control back once the push decays; hits from a Lamp or Gnome, or while powered up, do
	/// not stun, and stun itself still does nothing while protected.
	/// </summary>
	void endPushPlayer() {
		isMoving = false;
		isBeingPushed = false;
		inputEnabled = true;
		pushMovementDirection = Vector3.forward;
		rigidbody.velocity = Vector3.zero;
		
		if( !isPowerUpActive && enemyInContact != EnemyType.Lamp && enemyInContact != EnemyType.Gnome ) {
			stun();
		}
	}
	
	/// <summary>
	/// Each kill counts, but the meter fills only while not powered up; a total above 110 is set
	/// back to 100, e.g. 105 + 10 = 115 gives 100.
	/// </summary>
	public void killEnemyByPlayer() {
		kills++;
		
		if( !isPowerUpActive ) {
			powerUpValue += powerUpEnemyKillValue;
			
			if( powerUpValue > 110f ) {
				powerUpValue = 100f;
			}
		}
	}

	public void activatePowerUpTutorial() {
		powerUpValue = 105f;
	}

	/// <summary>
	/// Activation sequence: charge is consumed and input is locked, then after 0.5 s the animator
	/// is enabled or triggered and the wind zone and field effect start. After another 1.2 s
	/// activatePowerUp runs, so about 1.7 s pass before the power-up is live. A second call while
	/// one is active or activating only yields once.
	/// </summary>
	public IEnumerator startActivatePoweUp() {
		if( !isPowerUpActive && !isPowerUpActivating ) {
			isPowerUpCharged = false;
			isPowerUpActivating = true;

			inputEnabled = false;

			frontAnimator.SetBool( "isRunning", false );
			backAnimator.SetBool( "isRunning", false );
			movementDirection = lastDirection;
			rigidbody.velocity = Vector3.zero;

			SoundManager.Instance.playUncleGrandpaPowerUpActivate();

			yield return new WaitForSeconds( 0.5f );
			
			if( !playerAnimator.enabled ) {
				playerAnimator.enabled = true;
				inputEnabled = false;
			} else {
				playerAnimator.SetTrigger( "Bestoid" );
			}

			windZone.SetActive( true );
			ParticleManager.Instance.playUncleGrandpaPowerUpField();
			yield return new WaitForSeconds( 1.2f );
			
			activatePowerUp();
		} else {
			yield return 0;
		}
	}

	/// <summary>
	/// The "Normal" animation gets 0.7 s before deactivatePowerUp resets state, so the power-up
	/// flags stay set during that time.
	/// </summary>
	public void startDeactivatePowerUp() {
		playerAnimator.SetTrigger( "Normal" );
		Invoke( "deactivatePowerUp", 0.7f );
	}

	/// <summary>
	/// Swaps the spike animators for the front monster, hides both weapons, resets the belly bag
	/// and throws it at once along the current direction, with a 10 s limit.
	/// </summary>
	void activatePowerUp() {
		if( !isPowerUpActive ) {
			inputEnabled = true;
			isPowerUpCharged = false;
			isPowerUpActive = true;
			isPowerUpActivating = false;
		
			maxTimePowerUpActive = 10f;

			frontAnimator.gameObject.SetActive( false );
			backAnimator.gameObject.SetActive( false );
			
			frontMonsterAnimator.gameObject.SetActive( true );
			backMonsterAnimator.gameObject.SetActive( false );

			weapon01.hideWeapon();
			weapon02.hideWeapon();
			ParticleManager.Instance.stopUncleGrandpaPowerUpField();
			windZone.SetActive( false );

			bellyBag.initBellyBag();

			shoot();
		}
	}

	/// <summary>
	/// Resets the meter and restores the normal animators and weapons. Each use lowers the kill
	/// gain by 2.5, so in one-player games it goes 10, 7.5, then stays at 5.
	/// </summary>
	public void deactivatePowerUp() {
		powerUpValue = 0;
		maxTimePowerUpActive = 0f;
		isPowerUpActivating = false;
		isPowerUpActive = false;
		isPowerUpCharged = false;

		frontAnimator.gameObject.SetActive( true );
		backAnimator.gameObject.SetActive( false );

		frontRightArm.SetActive( true );
		frontLeftArm.SetActive( true );
		
		frontMonsterAnimator.gameObject.SetActive( false );
		backMonsterAnimator.gameObject.SetActive( false );
		
		weapon01.gameObject.SetActive( false );
		weapon02.gameObject.SetActive( false );
		bellyBag.gameObject.SetActive( false );

		if( powerUpEnemyKillValue > 5 ) {
			powerUpEnemyKillValue -= 2.5f;
			
			if( powerUpEnemyKillValue < 5 ) {
				powerUpEnemyKillValue = 5;
			}
		}
	}

	/// <summary>
	/// Ends the power-up early and, 1.2 s later, refills the meter above 100 so it becomes charged
	/// again on the next frame.
	/// </summary>
	public void bellyBackOutScreen() {
		StartCoroutine( fallbackPowerUpError() );
	}

	IEnumerator fallbackPowerUpError() {
		startDeactivatePowerUp();
		yield return new WaitForSeconds( 1.2f );
		powerUpValue = 105f;
	}

	/// <summary>
	/// Has no effect while protected, dead or already stunned; otherwise it starts the 2 s stun
	/// that Update turns into random wandering.
	/// </summary>
	public void stun() {
		if( !isProtected && !isDead && !isStunned ) {
			isMoving = false;
			stunTimer = stunDuration;
			rigidbody.velocity = Vector3.zero;
			stunned.SetActive( true );
			SoundManager.Instance.playUncleGrandpaKnockback();
		}
	}
	
	/// <summary>
	/// A 1.5-unit ray along the facing checks what is in front. A solid Obstacle or Wall blocks the
	/// throw, a solid Enemy is killed through weapon01 and the throw goes ahead, and trigger
	/// colliders are ignored.
	/// </summary>
	public void shoot() {
		if( !isDead && Time.timeScale > 0 && isHoldingWeapon ) {
			bool canClearShoot = true;
			RaycastHit hit;

			if( Physics.Raycast( transform.position, movementDirection, out hit, 1.5f ) ) {
				if( !hit.collider.isTrigger ) {
					if( !hit.collider.CompareTag( "Obstacle" ) && !hit.collider.CompareTag( "Wall" ) ) {
						if( hit.collider.CompareTag( "Enemy" ) ) {
							weapon01.killEnemy( hit );
						}
					} else {
						canClearShoot = false;
					}
				}
			}

			// Throws the first weapon still in hand (weapon01 before weapon02), or the belly bag
			// while powered up, along the current facing.
			if( canClearShoot ) {
				if( !isPowerUpActive ) {
					if( !weapon01.gameObject.activeInHierarchy ) {
						shootDirection = movementDirection;
						weapon01.shootWeapon( shootDirection );
					} else if( !weapon02.gameObject.activeInHierarchy ) {
						shootDirection = movementDirection;
						weapon02.shootWeapon( shootDirection );
					}
				} else if( !bellyBag.gameObject.activeInHierarchy ) {
					shootDirection = movementDirection;
					bellyBag.shootWeapon( shootDirection );
				}
			}
		}
	}

	/// <summary>
	/// Disabling the collider and hiding the model take the player out of play; the respawTime
	/// countdown in Update then calls restartPlayer.
	/// </summary>
	void killPlayer() {
		deaths++;

		deathPosition = transform.position;

		isDead = true;
		inputEnabled = false;
		collider.enabled = false;
		modelTransform.gameObject.SetActive( false );
		elapsedTimeDead = respawTime;
	}

	/// <summary>
	/// Enemy hits cannot kill a dead or still-protected player, so a freshly respawned player is
	/// safe for 1.5 s.
	/// </summary>
	public void killPlayerByEnemy() {
		if( !isDead && !isProtected ) {
			killPlayer();
		}
	}
}
