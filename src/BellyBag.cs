/*
 * Drives a thrown projectile across a bounded arena. shootWeapon places and aims it, Update moves
 * it along its forward axis, FixedUpdate handles hits, wall bounces and the pull back toward the
 * player, and LateUpdate fixes its height. Enemy hits go through killEnemy and processCombo, which
 * count kills per throw and report combos, while obstacle and tentacle hits reflect it. Every
 * bounce raises hitWallCount, and once the count passes hitCountStop the next arena wall ends the
 * flight through destroyBellyBag. hideWeapon zeroes velocity, parks and deactivates the object, so
 * velocity and shouldKillTarget decide which per-frame branches run.
 */
using System;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

public class BellyBag : MonoBehaviour
{
    public Player player;
    public LayerMask layerMask;
    public ParticleSystem trailParticleSystem;
    public SmokeTrail rainbowTrailRenderer;
    /// <summary>
    /// Kills made by the current throw. processCombo counts it up, and shootWeapon and
    /// destroyBellyBag reset it to zero.
    /// </summary>
    [HideInInspector]
    public int weaponKills;

    /// <summary>
    /// Speed restored by shootWeapon on each throw, in units per second along transform.forward.
    /// </summary>
    private float initialVelocity = 40f;
    /// <summary>
    /// Current speed. Update moves the bag only while it is above 0.3, and hideWeapon and
    /// destroyBellyBag set it to 0 to stop both movement and the hit raycast.
    /// </summary>
    [HideInInspector]
    public float velocity = 40f;

    private bool shouldKillTarget;
    private bool shouldStop;
    /// <summary>
    /// Bounce limit. shootWeapon sets it to 7, so an arena-wall bounce that brings hitWallCount to
    /// 8 or more destroys the bag. hideWeapon lowers it to 1 until the next throw.
    /// </summary>
    private int hitCountStop = 7;
    private int hitWallCount;

    /// <summary>
    /// Throws since initBellyBag. destroyBellyBag compares it with powerUpMaxShoots to decide
    /// whether to call the player's startDeactivatePowerUp.
    /// </summary>
    private int powerUpShoots;
    private int powerUpMaxShoots = 1;

    /// <summary>
    /// Speed of the pull toward the player. FixedUpdate grows it by moveToPlayerAcceleration each
    /// physics step, and shootWeapon and hideWeapon zero it.
    /// </summary>
    private float moveToPlayerVelocity;
    /// <summary>
    /// Distance from a bounce point at which the bag is placed again along its new heading.
    /// </summary>
    private float shootOffset = 1f;
    private float moveToPlayerAcceleration = 70f;

    private void Start()
    {
        // The trail emitter sits half a unit behind the bag, turns with the bag's yaw and is
        // rolled 270 degrees about z.
        trailParticleSystem.transform.position = transform.position - transform.forward * 0.5f;
        trailParticleSystem.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 270f);
    }

    private void Update()
    {
        //trail update position
        trailParticleSystem.transform.position = transform.position - transform.forward * 0.5f;
        trailParticleSystem.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 270f);

        //move weapon forward
        Vector3 newPosition = Vector3.zero;

        // Below 0.3 the bag counts as stopped. Movement uses frame time, so a speed of 40 at 60
        // frames per second moves it about 0.67 units per frame.
        if (velocity > 0.3f)
        {
            newPosition = transform.forward * velocity * Time.deltaTime;
            transform.position += newPosition;
        }

        // These bounds lie outside the bounce walls in FixedUpdate (x ±17.5, z -12 and 13). They
        // catch a bag that gets past a wall between checks: it is hidden and the player's
        // bellyBackOutScreen is called.
        if (transform.position.x < -20 || transform.position.x > 20 || transform.position.z < -15 ||
            transform.position.z > 15)
        {
            hideWeapon();
            player.bellyBackOutScreen();
        }
    }

    /// <summary>
    /// Runs on the physics step in this order: a raycast over the path just travelled, then the
    /// four arena walls, then the pull back to the player. Time.deltaTime here returns the fixed
    /// step length.
    /// </summary>
    private void FixedUpdate()
    {
        //kills
        if (velocity > 0.3f)
        {
            RaycastHit hit;
            Vector3 posCenter = transform.position;
            posCenter.y = 2f;
            // The ray starts 1.2 units behind the bag at height 2 and runs 1.2 units forward to
            // its current position. It sweeps the segment just crossed, not the space ahead.
            if (Physics.Raycast(posCenter - 1.2f * transform.forward, transform.forward, out hit, 1.2f, layerMask))
            {
                // Trigger colliders are skipped, so a tentacle that is still spawning or
                // shrinking, and so is a trigger, is never hit.
                if (!hit.collider.isTrigger)
                {
                    //kill enemy
                    if (hit.collider.CompareTag("Enemy"))
                    {
                        // Enemies die only during a live throw. Otherwise the bag passes through
                        // them without bouncing.
                        if (shouldKillTarget)
                        {
                            killEnemy(hit);
                        }
                    }

                        //hit wall
                    else if (hit.collider.CompareTag("Obstacle"))
                    {
                        // Obstacle and tentacle bounces raise the count too, but only an
                        // arena-wall bounce checks it to destroy the bag.
                        hitWallCount++;
                        if (hitWallCount > hitCountStop)
                        {
                            shouldStop = true;
                        }
                        Vector3 reflectedPosition = hit.point;
                        reflectedPosition.y = 0f;
                        // The reflection is flattened to the ground plane. The bag is then moved
                        // 1.2 units out from the hit point along the new heading, the same length
                        // as the ray.
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, hit.normal);
                        reflectedDirection.y = 0f;
                        transform.position = hit.point + 1.2f * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                    }
                        //hit tentacle
                    else if (hit.collider.CompareTag("Tentacle"))
                    {
                        hitWallCount++;
                        if (hitWallCount > hitCountStop)
                        {
                            shouldStop = true;
                        }
                        // The tentacle's collider must carry a Tentacle component. kill starts its
                        // shrink and makes the collider a trigger, so later rays ignore it.
                        Tentacle tentacle = hit.collider.GetComponent<Tentacle>();
                        tentacle.kill();
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, hit.normal);
                        reflectedDirection.y = 0f;
                        Vector3 reflectedPosition = hit.point;
                        reflectedPosition.y = 0f;
                        // Unlike the obstacle case, the hit point is flattened to y 0 before the
                        // offset is added. LateUpdate then lifts the bag back to y 1.
                        transform.position = reflectedPosition + shootOffset * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                        SoundManager.Instance.playWeaponHitTentacle();
                    }
                }
            }
        }

        //left wall

        if (transform.forward.x < 0)
        {
            // The left wall is checked only while the bag heads in -x, so a bag just sent back
            // from it is not caught a second time while still past the line.
            if (transform.position.x < -17.5f)
            {
                // The contact point is clamped onto the wall line and the ground. It anchors the
                // particles, the trail emitter and the relaunch.
                Vector3 hitWallPoint = transform.position;
                hitWallPoint.x = -17.5f;
                hitWallPoint.y = 0f;


                // Example: after shootWeapon the limit is 7, so counts 1 to 7 relaunch the bag and
                // a count of 8 destroys it here.
                hitWallCount++;
                if (hitWallCount > hitCountStop)
                {
                    ParticleManager.Instance.playBellyBagDestroyed(hitWallPoint, Vector3.right);

                    destroyBellyBag();
                }
                else
                {
                    trailParticleSystem.transform.position = hitWallPoint;
                    ParticleManager.Instance.playWeaponWallHit(hitWallPoint, Vector3.right);

                    // After a bounce the bag aims straight at the nearest target if
                    // getClosestEnemy finds one. Otherwise it mirrors its heading off the wall.
                    Vector3 closedEnemyPosition = Vector3.zero;
                    if (getClosestEnemy(out closedEnemyPosition))
                    {
                        Vector3 dir = (closedEnemyPosition - hitWallPoint).normalized;
                        dir.y = 0f;
                        transform.position = hitWallPoint + shootOffset * dir.normalized;
                        transform.forward = dir;
                    }
                    else
                    {
                        // Example: heading (-1,0,0) reflected off normal (1,0,0) becomes (1,0,0),
                        // then a random yaw of up to 20 degrees either way is added.
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, Vector3.right);
                        reflectedDirection.y = 0f;
                        float angle = UnityEngine.Random.Range(-20f, 20f);
                        //random inclination
                        reflectedDirection = Quaternion.AngleAxis(angle, Vector3.up) * reflectedDirection;
                        transform.position = hitWallPoint + shootOffset * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                    }
                }
            }
        }

        // The right, bottom and top walls repeat the left-wall steps with their own line and
        // inward normal.
        if (transform.forward.x > 0)
        {
            if (transform.position.x > 17.5f)
            {
                Vector3 hitWallPoint = transform.position;
                hitWallPoint.x = 17.5f;
                hitWallPoint.y = 0f;
                hitWallCount++;
                if (hitWallCount > hitCountStop)
                {
                    ParticleManager.Instance.playBellyBagDestroyed(hitWallPoint, Vector3.left);
                    destroyBellyBag();
                }
                else
                {
                    trailParticleSystem.transform.position = hitWallPoint;
                    ParticleManager.Instance.playWeaponWallHit(hitWallPoint, Vector3.left);

                    Vector3 closedEnemyPosition = Vector3.zero;
                    if (getClosestEnemy(out closedEnemyPosition))
                    {
                        Vector3 dir = (closedEnemyPosition - hitWallPoint).normalized;
                        dir.y = 0f;
                        transform.position = hitWallPoint + shootOffset * dir.normalized;
                        transform.forward = dir;
                    }
                    else
                    {
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, Vector3.left);
                        reflectedDirection.y = 0f;
                        float angle = UnityEngine.Random.Range(-20f, 20f);
                        //random inclination
                        reflectedDirection = Quaternion.AngleAxis(angle, Vector3.up) * reflectedDirection;
                        transform.position = hitWallPoint + shootOffset * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                    }
                }
            }
        }

        // Bottom wall at z -12 with inward normal +z.
        if (transform.forward.z < 0)
        {
            if (transform.position.z < -12f)
            {
                Vector3 hitWallPoint = transform.position;
                hitWallPoint.z = -12f;
                hitWallPoint.y = 0f;

                hitWallCount++;
                if (hitWallCount > hitCountStop)
                {
                    ParticleManager.Instance.playBellyBagDestroyed(hitWallPoint, Vector3.forward);
                    destroyBellyBag();
                }
                else
                {
                    trailParticleSystem.transform.position = hitWallPoint;
                    ParticleManager.Instance.playWeaponWallHit(hitWallPoint, Vector3.forward);

                    Vector3 closedEnemyPosition = Vector3.zero;
                    if (getClosestEnemy(out closedEnemyPosition))
                    {
                        Vector3 dir = (closedEnemyPosition - hitWallPoint).normalized;
                        dir.y = 0f;
                        transform.position = hitWallPoint + shootOffset * dir.normalized;
                        transform.forward = dir;
                    }
                    else
                    {
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, Vector3.forward);
                        reflectedDirection.y = 0f;
                        float angle = UnityEngine.Random.Range(-20f, 20f);
                        //random inclination
                        reflectedDirection = Quaternion.AngleAxis(angle, Vector3.up) * reflectedDirection;
                        transform.position = hitWallPoint + shootOffset * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                    }
                }
            }
        }

        // Top wall at z 13, one unit farther from the centre than the bottom wall.
        if (transform.forward.z > 0)
        {
            if (transform.position.z > 13f)
            {
                Vector3 hitWallPoint = transform.position;
                hitWallPoint.z = 13f;
                hitWallPoint.y = 0f;

                hitWallCount++;
                if (hitWallCount > hitCountStop)
                {
                    ParticleManager.Instance.playBellyBagDestroyed(hitWallPoint, Vector3.back);
                    destroyBellyBag();
                }
                else
                {
                    trailParticleSystem.transform.position = hitWallPoint;
                    ParticleManager.Instance.playWeaponWallHit(hitWallPoint, Vector3.back);

                    Vector3 closedEnemyPosition = Vector3.zero;
                    if (getClosestEnemy(out closedEnemyPosition))
                    {
                        Vector3 dir = (closedEnemyPosition - hitWallPoint).normalized;
                        dir.y = 0f;
                        transform.position = hitWallPoint + shootOffset * dir.normalized;
                        transform.forward = dir;
                    }
                    else
                    {
                        Vector3 reflectedDirection = Vector3.Reflect(transform.forward, Vector3.back);
                        reflectedDirection.y = 0f;
                        float angle = UnityEngine.Random.Range(-20f, 20f);
                        //random inclination
                        reflectedDirection = Quaternion.AngleAxis(angle, Vector3.up) * reflectedDirection;
                        transform.position = hitWallPoint + shootOffset * reflectedDirection.normalized;
                        transform.forward = reflectedDirection.normalized;
                    }
                }
            }
        }


        //if player is near, pull the weapon towards him
        if (Vector3.Distance(transform.position - transform.forward * 0.6f, player.transform.position) < 7 &&
            !shouldKillTarget && !player.isDead)
        {
            // The pull runs only after the throw is no longer live and while the player is alive.
            // Distance is measured from a point 0.6 units behind the bag. Speed grows by 70 units
            // per second each second, so after 0.5 s of pull the bag moves at about 35.
            Vector3 newPosition = Vector3.zero;
            Vector3 direction = (player.transform.position - transform.position).normalized;
            moveToPlayerVelocity += moveToPlayerAcceleration * Time.deltaTime;
            newPosition = direction * moveToPlayerVelocity * Time.deltaTime;

            // Facing away from the player puts the point 0.6 units behind the bag on the player's
            // side, and both distance checks use that point.
            transform.forward = -direction;
            transform.position += newPosition;
        }

        //or if he is really near, disable it
        if (Vector3.Distance(transform.position - transform.forward * 0.6f, player.transform.position) < 1.5f &&
            !shouldKillTarget && !player.isDead)
        {
            // Within 1.5 units the bag is caught and hidden. This skips destroyBellyBag's power-up
            // and combo handling.
            hideWeapon();
        }
    }

    private void LateUpdate()
    {
        // Bounces leave the bag at y 0 and the raycast works at y 2. After all updates each frame,
        // the bag is set to y 1 and the trail emitter to y 2.
        Vector3 weaponPosition = transform.position;
        weaponPosition.y = 1f;
        transform.position = weaponPosition;
        Vector3 trailPosition = trailParticleSystem.transform.position;
        trailPosition.y = 2f;
        trailParticleSystem.transform.position = trailPosition;
    }

    /// <summary>
    /// Resets the bounce and throw counters and deactivates the object. powerUpShoots returns to
    /// zero only here.
    /// </summary>
    public void initBellyBag()
    {
        hitWallCount = 0;
        powerUpShoots = 0;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends a flight at the bounce limit. After a throw powerUpShoots is at least 1, so with
    /// powerUpMaxShoots at 1 a destroy that follows a throw calls startDeactivatePowerUp.
    /// </summary>
    private void destroyBellyBag()
    {
        velocity = 0;
        shouldKillTarget = false;
        shouldStop = false;
        hitWallCount = 0;
        weaponKills = 0;
        trailParticleSystem.Stop();
        // The rainbow trail stops emitting here. shootWeapon turns it back on through resetTrails.
        rainbowTrailRenderer.Emit = false;

        if (powerUpShoots >= powerUpMaxShoots)
        {
            player.startDeactivatePowerUp();
        }

        hideWeapon();


        ComboManager.Instance.hideCombo();
    }

    public void shootWeapon(Vector3 direction)
    {
        Vector3 newDirection = direction;
        Vector3 closedEnemyPosition = Vector3.zero;
        // The bag starts 1.5 units from the player and flies toward the nearest target if there is
        // one, else along the given direction.
        if (getClosestEnemy(out closedEnemyPosition))
        {
            // The target is chosen by its distance from Susie, not from the bag. The aim runs from
            // the player to that target, flattened to the ground plane.
            Vector3 dir = (closedEnemyPosition - player.transform.position).normalized;
            dir.y = 0f;
            newDirection = dir;
        }


        transform.position = player.transform.position + 1.5f * newDirection;
        gameObject.SetActive(true);
        powerUpShoots++;
        // Each throw restores the limit of 7 and clears the kill count, pull speed and stop flag.
        // Setting shouldKillTarget enables enemy kills and blocks the pull to the player.
        hitWallCount = 0;
        hitCountStop = 7;
        weaponKills = 0;
        moveToPlayerVelocity = 0f;
        velocity = initialVelocity;
        transform.forward = newDirection.normalized;
        shouldStop = false;
        shouldKillTarget = true;
        trailParticleSystem.transform.position = transform.position - transform.forward * 0.5f;
        trailParticleSystem.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 270f);
        trailParticleSystem.Play();
        if (rainbowTrailRenderer == null)
        {
            // The trail component is looked up under the particle emitter only when none was
            // assigned.
            rainbowTrailRenderer = trailParticleSystem.GetComponentInChildren<SmokeTrail>();
        }
        // The trail is emptied and given zero lifetime, and resetTrails restores it 0.01 s later.
        // This way no streak is drawn from the parked position at y 1000 to the launch point.
        rainbowTrailRenderer.Emit = false;
        rainbowTrailRenderer.ClearSystem(true);
        rainbowTrailRenderer.TrailData.Lifetime = 0f;
        Invoke("resetTrails", 0.01f);
    }

    public void killEnemy(RaycastHit hit)
    {
        // The enemy is reached through the hit's rigidbody, which must carry an Enemy component.
        // An invulnerable enemy neither dies nor deflects the bag.
        Enemy deadEnemy = hit.rigidbody.GetComponent<Enemy>();
        if (!deadEnemy.isInvul)
        {
            player.kills++;
            ParticleManager.Instance.playEnemyDead(transform.position, transform.forward);
            deadEnemy.kill();
            // The combo text is placed at the enemy's position, not the bag's.
            processCombo(deadEnemy.transform.position);
        }
    }

    public void hideWeapon()
    {
        // Stops the bag and parks it far above the arena at y 1000 before deactivating it.
        // hitCountStop stays at 1 until shootWeapon sets it again.
        velocity = 0;
        shouldKillTarget = false;
        shouldStop = false;
        hitCountStop = 1;
        moveToPlayerVelocity = 0f;
        transform.position = new Vector3(0, 1000, 0);
        trailParticleSystem.Stop();
        gameObject.SetActive(false);
    }

    private void resetTrails()
    {
        // Restores the trail lifetime that shootWeapon set to zero, once the bag is at its launch
        // point.
        rainbowTrailRenderer.TrailData.Lifetime = 2.5f;
        rainbowTrailRenderer.Emit = true;
    }

    /// <summary>
    /// Scans the active enemies and keeps the one nearest Susie, with ties going to the earlier
    /// entry. A non-empty list always yields a result, since any distance beats infinity. With no
    /// active enemies it asks TentacleManager for the tentacle nearest the bag.
    /// </summary>
    public bool getClosestEnemy(out Vector3 closest)
    {
        bool enemyAvaileble = false;
        closest = Vector3.zero;
        Vector3 pos = Susie.Instance.transform.position;
        //find closest position from list of active Enemies		
        if (WaveManager.activeEnemies.size > 0)
        {
            float closestDistance = float.PositiveInfinity;
            for (int i = 0; i < WaveManager.activeEnemies.size; i++)
            {
                float dist = Vector3.Distance(pos, WaveManager.activeEnemies[i].transform.position);

                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closest = WaveManager.activeEnemies[i].transform.position;
                    enemyAvaileble = true;
                }
            }
        }
        else
        {
            enemyAvaileble = TentacleManager.Instance.getClosestTentacle(transform.position, out closest);
        }

        return enemyAvaileble;
    }

    /// <summary>
    /// Rotates point about pivot by Euler angles in degrees. Example: point (1,0,0), pivot at the
    /// origin and angles (0,90,0) give (0,0,-1).
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }

    /// <summary>
    /// The second kill of a throw triggers a simple combo, the third only shows text, and every
    /// kill from the fourth on triggers a multiple combo. Each kill from the second on shows text
    /// with the running count.
    /// </summary>
    private void processCombo(Vector3 position)
    {
        //raise kill amount
        weaponKills++;

        //registered combo
        if (weaponKills > 1)
        {
            if (weaponKills == 2)
            {
                ComboManager.Instance.doSimpleCombo();
            }
            else if (weaponKills >= 4)
            {
                ComboManager.Instance.doMultipleCombo();
            }

            ComboManager.Instance.createTextCombo(weaponKills, position);
        }
    }
}
