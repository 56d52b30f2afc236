using UnityEngine;
using System;


public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public BitLabel lbFPS;

	// timing
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft = 0; // Left time for current interval
	
	// Use this for initialization
	void Start()
	{
		if( !lbFPS )
		{
			Debug.Log("UtilityFramesPerSecond needs a label");
			this.enabled = false;
			return;
		}

		//hide the FPS counter in the release version
		this.enabled = false;
		lbFPS.Visible = false;


		if(UnityEngine.Debug.isDebugBuild)
		{
			this.enabled = true;
			lbFPS.Visible = true;
		}
		
		timeleft = updateInterval;
	}

	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds the instantaneous rate scaled by timeScale. For example, deltaTime 0.02 at
		// timeScale 1 adds 50, and the interval's mean is taken below.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// frames is at least 1 here because it is incremented before this check.
			float fps = accum / frames;
			string format = String.Format("{0:F2} FPS",fps);

			lbFPS.Text = format;
			
			// Below 10 shows red, below 30 yellow, and anything else green.
			if(fps < 10)
				lbFPS.Color = Color.red;
			else if(fps < 30)
				lbFPS.Color = Color.yellow;
			else
				lbFPS.Color = Color.green;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
