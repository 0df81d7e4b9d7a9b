/*
 * Plays an enemy's spawn effects: antecipation plays the spawn sound and lead-in particles,
 * startSpawn plays the burst, and finishSpawn shakes the camera and enables enemyCollider.
 */
using UnityEngine;

public class SpawnParticles : MonoBehaviour
{
    public ParticleSystem spawnAntecipation;
    public ParticleSystem spawnBurst;
    public Collider enemyCollider;

	// Use this for initialization
	void Start ()
    {
		
	}

    public void antecipation()
    {
        SoundManager.Instance.playEnemySpawn();
        spawnAntecipation.Play();
    }

    public void startSpawn()
    {
        spawnBurst.Play();
    }

    public void finishSpawn()
    {
        CameraShake.Instance.shake(Vector3.forward, 0.25f);
        enemyCollider.enabled = true;
    }
}
