/*
 * Jitters this object around the position it had at Start for a given time, then puts it back.
 * Update uses real time, so the effect runs when Time.timeScale is zero. It moves the object at
 * most once every 0.05 s, to a random point within 0.2 units of that position.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

    private float timer;
    private float delayTimer;
    private float lastTime;
    private Vector3 originalPosition;
    private float variation = 0.2f;

	// Use this for initialization
	void Start ()
    {
        originalPosition = this.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    float deltaTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        if (timer > 0)
        {
            timer -= deltaTime;
            delayTimer += deltaTime;

            // Limits the jitter to about 20 steps a second, whatever the frame rate.
            if (delayTimer > 0.05f)
            {
                delayTimer = 0;

                this.transform.position = originalPosition;
                this.transform.position += Random.insideUnitSphere * variation;
            }

            if (timer <= 0)
            {
                this.transform.position = originalPosition;
            }
        }
	}

    /// <summary>
    /// Calling again while shaking restarts the countdown. The rest point stays the one from Start,
    /// so an object that has moved since snaps back there.
    /// </summary>
    public void shake(float duration)
    {

        delayTimer = 0;
        timer = duration;
    }
}
