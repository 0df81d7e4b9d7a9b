/*
 * Moves a thrown arm across the arena and brings it back to its owner. shootWeapon places it 1.5
 * units from the player at speed 30. Update moves it, and once shouldStop is set it decelerates
 * until, below 0.3, it rests and clears its throw state. While it moves, FixedUpdate casts rays to
 * kill enemies and bounce off obstacles, tentacles and players, and it reflects the weapon off the
 * arena walls. Once the weapon is no longer lethal, FixedUpdate pulls it toward the owner and
 * picks it up through hideWeapon. LateUpdate then pins it to y = 0.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
	public Player player;
	public LayerMask layerMask;

	Transform armSprite;
	public ParticleSystem trailParticleSystem;
	public ParticleSystem idleParticleSystem;

	[HideInInspector]
	public int weaponKills = 0;

	/// <summary>
	/// Static, so the grab-arm tutorial plays once across every Weapon, on the first rest.
	/// </summary>
	public static bool runWeaponTutorial = true;

	/// <summary>
	/// Reset by shootWeapon, so the splash check runs once per throw.
	/// </summary>
	bool runSplashOnce = true;

	float initialVelocity = 30f;
	[HideInInspector]
	public float velocity = 30f;

	/// <summary>
	/// True from shootWeapon until the weapon rests or is hidden. Enemy hits only kill while it is
	/// set, and the pull toward the player runs only while it is clear.
	/// </summary>
	bool shouldKillTarget;
	bool shouldStop;
	bool hitPlayer = false;

	/// <summary>
	/// Bounces allowed before stopping. With 1, the first wall or obstacle hit makes hitCount 1.
	/// The second makes it 2, which exceeds the limit and sets shouldStop.
	/// </summary>
	int hitCountStop = 1;
	int hitCount;
	int hitWall;
	float shootOffset = 1f;

	/// <summary>
	/// Used both by the stop deceleration and by the pull. Slowing from 30 at 60 per second takes
	/// about 0.5 s to drop below 0.3.
	/// </summary>
	float moveToPlayerAcceleration = 60f;
	float moveToPlayerVelocity;

	/// <summary>
	/// After a player is pushed, 0.2 s must pass before another push.
	/// </summary>
	float timerToKnockbackPlayer = 0f;

	void Start () {
		trailParticleSystem.transform.position = transform.position - shootOffset * transform.forward * 1.7f;
		trailParticleSystem.transform.rotation = transform.rotation;

		armSprite = transform.FindChild ("Arm");
	}

	void Update () {
		if (trailParticleSystem != null) {
			trailParticleSystem.transform.position = transform.position - shootOffset * transform.forward * 1.7f;
			trailParticleSystem.transform.rotation = Quaternion.Euler (270, transform.rotation.eulerAngles.y, 0);
		}

		if (shouldStop) {
			// Without shouldStop the speed never drops, so the weapon flies until enough bounces
			// or a stopping hit.
			velocity += -moveToPlayerAcceleration * Time.deltaTime;
		}

		Vector3 velocityMovement = Vector3.zero;
		if (velocity > 0.3f) {
			velocityMovement = transform.forward * velocity * Time.deltaTime;
			transform.position += velocityMovement;
		} else {
			velocity = 0f;
			shouldKillTarget = false;
			shouldStop = false;
			hitPlayer = false;
			hitCountStop = 1;

			weaponKills = 0;

			if (trailParticleSystem != null) {
				trailParticleSystem.Stop ();
			}

			if (idleParticleSystem != null) {
				if (!player.isDead) {
					if (!idleParticleSystem.isPlaying) {
						Vector3 myPos = transform.position - transform.forward * 0.6f;

						idleParticleSystem.transform.position = new Vector3 (myPos.x, shootOffset, myPos.z);
						idleParticleSystem.Play ();
					}
				} else {
					idleParticleSystem.Stop ();
				}
			}

			if (runWeaponTutorial) {
				runWeaponTutorial = false;
				TutorialManager.Instance.playGrabArmTutorial (armSprite.gameObject);
			}

			if (runSplashOnce) {
				runSplashOnce = false;
				// Coming to rest beyond x ±16, or with z outside -11 to 9.95, plays the splash
				// effect once.
				if (transform.position.x < -16f || transform.position.x > 16f || transform.position.z < -11f || transform.position.z > 9.95f) {
					ParticleManager.Instance.playWeapongLavaSplash (transform.position);
					
				} 
			}

			ComboManager.Instance.hideCombo ();
		}

		//Out of bounds
		if (transform.position.x < -20f || transform.position.x > 20f ||
		    transform.position.z < -15f || transform.position.z > 15f) {
			// Beyond this larger box the weapon is hidden as if picked up, which also plays the
			// pickup sound.
			hideWeapon ();
		}

		if (timerToKnockbackPlayer > 0f)
			timerToKnockbackPlayer -= Time.deltaTime;
	}

	void FixedUpdate () {
		if (velocity > 0.3f) {
			RaycastHit hit;
			Vector3 pos = transform.position;
			// Rays are cast at height 2. The side rays reach 0.8 to each side, and the centre ray
			// starts 1.2 behind the weapon and ends at its current position, covering the stretch
			// just travelled.
			pos.y = 2f;

			//Check side boxes (left and right)
			if (Physics.Raycast (pos, transform.right, out hit, 0.8f, layerMask) || Physics.Raycast (pos, -transform.right, out hit, 0.8f, layerMask)) 
			{
				// With ||, the left ray is cast only when the right one misses, so hit holds
				// whichever struck. Side hits only kill enemies and never bounce.
				if (!hit.collider.isTrigger && hit.collider.CompareTag("Enemy")) 
				{
					if (shouldKillTarget) {
						killEnemy(hit);
					} 
				}
			}

			//Check center
			if (Physics.Raycast (pos - 1.2f * transform.forward, transform.forward, out hit, 1.2f, layerMask)) {
				if (!hit.collider.isTrigger) 
				{
					if (hit.collider.CompareTag ("Enemy")) 
					{
						//Kill the enemy
						if (shouldKillTarget) {
							killEnemy (hit);
						} 
					} 
					else if (hit.collider.CompareTag ("Obstacle")) 
					{
						hitCount++;
						if (hitCount > hitCountStop) {
							shouldStop = true;
						}

						//Bounce effect
						Vector3 hitPoint = hit.point;
						hitPoint.y = 0f;
						// Each bounce reflects the direction about the surface normal, flattens
						// it, and moves the weapon shootOffset away from the hit point along the
						// new direction. LateUpdate zeroes the height afterwards.
						Vector3 reflectForward = Vector3.Reflect (transform.forward, hit.normal);
						reflectForward.y = 0f;

						transform.position = hit.point + shootOffset * reflectForward.normalized;
						transform.forward = reflectForward.normalized;

					}
					else if (hit.collider.CompareTag ("Tentacle")) {
						Tentacle tTentacle = hit.collider.GetComponent (typeof(Tentacle)) as Tentacle;
						tTentacle.kill ();

						//Bounce effect
						Vector3 reflectForward = Vector3.Reflect (transform.forward, hit.normal);
						reflectForward.y = 0f;
						Vector3 hitPoint = hit.point;
						hitPoint.y = 0f;

						transform.position = hitPoint + shootOffset * reflectForward.normalized;
						transform.forward = reflectForward.normalized;

						// A tentacle hit stops the weapon at once, without counting toward
						// hitCountStop.
						shouldStop = true;

						SoundManager.Instance.playWeaponHitTentacle ();
						AchievementManager.Instance.addProgressAchievement (AchievementType.ShootTentacles);
					}
					else if (hit.collider.CompareTag ("Player") && timerToKnockbackPlayer <= 0f) {
						timerToKnockbackPlayer = 0.2f;

						Player tPlayer = hit.collider.GetComponentInParent<Player>();
						tPlayer.pushPlayer (transform.forward, EnemyType.None);

						Vector3 reflectForward = Vector3.Reflect (transform.forward, hit.normal);
						reflectForward.y = 0f;
						Vector3 hitPoint = hit.point;
						hitPoint.y = 0f;

						transform.position = hitPoint + shootOffset * reflectForward.normalized;
						transform.forward = reflectForward.normalized;

						shouldStop = true;
						// hitPlayer makes each later kill in this throw count toward
						// BounceKillEnemies.
						hitPlayer = true;
					}
				}
			}
		}


		//Check walls
		if (transform.forward.x < 0f) {
			// These wall checks run on every physics step, and each fires only when moving toward
			// its wall. Example: forward (-0.6, 0, -0.8) past x -17.5 reflects about (1, 0, 0) to
			// (0.6, 0, -0.8), and the weapon restarts at x -16.9.
			if (transform.position.x < -17.5f) {
				hitCount++;
				if (hitCount > hitCountStop) {
					shouldStop = true;
				}

				Vector3 wallHitPoint = transform.position;
				wallHitPoint.x = -17.5f;
				wallHitPoint.y = 0f;
				trailParticleSystem.transform.position = wallHitPoint;

				ParticleManager.Instance.playWeaponWallHit (wallHitPoint, Vector3.right);
				SoundManager.Instance.playWeaponHitWall ();

				Vector3 reflectForward = Vector3.Reflect (transform.forward, Vector3.right);
				reflectForward.y = 0f;

				transform.position = wallHitPoint + shootOffset * reflectForward.normalized;
				transform.forward = reflectForward.normalized;
			}
		}

		if (transform.forward.x > 0f) {
			if (transform.position.x > 17.5f) {
				hitCount++;
				if (hitCount > hitCountStop) {
					shouldStop = true;
				}

				Vector3 wallHitPoint = transform.position;
				wallHitPoint.x = 17.5f;
				wallHitPoint.y = 0f;
				trailParticleSystem.transform.position = wallHitPoint;

				ParticleManager.Instance.playWeaponWallHit (wallHitPoint, Vector3.left);
				SoundManager.Instance.playWeaponHitWall ();

				Vector3 reflectForward = Vector3.Reflect (transform.forward, Vector3.left);
				reflectForward.y = 0f;

				transform.position = wallHitPoint + shootOffset * reflectForward.normalized;
				transform.forward = reflectForward.normalized;
			}
		}

		if (transform.forward.z < 0f) {
			if (transform.position.z < -13f) {
				hitCount++;
				if (hitCount > hitCountStop) {
					shouldStop = true;
				}

				Vector3 wallHitPoint = transform.position;
				wallHitPoint.z = -13f;
				wallHitPoint.y = 0f;
				trailParticleSystem.transform.position = wallHitPoint;

				ParticleManager.Instance.playWeaponWallHit (wallHitPoint, Vector3.forward);
				SoundManager.Instance.playWeaponHitWall ();

				Vector3 reflectForward = Vector3.Reflect (transform.forward, Vector3.forward);
				reflectForward.y = 0f;

				transform.position = wallHitPoint + shootOffset * reflectForward.normalized;
				transform.forward = reflectForward.normalized;
			}
		}

		if (transform.forward.z > 0f) {
			if (transform.position.z > 12f) {
				hitCount++;
				if (hitCount > hitCountStop) {
					shouldStop = true;
				}

				Vector3 wallHitPoint = transform.position;
				wallHitPoint.z = 12f;
				wallHitPoint.y = 0f;
				trailParticleSystem.transform.position = wallHitPoint;

				ParticleManager.Instance.playWeaponWallHit (wallHitPoint, Vector3.back);
				SoundManager.Instance.playWeaponHitWall ();

				Vector3 reflectForward = Vector3.Reflect (transform.forward, Vector3.back);
				reflectForward.y = 0f;

				transform.position = wallHitPoint + shootOffset * reflectForward.normalized;
				transform.forward = reflectForward.normalized;
			}
		}

		//Move to player - Activation
		if (!shouldKillTarget) {
			// The pull starts when the point 0.6 behind the weapon is within 7 units of a living
			// owner. moveToPlayerVelocity is reset only by shootWeapon and hideWeapon, so it keeps
			// growing across steps. In FixedUpdate, Time.deltaTime returns the fixed step.
			if (!player.isDead) {
				if (Vector3.Distance (transform.position - transform.forward * 0.6f, player.transform.position) < 7f) {
					Vector3 velocityMovement = Vector3.zero;
					Vector3 playerDirection = (player.transform.position - transform.position).normalized;
					
					moveToPlayerVelocity += moveToPlayerAcceleration * Time.deltaTime;

					velocityMovement = playerDirection * moveToPlayerVelocity * Time.deltaTime;

					// forward points away from the player, so the back point measured 0.6 behind
					// faces them.
					transform.forward = -playerDirection;
					transform.position += velocityMovement;
				}

				//Pick up the weapon if near player
				if (Vector3.Distance (transform.position - transform.forward * 0.6f, player.transform.position) < 1.5f) {
					hideWeapon ();
				}
			}
		}
	}

	/// <summary>
	/// Runs after the Update and FixedUpdate movement, so the flattening covers all of it.
	/// </summary>
	void LateUpdate () {
		Vector3 latePos = transform.position;
		latePos.y = 0f;
		transform.position = latePos;
	}

	/// <summary>
	/// Position and activation come first, and then the counters and flags are reset for the throw.
	/// The trail is placed after forward is set, so it sits behind the new direction.
	/// </summary>
	public void shootWeapon (Vector3 direction) {
		transform.position = player.transform.position + 1.5f * direction;
		gameObject.SetActive (true);

		moveToPlayerVelocity = 0f;
		hitCount = 0;

		weaponKills = 0;

		velocity = initialVelocity;
		transform.forward = direction.normalized;

		shouldStop = false;
		shouldKillTarget = true;
		hitPlayer = false;
		runSplashOnce = true;

		trailParticleSystem.transform.position = transform.position - shootOffset * transform.forward * 1.7f;
		trailParticleSystem.transform.rotation = Quaternion.Euler (270, transform.rotation.eulerAngles.y, 0);

		trailParticleSystem.Play ();
		SoundManager.Instance.playWeaponShoot ();
	}

	/// <summary>
	/// Normal enemies bounce and stop the weapon. Fans bounce and are pushed but are not killed
	/// here; they count as a kill only if stunned and not invulnerable. Other types are killed
	/// without a bounce, so the weapon keeps flying.
	/// </summary>
	public void killEnemy(RaycastHit hit) {
		Enemy enemy = hit.rigidbody.GetComponent<Enemy> ();
		//Do custom actions depending on the enemy
		if (enemy.currentType == EnemyType.Normal) {
			//Bounce effect
			Vector3 reflectForward = Vector3.Reflect (transform.forward, hit.normal);
			reflectForward.y = 0f;
			Vector3 hitPoint = hit.point;
			hitPoint.y = 0f;
			
			transform.position = hitPoint + shootOffset * reflectForward.normalized;
			transform.forward = reflectForward.normalized;
			shouldStop = true;

			player.killEnemyByPlayer ();
			enemy.kill ();
			
			processCombo (enemy.transform.position);

		} else if (enemy.currentType == EnemyType.Fan) {
			Fan fan = (Fan)enemy;
			//Bounce effect
			Vector3 reflectForward = Vector3.Reflect (transform.forward, hit.normal);
			reflectForward.y = 0f;
			Vector3 hitPoint = hit.point;
			hitPoint.y = 0f;
			
			transform.position = hitPoint + shootOffset * reflectForward.normalized;
			transform.forward = reflectForward.normalized;
			shouldStop = true;
			
			fan.push (transform.forward);

			//If it has been pushed, stop the fight
			if (fan.isStunned && !fan.isInvul) {
				player.killEnemyByPlayer ();
				processCombo (enemy.transform.position);
			}
		} 
		else {
			player.killEnemyByPlayer();
			enemy.kill ();
			processCombo (enemy.transform.position);
		}

		if (hitPlayer) {
			AchievementManager.Instance.addProgressAchievement(AchievementType.BounceKillEnemies);
		}
	}

	public void hideWeapon() {
		velocity = 0f;

		shouldKillTarget = false;
		shouldStop = false;
		hitCountStop = 1;
		
		moveToPlayerVelocity = 0f;
		
		// The weapon is parked far above the arena before deactivating. hitCount is not reset
		// here; shootWeapon does that.
		transform.position = new Vector3 (0f, 1000f, 0f);

		trailParticleSystem.Stop ();
		idleParticleSystem.Stop ();

		SoundManager.Instance.playWeaponPickup ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// weaponKills counts the kills in this throw. The 2nd kill triggers a simple combo, the 3rd
	/// shows only text, and the 4th and later trigger a multiple combo. Every kill from the 2nd on
	/// shows its count.
	/// </summary>
	void processCombo(Vector3 position) {
		weaponKills++;

		if (weaponKills > 1) {
			if (weaponKills == 2) {
				ComboManager.Instance.doSimpleCombo ();
			}
			else if (weaponKills >= 4) {
				ComboManager.Instance.doMultipleCombo ();
			}

			ComboManager.Instance.createTextCombo (weaponKills, position);
		}
	}
}
