/*
 * A spawned obstacle that grows in as a trigger and turns solid after 0.8 s. While solid it pushes
 * living players away on contact. On kill it shrinks, becomes a trigger again and deactivates 0.5
 * s later. The shared static totalTentacles counts activations minus deactivations and never drops
 * below zero.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
    public Animator animator;
    private float deactivateTimer;
    private float activateTimer;

    public static int totalTentacles { get; private set; }
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (deactivateTimer > 0f)
        {
            deactivateTimer -= Time.deltaTime;
            if (deactivateTimer <= 0f)
            {
                deactivate();
            }
        }

        if (activateTimer > 0f)
        {
            activateTimer -= Time.deltaTime;
            if (activateTimer <= 0f)
            {
                // Until now the collider was a trigger, so it neither blocked players nor counted
                // for BellyBag's raycast, which skips triggers.
                collider.isTrigger = false;
            }
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            Player player = collision.rigidbody.GetComponent<Player>();
            if (!player.isDead)
            {
                Vector3 dir = player.transform.position - transform.position;
                // The push runs from the tentacle's centre toward the player and is not scaled by
                // distance.
                player.pushPlayer(dir.normalized, EnemyType.None);
            }
        }
    }

    public void activate(Vector3 position)
    {
        collider.isTrigger = true;
        transform.position = position;
        gameObject.SetActive(true);
        animator.SetTrigger("scaleUp");
        ParticleManager.Instance.playTentacleSpawn(position);
        SoundManager.Instance.playTentacleSpawn();
        activateTimer = 0.8f;
        // Clearing deactivateTimer cancels a deactivation still pending from an earlier kill.
        deactivateTimer = 0f;
        totalTentacles++;
    }

    public void kill()
    {
        animator.SetTrigger("scaleDown");
        collider.isTrigger = true;
        // The count is unchanged here; it drops only in deactivate, when this timer runs out.
        deactivateTimer = 0.5f;
    }

    public void deactivate()
    {
        totalTentacles--;
        if (totalTentacles < 0)
            totalTentacles = 0;

        gameObject.SetActive(false);
    }
}
