using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationDelay : MonoBehaviour {

    private Animator componentAnimator;
    public float delayPlayAnimation = 1;
    private float timerPlayAnimation;

    public string animationStartTrigger = "";

	// Use this for initialization
	void Awake () {
        componentAnimator = GetComponent<Animator>();
        // The Animator stays disabled until delayPlayAnimation seconds have passed. A delay of 0
        // or less starts it on the first frame.
        componentAnimator.enabled = false;
        timerPlayAnimation = Mathf.Max(delayPlayAnimation, Mathf.Epsilon);
	}

    void Update()
    {
        if (this.timerPlayAnimation > 0)
        {
            this.timerPlayAnimation -= Time.deltaTime;
            if (this.timerPlayAnimation <= 0)
            {
                componentAnimator.enabled = true;
                if (!string.IsNullOrEmpty(this.animationStartTrigger))
                {
                    componentAnimator.SetTrigger(this.animationStartTrigger);
                }
                // Disabling itself here makes this component fire only once.
                enabled = false;
            }
        }
    }
	
}
