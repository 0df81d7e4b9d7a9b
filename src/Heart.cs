/*
 * A pickup that gives Susie one life, up to 3, when a living player touches it. It then plays its
 * hide animation and turns itself off half a second later.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public Animator heartAnimator;
    private float timerToDeactivate = 0f;

    private void Start()
    {
    }

    private void Update()
    {
        if (timerToDeactivate > 0f)
        {
            timerToDeactivate -= Time.deltaTime;
            if (timerToDeactivate <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            Player p = collision.rigidbody.GetComponent<Player>();
            if (!p.isDead)
            {
                if (Susie.Instance.life < 3)
                {
                    Susie.Instance.life += 1;
                    Debug.Log("Susie Lives > " + Susie.Instance.life);
                    ParticleManager.Instance.playPickupHeart(p.transform.position);
                    SingleplayerUI.Instance.restoreSusieLife(Susie.Instance.life);
                }
                // The heart is used up even at full life. Disabling the collider stops a second
                // pickup during the hide animation.
                collider.enabled = false;
                heartAnimator.SetTrigger("hide");

                timerToDeactivate = 0.5f;
            }
        }
    }

    public void activate(Vector3 position)
    {
        // A heart that is already active stays where it is.
        if (!gameObject.activeInHierarchy)
        {
            transform.position = position;
            collider.enabled = true;
            gameObject.SetActive(true);
        }
    }
}
