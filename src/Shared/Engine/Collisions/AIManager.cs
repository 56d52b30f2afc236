/*
 * Scene-level registry of waypoints, AI obstacles and walls, plus a link to the qualifying match
 * controller for match-state queries. initWorld fills the three lists and finds the controller by
 * scanning the scene. Within this class only ReloadWorld calls it, so the methods that read the
 * controller need a reload first. Intersection queries then filter the cached obstacles and walls
 * against a vehicle's bounds or a wall probe segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIManager : MonoBehaviour
{
    QualifyingMatchControl matchControl;
	List<Waypoint> waypoints = new List<Waypoint> ();
	List<AIObstacle> obstacles = new List<AIObstacle> ();
	List<AIWall> walls = new List<AIWall> ();

	#region Monobehaviour
	void Start()
	{
	}
	#endregion

	#region public methods
	public List<Waypoint> Waypoints {
		get { return waypoints; }
	}

	public void RegisterWaypoint (Waypoint wp)
	{
		// The Contains check keeps a waypoint from being listed twice, so a repeated registration
		// does nothing.
		if (!waypoints.Contains (wp))
			waypoints.Add (wp);
	}

	public void UnregisterWaypoint (Waypoint wp)
	{
		waypoints.Remove (wp);
	}

	public void CleanWorld ()
	{
		waypoints.Clear ();
		obstacles.Clear ();
		walls.Clear ();
	}

	public void ReloadWorld ()
	{
		// Clearing before the rescan keeps objects that are found again from being listed twice.
		waypoints.Clear ();
		obstacles.Clear ();
		walls.Clear ();

		initWorld ();
	}
	#endregion

	#region Protected methods
	protected void initWorld ()
	{
		waypoints.AddRange (FindObjectsOfType (typeof(Waypoint)) as Waypoint[]);
		obstacles.AddRange (FindObjectsOfType (typeof(AIObstacle)) as AIObstacle[]);
		walls.AddRange (FindObjectsOfType (typeof(AIWall)) as AIWall[]);

        matchControl = FindObjectOfType(typeof(QualifyingMatchControl)) as QualifyingMatchControl;
	}

	public bool IsDoingObstacle()
    {
        return matchControl.GetCpuMatchState() == PlayerMatchStates.InsideObstacle;
    }

    public bool IsMatchFinished()
    {
        return matchControl.CurrentMatchState == QualifyingMatchStates.Finished;
    }

    public bool IsMyObstacleChanged(BaseObstacleObject currentObstacle)
    {
        return currentObstacle != matchControl.CurrentObstacle(PlayerConstants.PLAYER_2);
    }

    public BaseObstacleObject GetMyCurrentObstacle()
    {
        return matchControl.CurrentObstacle(PlayerConstants.PLAYER_2);
    }

    public Waypoint NearestWayPoint(GameObject obj)
	{
		float minDist = float.MaxValue;
		float distance;
		int nearest = -1;
		// Linear scan. Strict less-than keeps the first of equally distant waypoints, and an empty
		// list leaves nearest at -1, so null is returned.
		for (int i = 0; i < waypoints.Count; i++) {
			distance = waypoints [i].Distance (obj);
			if (distance < minDist) {
				minDist = distance;
				nearest = i;
			}
		}

		if (nearest != -1) {
			return waypoints [nearest];
		}
		return null;
	}
	#endregion

	#region Intersections
	public AIObstacle[] IntersectingObstacles (Wheelchair vehicle, Bounds vehicleBounds, out bool intersectsWithSomething)
	{
		intersectsWithSomething = false;

		List<AIObstacle> result = new List<AIObstacle> ();

		foreach (AIObstacle obstacle in obstacles) {
			// Disabled obstacle components are skipped, and the out flag ends up true exactly when
			// the returned array has entries.
			if (obstacle.enabled)
				if (obstacle.Intersects (vehicleBounds, vehicle.transform.position)) {
					result.Add (obstacle);	
					intersectsWithSomething = true;
				}
		}

		return result.ToArray ();
	}

	public AIRaycastResult[] IntersectingWalls (Vector3 point, Vector3 direction, float length)
	{
		List<AIRaycastResult> result = new List<AIRaycastResult> ();

		Vector3 intersectionPoint;
		float depth;

		foreach (AIWall wall in walls) {
			if (wall.Intersetcs (point, direction, length, out intersectionPoint, out depth)) {
				// Only hits whose depth is at or below zero and whose point lies inside the wall's
				// edges are kept.
				if (depth <= 0.0f)
					if (wall.InBounds (intersectionPoint)) {
						result.Add (new AIRaycastResult (wall, depth, point, point + direction * length, intersectionPoint, true));
					}
			}
		}
		return result.ToArray ();
	}
	#endregion
}
