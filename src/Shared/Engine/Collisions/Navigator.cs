using System.Collections.Generic;
using UnityEngine;

public class Navigator : MonoBehaviour
{
    AStarSearchAlgorithm<EuclideanDistanceHeuristic> astarSearch = new AStarSearchAlgorithm<EuclideanDistanceHeuristic>();

    #region UnityMethods

    void Awake()
	{
	}

	void Update()
	{
	}
	#endregion

    #region Public methods

    //Obtiene el camino completo a través de los obstáculos
    public SlalomPath GetCompletePath()
    {
        return AIWorld.Instance.GetPath();
    }

    //Obtiene el camino del start al end utilizando un DFS
    public SlalomPath GetPath(GameObject start, GameObject end, out bool success) {
		success = false;
		if (start == null || end == null) {
			Debug.Log ("Some params have null value");
			return null;
		}

		Waypoint wstart = NearestWaypoint (start);
		Waypoint wend = NearestWaypoint (end);

		return GetPathDFS (wstart, wend, new List<Waypoint>(), out success);
	}

    //Obtiene el camino del start al end usando DFS
    public SlalomPath GetPathDFS(Waypoint start, Waypoint end, List<Waypoint> visited, out bool success) {
		List<Connection> cpath = GetConnectionsPathDFS (start, end, visited, out success);

		SlalomPath path = null;

		if (success) 
		{
			path = new SlalomPath(cpath);
		}

		return path;
	}

    //Obtiene el camino obstáculo más optimo
    public SlalomPath GetPathAStar(Waypoint start, Waypoint end, out bool success)
    {
        astarSearch.SetSource(start, false);
        astarSearch.SetSource(end, true);
        success = astarSearch.Search();

        return astarSearch.GetPath();
    }

    //Obtiene el camino del start al end usando DFS
    public SlalomPath GetPathDFS(Waypoint start, Waypoint end, List<Connection> visited, out bool success) {
		List<Connection> cpath = GetConnectionsPathDFS (start, end, visited, out success);

		SlalomPath path = null;

		if (success) 
		{
			path = new SlalomPath(cpath);
		}

		return path;
	}

    //Obtiene el camino en base a objetos de tipo Waypoint desde start a end
    public List<Waypoint> GetWaypointsPath(GameObject start, GameObject end, out bool success) {
		List<Waypoint> waypointsPath = new List<Waypoint>();

		success = false;
		
		if (start == null || end == null) {
			Debug.Log ("Some params have null value");
			return waypointsPath;
		}

		Waypoint wstart = NearestWaypoint (start);
		Waypoint wend = NearestWaypoint (end);

		waypointsPath = GetWaypointsPathDFS (wstart, wend, new List<Waypoint>(), out success);

		return waypointsPath;
	}

    //Obtiene el path en base a objetos de tipo Waypoint desde start a end
    public List<Waypoint> GetWaypointsPathDFS(Waypoint start, Waypoint end, List<Waypoint> visited, out bool success) 
	{
		List<Waypoint> results = new List<Waypoint>();

		success = false;
	
		if(start == end) {
			success = true;
			results.Add(start);
			return results;
		}
		
		visited.Add(start);  
		
		foreach(var wconn in start.Connections)
		{
			if(wconn.To == end) 
			{
				results.Add(start);
				results.Add(end);
				success = true;
				break;
			}

			if(!visited.Contains(wconn.To))
			{
				visited.Add(wconn.To);
				List<Waypoint> cpath = GetWaypointsPathDFS(wconn.To,end,visited,out success);
				if (success)
				{
					results.Add(start);
					results.AddRange(cpath);
					break;
				}
			}
		}

		return results;
	}
	
    //Obtiene el path en base a objetos de tipo conexión desde start a end
    public List<Connection> GetConnectionsPath(GameObject start, GameObject end, out bool success) {
		List<Connection> connectionsPath = new List<Connection>();
		success = false;
	
		if (start == null || end == null) {
			Debug.Log("Some params have null value");
			return connectionsPath;
		}

		Waypoint wstart = NearestWaypoint (start);
		Waypoint wend = NearestWaypoint (end);

		connectionsPath = GetConnectionsPathDFS (wstart, wend, new List<Waypoint>(), out success);

		return connectionsPath;
	}
	
    //Obtiene el path en base a objetos de tipo conexión desde start a end
    public List<Connection> GetConnectionsPathDFS(Waypoint start, Waypoint end, List<Waypoint> visited, out bool success) {
		List<Connection> results = new List<Connection>();

		success = false;

        if(start != null && end != null)
        {
            if (start == end)
            {
                success = true;
                return results;
            }

            visited.Add(start);

            foreach (var wconn in start.Connections)
            {
                if (wconn.To == end)
                {
                    results.Add(wconn);
                    success = true;
                    break;
                }

                if (!visited.Contains(wconn.To))
                {
                    List<Connection> cpath = GetConnectionsPathDFS(wconn.To, end, visited, out success);
                    if (success)
                    {
                        results.Add(wconn);
                        results.AddRange(cpath);
                        break;
                    }
                }
            }
        }

		return results;
	}

    //Obtiene el path en base a objetos de tipo conexión desde start a end
    public List<Connection> GetConnectionsPathDFS(Waypoint start, Waypoint end, List<Connection> visited, out bool success)
    {
        List<Connection> results = new List<Connection>();

        success = false;

        if (start == end)
        {
            success = true;
            return results;
        }

        foreach (var wconn in start.Connections)
        {
            if (wconn.To == end)
            {
                results.Add(wconn);
                success = true;
                break;
            }

            if (!visited.Contains(wconn))
            {
                visited.Add(wconn);
                List<Connection> cpath = GetConnectionsPathDFS(wconn.To, end, visited, out success);
                if (success)
                {
                    results.Add(wconn);
                    results.AddRange(cpath);
                    break;
                }
            }
        }

        return results;
    }

    public List<Waypoint> GetObstaclePath(GameObject start, BaseObstacleObject end)
    {
        return null;
    }

    //Obtiene el waypoint más cercano
    public Waypoint NearestWaypoint(GameObject obj)
    {
        return AIWorld.Instance.NearestWaypoint(obj);
    }

    //Obtiene el waypoint más cercano frontal
    public Waypoint NearestForwardWaypoint(GameObject obj)
    {
        return AIWorld.Instance.NearestForwardWaypoint(obj);
    }

    //Obtiene el waypoint más cercano posterior
    public Waypoint NearestBackwardWaypoint(GameObject obj)
    {
        return AIWorld.Instance.NearestBackwardWaypoint(obj);
    }
    #endregion
}
