/*
 * Jitters a target object, such as a camera, back and forth along one direction for a set time,
 * then puts it back where it started. shake saves the rest position and starts a countdown; Update
 * spends that countdown in real time, so the effect still runs when Time.timeScale is zero. stop
 * ends it early. A single instance is reachable through Instance.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public GameObject target;
    private float timer;
    private float lastTime;
    private Vector3 originalPosition;
    private float variation = 0.5f;
    private Vector3 shakeDirection = Vector3.forward;
    public float shakeDuration;

    private static CameraShake _instance = null;
    public static CameraShake Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // lastTime starts at 0, so the first frame's delta is the whole time since startup, which
        // ends any shake that is already running.
        float deltaTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        if (timer > 0)
        {
            timer -= deltaTime;

            // Each frame offsets from the saved rest point, not the current position, so offsets
            // never build up. With variation 0.5 the target stays within 0.5 times the length of
            // shakeDirection.
            target.transform.position = originalPosition;
            target.transform.position += shakeDirection * Random.Range(-variation, variation);

            if (timer <= 0)
            {
                target.transform.position = originalPosition;
            }
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Uses a variation of 0.5 and the shakeDuration set in the Inspector.
    /// </summary>
    public void shake(Vector3 direction)
    {
        shake(direction, 0.5f);
    }

    public void shake(Vector3 direction, float variation)
    {
        shake(direction, variation, shakeDuration);
    }

    public void shake(Vector3 direction, float variation, float duration)
    {
        // A shake that is already running keeps its rest point, so the camera returns there.
        if (timer <= 0)
            originalPosition = target.transform.position;
        timer = duration;
        shakeDirection = direction;
        this.variation = variation;
    }

    public void stop()
    {
        if (timer > 0)
        {
            timer = 0;

            target.transform.position = originalPosition;
        }
    }
}
