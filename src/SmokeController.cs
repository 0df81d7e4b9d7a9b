/*
 * Makes a particle smoke effect puff on and off, alternating random play and pause phases of 2 to
 * 4 seconds each.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class SmokeController : MonoBehaviour {

    private ParticleSystem smoke;
    private float playTimer;
    private float waitTimer;

	// Use this for initialization
	void Start () {
        smoke = particleSystem;
        playTimer = Random.Range(2.0f, 4.0f);
        smoke.Play();
	}
	
	// Update is called once per frame
	void Update () {
        // Only one timer is counted down at a time; when it runs out, it starts the other phase
        // with a fresh random length.
        if (playTimer > 0.0f)
        {
            playTimer -= Time.deltaTime;
            if (playTimer <= 0.0f)
            {
                waitTimer = Random.Range(2.0f, 4.0f);
              smoke.Stop();
              }
		}
		else
		if (waitTimer > 0.0f)
        {
            waitTimer -= Time.deltaTime;
            if (waitTimer <= 0.0f)
            {
                playTimer = Random.Range(2.0f, 4.0f);
                smoke.Play();
            }
		}
	}
}
