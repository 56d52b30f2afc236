/*
 * Lays a chain of guide lines from a start point toward an end point on a flat plane. It steps
 * straight along the current heading and turns 90 degrees left or right, or makes a U-turn from
 * two left turns, whenever the end point falls behind that heading. The cursor fields
 * currentPosition, currentOrientation and currentLineNumber are shared by ConstructPath and the
 * add and turn helpers. Each helper places a line at the cursor, appends it to LinesPath and
 * advances the cursor by LinesSeparation plus half the line's Length. Lines are created hidden;
 * ShowPath and HidePath toggle them, and CleanPath disposes them.
 */
using UnityEngine;
using System.Collections.Generic;

public enum Direction { Right, Left, Up, Down, None }

[System.Serializable]
public class GuideLinesPath
{
	/// <summary>
	/// Caps the lines counted by currentLineNumber. Distance is both the minimum start-to-end span
	/// and the arrival tolerance.
	/// </summary>
	public int MaxLines = 100;
	public float LinesSeparation = 1.0f;
	public float Distance = 1.0f;
	
	/// <summary>
	/// These offsets move only a turn line's drawn position; the cursor for the next line is not
	/// affected.
	/// </summary>
	public float TurnLinesHorizontalCorrection = 0.0f;
	public float TurnLinesVerticalCorrection = 0.0f;
	
	[HideInInspector]
	public Vector3 InitialPoint = Vector3.zero;
	
	[HideInInspector]
	public Vector3 FinalPoint = Vector3.zero;
	
	[HideInInspector]
	public List<GuideLine> LinesPath = new List<GuideLine>();
	
	Quaternion currentOrientation;
	Vector3 currentPosition = Vector3.zero;
	
	float initialDistance;
	
	GuideLine last = null;
	
	Transform parent = null;
	
	int currentLineNumber = 0;
	
	/// <summary>
	/// This default factory has no prefabs assigned; the constructor that takes a factory replaces
	/// it.
	/// </summary>
	GuideLine.GuideLinesFactory creator = new GuideLine.GuideLinesFactory();
	
	public GuideLinesPath(){}
	
	public GuideLinesPath(GuideLine.GuideLinesFactory linesCreator)
	{
		this.creator = linesCreator;
	}
	
	public Transform Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public GuideLine[] Path
	{
		get
		{
			// Returns a new array each time, so changing it does not touch LinesPath.
			return LinesPath.ToArray();
		}
	}
	
	public void ConstructPath(Quaternion startDirection, Vector3 start, Vector3 end)
	{
		ConstructPath(startDirection, start, end, 1);
	}

	void addStraightLine()
	{
		GuideLine line = creator.CreateGuideLine(LineType.Straight, false, false, parent);
		line.Position = currentPosition;
		line.Rotation = currentOrientation;
		last = line;
		LinesPath.Add(last);
		// With LinesSeparation 1 and a line Length of 2, the next line starts 2 units ahead along
		// the heading.
		currentPosition = last.Position + ((currentOrientation * Vector3.forward) * (LinesSeparation + last.Length / 2.0f));
		currentLineNumber++;
	}
	
	public void ConstructPath(Quaternion startDirection, Vector3 start, Vector3 end, int minimumStepsForward)
	{
		// Any earlier path is disposed first, so calling this again rebuilds the path instead of
		// adding to it.
		CleanPath();

		// Both points are raised to the higher y so the whole path is flat; with start y 0 and end
		// y 2, every line sits at y 2.
		float height = Mathf.Max(start.y, end.y);

		currentPosition = InitialPoint = start; 
		FinalPoint = end;
		FinalPoint.y = InitialPoint.y = currentPosition.y = height;
		initialDistance = (FinalPoint - InitialPoint).magnitude;
		//Direction of the first element
		currentOrientation = startDirection;
		currentLineNumber = 0;
		//Check if the two points are close less than a single element in the path
		GuideLine firstLine = creator.CreateGuideLine(LineType.Straight, false, parent);
	
		// Below the Distance threshold, the line made ahead of time is destroyed and the path
		// stays empty.
		if(initialDistance < Distance)
		{
			//dispose of the first line
			firstLine.Dispose();
			firstLine = null;
			Debug.Log("The points are too close");
			return;
		}
		//Set the direction of the first line according to the startDirection, which determines in which quadrant we are starting from
		if(minimumStepsForward > 0)
		{
			// This first line is not counted in currentLineNumber, so MaxLines limits only the
			// lines added after it.
			last = firstLine;
			last.Rotation = currentOrientation;
			last.Position = currentPosition;
			LinesPath.Add(last);
			currentPosition = last.Position + (currentOrientation * Vector3.forward) * (LinesSeparation + last.Length / 2.0f);

			//Add the minimum length necessary to calculate the combinations
			for(int i = 1; i < minimumStepsForward; i++)
			{
				addStraightLine();
			}
		}else{
			//dispose of the first line
			firstLine.Dispose();
			firstLine = null;
			// With no forward steps, the heading is turned toward the end without placing a turn
			// line.
			faceFinishPoint();
		}
		//Iterate through all possible combinations, until we reach the maximum possible or until I reach the distance to the final point, give or take half the length of a line
		while((FinalPoint - currentPosition).magnitude > Distance && currentLineNumber < MaxLines)
		{
			// The loop ends within Distance of the end or at MaxLines. A dot product below zero
			// means the end is behind the heading, so a turn is made. An end exactly to the side
			// (dot 0) still gets a straight step.
			Vector3 directionToFollow = FinalPoint - currentPosition;
			Vector3 currentDirection = currentOrientation * Vector3.forward;
			float dot = Vector3.Dot(directionToFollow.normalized, currentDirection);
			if(dot < 0)
			{
				//change direction
				changeDirection();
			}else{
				addStraightLine();
			}
		}
	}

	private void faceFinishPoint()
	{
		Quaternion tempValue;

		// Only the yaw of the current orientation is kept. It tries -90 (left), then +90 (right),
		// and otherwise turns 180 degrees.
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y - 90.0f, Vector3.up);

		if(Vector3.Dot((FinalPoint - currentPosition).normalized, (tempValue * Vector3.forward)) >= 0)
		{
			currentOrientation = tempValue;
			return;
		}

		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y + 90.0f, Vector3.up);

		if(Vector3.Dot((FinalPoint - currentPosition).normalized, (tempValue * Vector3.forward)) >= 0)
		{
			currentOrientation = tempValue;
			return;
		}

		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y + 180.0f, Vector3.up);
		currentOrientation = tempValue;
	}

	private void changeDirection()
	{
		Quaternion tempValue;
		
		// Left is preferred when both sides face the end. If neither does, two left turns reverse
		// the heading.
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y - 90.0f, Vector3.up);
		
		if(Vector3.Dot((FinalPoint - currentPosition).normalized, (tempValue * Vector3.forward)) >= 0)
		{
			turnLeft(tempValue);
			return;
		}
		
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y + 90.0f, Vector3.up);
		
		if(Vector3.Dot((FinalPoint - currentPosition).normalized, (tempValue * Vector3.forward)) >= 0)
		{
			turnRight(tempValue);
			return;
		}

		do180TurnAnticlockwise();
	}
	
	/// <summary>
	/// Maps yaw ranges: above 225 up to 315 is Right, above 45 up to 135 is Left, and above 135 up
	/// to 225 is Down. Anything else, such as yaw 0 or 350, is Up. For example, yaw 90 gives Left.
	/// </summary>
	private Direction GetDirectionFromQuaternion(Quaternion orientation)
	{
		if(orientation.eulerAngles.y <= 315.0f && orientation.eulerAngles.y > 225.0f)
		{
			return Direction.Right;
		}
		if(orientation.eulerAngles.y <= 135.0f && orientation.eulerAngles.y > 45.0f)
		{
			return Direction.Left;
		}
		if(orientation.eulerAngles.y <= 225.0f && orientation.eulerAngles.y > 135.0f)
		{
			return Direction.Down;
		}
		
		return Direction.Up;
	}

	void do180TurnClockwise()
	{
		Quaternion tempValue;
		
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y + 90.0f, Vector3.up);
		turnRight(tempValue);

		// The second turn reads currentOrientation after the first turn updated it, so the two
		// turns together add 180 degrees.
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y + 90.0f, Vector3.up);
		turnRight(tempValue);
	}

	void do180TurnAnticlockwise()
	{
		Quaternion tempValue;
		
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y - 90.0f, Vector3.up);
		turnLeft(tempValue);
		
		tempValue = Quaternion.AngleAxis(currentOrientation.eulerAngles.y - 90.0f, Vector3.up);
		turnLeft(tempValue);
	}
	
	private void turnRight(Quaternion newOrientation)
	{
		// The turn line sits at the cursor facing the old heading, and the cursor then moves along
		// the new heading. The corrections then shift only the line: back along the old heading by
		// the vertical amount, and forward along the new heading by the horizontal amount.
		GuideLine line = creator.CreateGuideLine(LineType.TurnRight, false, false, parent);
		line.Position = currentPosition;
		line.Rotation = currentOrientation;
		
		last = line;
		LinesPath.Add(last);
		currentPosition = last.Position + (newOrientation * Vector3.forward) * (LinesSeparation + last.Length / 2.0f);


		line.Position += (currentOrientation * Vector3.back) * TurnLinesVerticalCorrection;
		line.Position += (newOrientation * Vector3.forward) * TurnLinesHorizontalCorrection;

		// The heading is updated last because the two corrections above still need the old one.
		currentOrientation = newOrientation;
		
		currentLineNumber++;
	}
	
	private void turnLeft(Quaternion newOrientation)
	{
		GuideLine line = creator.CreateGuideLine(LineType.TurnLeft, false, false, parent);
		line.Position = currentPosition;
		line.Rotation = currentOrientation;
		
		last = line;
		LinesPath.Add(last);
		currentPosition = last.Position + (newOrientation * Vector3.forward) * (LinesSeparation + last.Length / 2.0f);

		line.Position += (currentOrientation * Vector3.back) * TurnLinesVerticalCorrection;
		line.Position += (newOrientation * Vector3.forward) * TurnLinesHorizontalCorrection;

		currentOrientation = newOrientation;
		
		currentLineNumber++;
	}
	
	public void CleanPath()
	{
		foreach(GuideLine line in LinesPath)
		{
			line.Dispose();
		}
		// Disposing destroys each line's game object, and clearing removes the now-empty wrappers.
		LinesPath.Clear();
	}
	
	public void ShowPath()
	{
		foreach(GuideLine line in LinesPath)
		{
			line.Visible = true;
		}
	}
	
	public void HidePath()
	{
		foreach(GuideLine line in LinesPath)
		{
			line.Visible = false;
		}
	}
}
