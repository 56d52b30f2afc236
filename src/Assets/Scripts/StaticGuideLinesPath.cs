/*
 * Animates a fixed, serialized list of guide lines that make up one hint path. ShowPath and Hide
 * start a staggered fade, in which lines begin one after another every TimeBetweenLines and lines
 * that fade out to zero become invisible. The mark animation highlights one line at a time. Every
 * timer is scaled by the magnitude of the game speed, and the sign of the speed sets which way the
 * mark moves, wrapping at both ends. PathVisible judges the whole path by its first line.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticGuideLinesPath : MonoBehaviour 
{
	
    [SerializeField]
	private List<StaticGuideLine> path = new List<StaticGuideLine>();
	public float MarkedTime = 0.5f;
	public float LineFadeTime = 0.5f;
	public float TimeBetweenLines = 0.0f;
	
	private int markedIndex = 0;
	private int fadeIndex = 0;
	private int lastFinished = 0;
	private bool bFading = false;
	private bool bMarking = false;
	private float elapsedMarkedTime = 0.0f;
	private float currentFadeLineTime = 0.0f;
	private float fadeSpeed = 0.0f;
	private float finalAlpha = 0.0f;
	private float startAlpha = 0.0f;
	

    public bool PathVisible
    {
        get
        {
            // Requires a non-empty list; the first line's renderer state stands for the whole
            // path.
            return path[0].Visible;
        }
    }

	public void ShowPath(bool inmediatly)
	{
		if( inmediatly )
		{
			for(int i=0; i < path.Count; i++)
				path[i].Visible = true;
		}
		else if(path.Count>0)
		{
			fadeSpeed = 1.0f/LineFadeTime;
			fadeIndex = 0;
			lastFinished = 0;
			currentFadeLineTime = TimeBetweenLines;
			startAlpha = 0;
			finalAlpha = 1.0f;
			path[fadeIndex].SetMaterialAlpha(startAlpha);
			path[fadeIndex].Visible = true;
			bFading = true;
		}
	}
	
	public void Hide(bool inmediatly)
	{
		if(inmediatly)
		{
			for(int i=0; i<path.Count; i++)
				path[i].Visible = false;
			// Stops any fade in progress so Update does not make lines visible again.
			bFading = false;
		}
		else if(path.Count>0)
		{
			fadeSpeed = -1.0f/LineFadeTime;
			fadeIndex = 0;
			lastFinished = 0;
			currentFadeLineTime = TimeBetweenLines;
			startAlpha = 1.0f;
			finalAlpha = 0;
			path[fadeIndex].SetMaterialAlpha(startAlpha);
			path[fadeIndex].Visible = true;
			bFading = true;
		}
		
		StopMarkAnimation();
	}
	
	public void StartMarkAnimation()
	{
		if(path.Count>0)
		{
			// Clears the line that was highlighted before resetting, since a restart may come from
			// any index.
			path[markedIndex].Marked = false;
			markedIndex = 0;
			path[0].Marked = true;
			elapsedMarkedTime = MarkedTime;
			bMarking = true;
		}
	}
	
	public void StopMarkAnimation()
	{
		if(path.Count>0)
		{
			bMarking = false;
			path[markedIndex].Marked = false;
		}
	}
	
	void Update () 
	{
		if(bFading)
		{
			for(int i=lastFinished; i<=fadeIndex; i++)
			{
				// Lines that are not visible are skipped and do not count toward lastFinished.
				if(path[i].Visible)
				{
					path[i].SetMaterialAlpha(path[i].Alpha + 
				                         Time.deltaTime*fadeSpeed*Mathf.Abs(GameManager.Instance.GetGameSpeed()));
					if(path[i].Alpha == finalAlpha)
					{
						// Hiding a line at zero alpha also unmarks it through the Visible setter.
						if(path[i].Alpha == 0f)
							path[i].Visible = false;
						if(i>=lastFinished)
							lastFinished++;
						if(lastFinished == path.Count)
						{
							bFading = false;
							break;
						}
					}
				}
			}
			// The stagger between lines uses the same speed scaling as the fade.
			currentFadeLineTime -= Time.deltaTime * Mathf.Abs( GameManager.Instance.GetGameSpeed() );
			if(currentFadeLineTime <= 0)
			{
				currentFadeLineTime = TimeBetweenLines;
				if(fadeIndex<path.Count-1)
				{
					fadeIndex++;
					path[fadeIndex].SetMaterialAlpha(startAlpha);
					path[fadeIndex].Visible = true;
				}
			}
		}
		
		if(bMarking)
		{
			elapsedMarkedTime -= Time.deltaTime*Mathf.Abs(GameManager.Instance.GetGameSpeed());
			if(elapsedMarkedTime <= 0)
			{
				elapsedMarkedTime = MarkedTime;
				path[markedIndex].Marked = false;
				// Unity's Mathf.Sign returns 1 for zero, so the mark moves forward unless the
				// speed is negative.
				markedIndex += (int)Mathf.Sign(GameManager.Instance.GetGameSpeed());
				if( markedIndex < 0 )
				{
					// Example with 4 lines going backward: index 0 becomes -1, which wraps to 3.
					markedIndex = path.Count - 1;
				}
				
				// Going forward, index 3 in a 4-line path becomes 4 % 4 = 0.
				markedIndex = markedIndex % path.Count;
				path[markedIndex].Marked = true;
			}
		}
	}
}
