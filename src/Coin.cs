/*
 * Pulls a coin toward the first listed player within 7 units, measured from a point 0.6 units
 * behind the coin, with speed growing 60 units per second each second.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    private float moveToPlayerVelocity;
    private float moveToPlayerAcceleration = 60f;

    private bool runOnce = true;

    private void Start()
    {
    }

    private void Update()
    {
        for (int i = 0; i < PlayerCollection.Instance.players.Count; i++)
        {
            Player p = PlayerCollection.Instance.players[i];

            //if player is near, pull the coin towards him
            if (Vector3.Distance(transform.position - transform.forward * 0.6f, p.transform.position) < 7)
            {
                // The sucking sound plays once per coin, because runOnce is never set back.
                if (runOnce)
                {
                    runOnce = false;
                    SoundManager.Instance.playCoinSuckingUG();
                }
                Vector3 newPosition = Vector3.zero;
                Vector3 direction = (p.transform.position - transform.position).normalized;
                // Pull speed is never reset. Example: after half a second in range it reaches 30.
                moveToPlayerVelocity += moveToPlayerAcceleration * Time.deltaTime;
                newPosition = direction * moveToPlayerVelocity * Time.deltaTime;

                transform.forward = -direction;
                transform.position += newPosition;
                // Only one player pulls the coin per frame.
                break;
            }
        }
    }
}
