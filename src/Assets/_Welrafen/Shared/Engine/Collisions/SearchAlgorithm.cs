using UnityEngine;
using System.Collections.Generic;

public abstract class SearchAlgorithm
{
    protected Waypoint source = null;
    protected Dictionary<int, Waypoint> nodes = new Dictionary<int, Waypoint>();
    protected Dictionary<int, float> costs = new Dictionary<int, float>();
    protected Dictionary<int, Connection> frontier = new Dictionary<int, Connection>();
    public abstract bool Search();
    public abstract SlalomPath GetPath(Waypoint destination);

    public Waypoint Source
    {
        get { return source; }
    }

    public virtual float GetCost(int waypointID)
    {
        return costs[waypointID];
    }
}
