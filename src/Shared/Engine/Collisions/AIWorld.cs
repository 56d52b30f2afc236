/*
 * Lazy singleton holding the AI's view of a single-player qualifying match: the scene's waypoints,
 * obstacles and walls, the match controller, and paths computed when the world is built. initWorld
 * scans the scene and runs two Dijkstra searches, one per comparer, from the start waypoint of
 * PLAYER_2's obstacle 0 to the finish waypoint of obstacle 5. It also fixes the A* destination to
 * that finish. GetPath then picks or builds a route by difficulty, and the query and intersection
 * methods read the cached lists and controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIWorld
{
    static AIWorld instance;
    QualifyingMatchControl matchControl;
    DijkstraSearchAlgorithm<MinimumSearchComparer> minimumTree;
    DijkstraSearchAlgorithm<MaximumSearchComparer> maximumTree;
    AStarSearchAlgorithm<EuclideanDistanceHeuristic> astarTree = new AStarSearchAlgorithm<EuclideanDistanceHeuristic>();
    SlalomPath bestPath;
    SlalomPath worstPath;

	List<Waypoint> waypoints = new List<Waypoint> ();
	List<AIObstacle> obstacles = new List<AIObstacle> ();
	List<AIWall> walls = new List<AIWall> ();

	#region Constructor
	private AIWorld ()
	{
		initWorld ();
	}
	#endregion

	#region Singleton
	public static AIWorld Instance
	{ 
		get {
            // Outside the single-player qualifying state this returns null without touching the
            // instance, so every caller has to handle null.
            if (GameManager.Instance.CurrentState == GameManager.GameStates.SinglePlayerQualifyingMatch)
			{
				if (instance == null)
				{
					instance = new AIWorld ();
				}
				return instance;
			}
            return null;
		}
	}

	public static void DestroyWorld ()
	{
		// Dropping the reference means the next Instance read in the qualifying state builds a
		// fresh world and rescans the scene.
		if (instance != null)
            instance.CleanWorld();

		instance = null;
	}
	#endregion

	#region public methods
	public List<Waypoint> Waypoints {
		get { return waypoints; }
	}

	public void RegisterWaypoint (Waypoint wp)
	{
		if (!waypoints.Contains (wp))
			waypoints.Add (wp);
	}

	public void UnregisterWaypoint (Waypoint wp)
	{
		waypoints.Remove (wp);
	}

	public void CleanWorld ()
	{
        minimumTree = null;
        maximumTree = null;
		waypoints.Clear ();
		obstacles.Clear ();
		walls.Clear ();
	}

	public void ReloadWorld ()
	{
		// Keeps this instance. Clearing first stops rescanned objects from being listed twice, and
		// then the searches run again.
		CleanWorld ();
		initWorld ();
	}
	#endregion

	#region Protected methods
	protected void initWorld ()
	{
		waypoints.AddRange (UnityEngine.Object.FindObjectsOfType (typeof(Waypoint)) as Waypoint[]);
		obstacles.AddRange (UnityEngine.Object.FindObjectsOfType (typeof(AIObstacle)) as AIObstacle[]);
        walls.AddRange(UnityEngine.Object.FindObjectsOfType(typeof(AIWall)) as AIWall[]);

        matchControl = UnityEngine.Object.FindObjectOfType(typeof(QualifyingMatchControl)) as QualifyingMatchControl;
        
        // Both searches must run after the waypoint list is filled and the controller is found,
        // because they start from the controller's obstacle 0 start waypoint and search over that
        // list.
        minimumTree = new DijkstraSearchAlgorithm<MinimumSearchComparer>(matchControl.GetObstacle(PlayerConstants.PLAYER_2, 0).StartObstacleWaypoint, waypoints);
        minimumTree.Search();
        bestPath = minimumTree.GetPath(matchControl.GetObstacle(PlayerConstants.PLAYER_2, 5).FinishObstacleWaypoint);
        Debug.Log(bestPath.ToString());

        // The second search differs only in its comparer and its result is cached as worstPath;
        // the tree is kept because GetPath's Normal case takes path prefixes from it.
        maximumTree = new DijkstraSearchAlgorithm<MaximumSearchComparer>(matchControl.GetObstacle(PlayerConstants.PLAYER_2, 0).StartObstacleWaypoint, waypoints);
        maximumTree.Search();
        worstPath = maximumTree.GetPath(matchControl.GetObstacle(PlayerConstants.PLAYER_2, 5).FinishObstacleWaypoint);
        Debug.Log(worstPath.ToString());
        astarTree.SetDestination(matchControl.GetObstacle(PlayerConstants.PLAYER_2, 5).FinishObstacleWaypoint, false);
    }

    public bool IsDoingObstacle()
    {
        return matchControl.GetCpuMatchState() == PlayerMatchStates.InsideObstacle;
    }

    public bool IsMatchStarted()
    {
        // Relies on the enum order: Running and every state declared after it count as started.
        return matchControl.CurrentMatchState >= QualifyingMatchStates.Running;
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

    public Waypoint NearestWaypoint(GameObject obj)
	{
		float minDist = float.MaxValue;
		float distance;
		int nearest = -1;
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

    public SlalomPath GetPath()
    {
        // VeryHard and Hard both return a clone of bestPath, Normal builds a mixed route, and any
        // other difficulty gets a clone of worstPath.
        switch(GameManager.Instance.Difficulty)
        {
            case GameDifficultyType.VeryHard:
                return (bestPath.Clone() as SlalomPath);

            case GameDifficultyType.Hard:
                return (bestPath.Clone() as SlalomPath);

            case GameDifficultyType.Normal:
                // Random.Range with int arguments excludes the maximum, so the index runs from 0
                // to 4. The route follows maximumTree up to that obstacle's start, then the A*
                // path from there to the destination initWorld set; e.g. index 2 switches at
                // obstacle 2.
                int randomIndex = UnityEngine.Random.Range(0, 5);
                astarTree.SetSource(matchControl.GetObstacle(PlayerConstants.PLAYER_2, randomIndex).StartObstacleWaypoint, true);
                return SlalomPath.Combine(maximumTree.GetPath(matchControl.GetObstacle(PlayerConstants.PLAYER_2, randomIndex).StartObstacleWaypoint), astarTree.GetPath());

            default:
                return (worstPath.Clone() as SlalomPath);
        }
    }

    public Waypoint NearestForwardWaypoint(GameObject obj)
	{
		float minDist = float.MaxValue;
		float distance;
		int nearest = -1;
		for (int i = 0; i < waypoints.Count; i++)
        {
            // InverseTransformPoint puts the waypoint in obj's local space, so a positive z means
            // it lies ahead along obj's forward axis; waypoints at exactly z = 0 count as neither
            // forward nor backward.
            if(obj.transform.InverseTransformPoint(waypoints[i].transform.position).z > 0)
            {
                distance = waypoints[i].Distance(obj);
                if (distance < minDist)
                {
                    minDist = distance;
                    nearest = i;
                }
            }			
		}

		if (nearest != -1) {
			return waypoints [nearest];
		}
		return null;
	}

    public Waypoint NearestBackwardWaypoint(GameObject obj)
    {
        float minDist = float.MaxValue;
        float distance;
        int nearest = -1;
        for (int i = 0; i < waypoints.Count; i++)
        {
            if (obj.transform.InverseTransformPoint(waypoints[i].transform.position).z < 0)
            {
                distance = waypoints[i].Distance(obj);
                if (distance < minDist)
                {
                    minDist = distance;
                    nearest = i;
                }
            }
        }

        if (nearest != -1)
        {
            return waypoints[nearest];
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
				// Keeps a wall only when the segment end's evaluation is zero or negative and the
				// hit point falls within the wall's edges, and marks every stored result as
				// intersecting.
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
