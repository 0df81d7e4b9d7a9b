/*
 * Moves an enemy toward Susie in separate hops, with a wait countdown and a walk countdown taking
 * turns. When a wait ends, it aims at the target, turns up to 45 degrees either way and moves;
 * when the walk ends, it stops dead. Update runs both countdowns and switches currentAction, and
 * FixedUpdate applies force only while the action is Move. finishActivate sets the pause length,
 * the first pause and the speed cap from the wave index, and touching ClothMountain lowers that
 * cap.
 */
using UnityEngine;

public class Lamp : Enemy
{
    public Animator animator;
    private Transform target;

    private float walkTimer = 0.0f;
    private float waitTimer = 0.0f;


    private float acceleration = 80.0f;
    /// <summary>
    /// This is a speed cap in units per second, not a vector. finishActivate overwrites it for each
    /// wave, and ClothMountain contact drops it to minVelocity until the next activation.
    /// </summary>
    private float velocity = 5.0f;
    private float minVelocity = 1.0f;

    private float walkDelay = 0.6f;
    private float waitDelay = 2.0f;

    protected override void Awake()
    {
        base.Awake();
        currentType = EnemyType.Lamp;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (currentAction != EnemyAction.Dead)
        {
            // The direction is re-aimed when the pause ends, so each hop heads to where the target
            // is now.
            if (waitTimer > 0.0f)
            {
                waitTimer -= Time.deltaTime;

                if (waitTimer <= 0.0f)
                {
                    movementDirection = (target.position - transform.position).normalized;
                    movementDirection = Quaternion.Euler(0.0f, Random.Range(-45.0f, 45.0f), 0.0f) * movementDirection;

                    currentAction = EnemyAction.Move;
                    walkTimer = walkDelay;

                    animator.SetTrigger("jump");
                }
            }


            if (walkTimer > 0.0f)
            {
                walkTimer -= Time.deltaTime;

                if (walkTimer <= 0.0f)
                {
                    
                    // Zeroing the velocity ends the hop at once, because FixedUpdate stops adding
                    // force when the action leaves Move.
                    rigidbody.velocity = Vector3.zero;

                    ParticleManager.Instance.playEnemyJump(transform.position);
                    SoundManager.Instance.playEnemyWalkLamp();

                    currentAction = EnemyAction.DoNothing;
                    waitTimer = waitDelay;
                }
            }
        }
    }


    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (currentAction == EnemyAction.Move)
        {
            rigidbody.AddForce(movementDirection * acceleration, ForceMode.Acceleration);

            // The velocity keeps its direction but its length is cut to the cap: with a cap of 5
            // and a speed of 6.2, it is rescaled to length 5.
            if (rigidbody.velocity.magnitude > velocity)
            {
                rigidbody.velocity = rigidbody.velocity.normalized * velocity;
            }
        }
    }


    protected override void LateUpdate()
    {
        base.LateUpdate();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("ClothMountain"))
        {
            velocity = minVelocity;
        }
    }

    protected override void OnCollisionStay(Collision collision)
    {
        base.OnCollisionStay(collision);
        
        if(collision.collider.CompareTag("ClothMountain") && WaveManager.Instance.waveIndex < 7)
        {
            velocity = minVelocity;
        }
    }

    public override void activate(Vector3 enemyPosition)
    {
        target = Susie.Instance.transform;
        movementDirection = (target.position - transform.position).normalized;

        movementDirection = Quaternion.Euler(0.0f, Random.Range(-45.0f, 45.0f), 0.0f) * movementDirection;

        walkTimer = 0.0f;
        waitTimer = 0.0f;

        base.activate(enemyPosition);
    }

    protected override void finishActivate()
    {
        base.finishActivate();

        currentAction = EnemyAction.DoNothing;

        // For example, waveIndex 5 gets waitDelay 1.8, a cap between 6.5 and 7.5, and a first
        // pause of 1.0 second.
        if(WaveManager.Instance.waveIndex < 5)
        {
            waitDelay = 2.0f;
            velocity = Random.Range(5.0f, 6.0f);
            waitTimer = waitDelay;
        }
           
        else if (WaveManager.Instance.waveIndex < 7)
        {
            waitDelay = 1.8f;
            velocity = Random.Range(6.5f, 7.5f);
            waitTimer = 1.0f;
        }
           
        else if (WaveManager.Instance.waveIndex < 10)
        {
            waitDelay = 1.8f;
            velocity = Random.Range(7.5f, 8.0f);
            waitTimer = 0.75f;
        }

        else {
            waitDelay = 1.6f;
            velocity = Random.Range(8.0f, 9.0f);
            waitTimer = 0.75f;
        }
        
    }

    public override void kill() {
        base.kill();
    }

}
