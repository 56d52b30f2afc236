/*
 * Joins the guide lines of several hint segments into one ordered list and animates them as a
 * single route. ConstructPath fills the list from each entry of Paths in order, building segments
 * that are missing or when forced to. The fade and mark animations both index that list, so
 * ConstructPath must run before them. ShowPath and Hide start a staggered fade in which a new line
 * begins fading every TimeBetweenLines seconds. The mark animation highlights one line at a time
 * and then moves on, wrapping around to the first line.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GuideLines : MonoBehaviour 
{	
	/// <summary>
	/// Segments in route order: ChangeInitialPoint edits the first one and ChangeFinalPoint edits
	/// the last.
	/// </summary>
	public List<HintLinesScript> Paths = new List<HintLinesScript>();
	public float MarkedTime = 0.5f;
	public float LineFadeTime = 0.5f;
	public float TimeBetweenLines = 0.0f;
	
	private List<GuideLine> path = new List<GuideLine>();
	/// <summary>
	/// Line count cached by ConstructPath; the mark animation wraps around it.
	/// </summary>
	private int lines = 0;
	private int markedIndex = 0;
	/// <summary>
	/// Highest index that has started fading; lines after it have not begun yet.
	/// </summary>
	private int fadeIndex = 0;
	/// <summary>
	/// Count of lines that reached the target alpha; fading ends when it equals the list size.
	/// </summary>
	private int lastFinished = 0;
	private bool bFading = false;
	private bool bMarking = false;
	private float elapsedMarkedTime = 0.0f;
	private float currentFadeLineTime = 0.0f;
	/// <summary>
	/// Alpha change per second; positive when showing and negative when hiding.
	/// </summary>
	private float fadeSpeed = 0.0f;
	private float finalAlpha = 0.0f;
	private float startAlpha = 0.0f;
	
	public void ChangeFinalPoint(GameObject final)
	{
		if(Paths.Count>0)
		{
			Paths[Paths.Count-1].ChangeFinalPoint(final);
		}
	}
	
	public void ChangeInitialPoint(GameObject start)
	{
		if(Paths.Count>0)
		{
			Paths[0].ChangeStartPoint(start);
		}
	}
	
	public void ConstructPath(bool forceToConstruct)
	{
		path.Clear();
		for(int i=0; i<Paths.Count; i++)
		{
			if(!Paths[i].PathConstructed || forceToConstruct)
			{
				Paths[i].ConstructPath();
			}
			// Lines are appended in segment order, so the flat index runs from the first segment's
			// start to the last segment's end.
			path.AddRange(Paths[i].Path.Path);
		}
		lines = path.Count;
	}
	
	public void ShowPath(bool inmediatly)
	{
		if(inmediatly)
		{
			for(int i=0; i<Paths.Count; i++)
				Paths[i].Path.ShowPath();
		}
		else if(path.Count>0)
		{
			// With LineFadeTime 0.5 the speed is 2 alpha units per second, so each line takes half
			// a second to go from 0 to 1.
			fadeSpeed = 1.0f/LineFadeTime;
			fadeIndex = 0;
			lastFinished = 0;
			// Only the first line starts now; Update starts the rest one at a time as this
			// countdown expires.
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
			for(int i=0; i<Paths.Count; i++)
				Paths[i].Path.HidePath();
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
		
		// Hiding always ends the marking, and it does so even when the hide is immediate.
		StopMarkAnimation();
	}
	
	public void StartMarkAnimation()
	{
		if(path.Count>0)
		{
			markedIndex = 0;
			path[0].Marked = true;
			// The first step happens after a full MarkedTime, not on the next frame.
			elapsedMarkedTime = MarkedTime;
			bMarking = true;
		}
	}
	
	public void StopMarkAnimation()
	{
		if(path.Count>0)
		{
			bMarking = false;
			// Unmarks whichever line is highlighted at the moment, so the index is left where it
			// stopped.
			path[markedIndex].Marked = false;
		}
	}
	
	void Update () 
	{
		if(bFading)
		{
			// Only lines from lastFinished up to fadeIndex are in progress; later ones stay hidden
			// until their turn.
			for(int i=lastFinished; i<=fadeIndex; i++)
			{
				path[i].SetMaterialAlpha(path[i].Alpha + Time.deltaTime*fadeSpeed);
				// Exact comparison: a line counts as finished only when its alpha equals the
				// target value exactly.
				if(path[i].Alpha == finalAlpha)
				{
					if(i>=lastFinished)
						lastFinished++;
					if(lastFinished == path.Count)
					{
						bFading = false;
						break;
					}
				}
			}
			// With TimeBetweenLines at 0 the countdown expires every frame, so one more line
			// starts per frame.
			currentFadeLineTime -= Time.deltaTime;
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
			elapsedMarkedTime -= Time.deltaTime;
			if(elapsedMarkedTime <= 0)
			{
				elapsedMarkedTime = MarkedTime;
				path[markedIndex].Marked = false;
				markedIndex++;
				// Example with 5 lines: after index 4 the index becomes 5 % 5 = 0, so the mark
				// restarts at the first line.
				markedIndex = markedIndex % lines;
				path[markedIndex].Marked = true;
			}
		}
	}
}
