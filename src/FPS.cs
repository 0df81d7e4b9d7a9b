/*
 * Shows a frame-rate readout in a UI Text, refreshed every updateInterval seconds of real time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {
	public float updateInterval = 0.5f;
	public Text label;
	
	private float accum = 0;
	private int frames = 0;
	private float timeleft;
	void Awake()
	{
	}
	
	void  Start ()
	{
		timeleft = updateInterval;  
	}
	
	void  Update ()
	{
		timeleft -= Time.unscaledDeltaTime;
		// Each frame adds its own rate scaled by timeScale, and the average is shown; frames of
		// 1/60 s at timeScale 1 give 60.00 FPS.
		accum += Time.timeScale/Time.unscaledDeltaTime;
		++frames;
		
		if( timeleft <= 0.0 )
		{
			float fps = accum/frames;
			string str = System.String.Format("{0:F2} FPS",fps);
			label.text = str;
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
