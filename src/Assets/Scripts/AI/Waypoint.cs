using System.Collections.Generic;
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    /// <summary>
    /// The radius used to consider a waypoint or a goal as arrived.
    /// </summary>
    [SerializeField]
    private float radius;

    [SerializeField]
    private string _name = string.Empty;

    [SerializeField]
    private List<Connection> connections = new List<Connection>();

    /// <summary>
    /// MyProperty used for getting the name of the waypoint.
    /// </summary>
    public string Name
    {
        get { return _name; }
    }

    /// <summary>
    /// A collection of connections that specifies to witch other
    /// waypoints this waypoint is connected with.
    /// </summary>
    public List<Connection> Connections
    {
        get { return connections; }
    }

    public float Radius
    {
        get { return radius; }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);

        foreach (Connection connection in connections)
        {
            // Unity's bool conversion is false for null or destroyed objects, so a connection
            // missing either end is not drawn.
            if (connection.From && connection.To)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(connection.From.transform.position, connection.To.transform.position);
            }
        }
    }

    /// <summary>
    /// Adds a new connection between the to arguments.
    /// </summary>
    /// <param name="to">The waypoint we aim to connect.</param>
    public void AddConnection(Waypoint to)
    {
        Connection c = new Connection();
        c.From = this;
        c.To = to;

        // Duplicates are not checked. Adding the same target twice stores two connections, and
        // GetConnection returns the first.
        connections.Add(c);
    }

    /// <summary>
    /// Return the connection indicating from this waypoint to the indicated one.
    /// </summary>
    /// <returns>The connection in the direction specified.</returns>
    /// <param name="to">The destination of the connection</param>
    public Connection GetConnection(Waypoint to)
    {
        // Matches on To only, in list order. Returns null when no connection reaches the target.
        for (int i = 0; i < connections.Count; ++i)
        {
            if (connections[i].To == to)
            {
                return connections[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true if the obj game object is inside the given radius.
    /// </summary>
    /// <returns><c>true</c>, if arrived, <c>false</c> otherwise.</returns>
    /// <param name="obj">Object.</param>
    /// <param name="distance">Distance.</param>
    public bool Arrived(GameObject obj, out float distance)
    {
        distance = (this.transform.position - obj.transform.position).magnitude;

        // The comparison is strict, so a distance equal to radius does not count as arrived, and a
        // radius of 0 never does. distance is written either way.
        return distance < radius;
    }

    /// <summary>
    /// Distance to the indicated game object.
    /// </summary>
    /// <returns>The distance.</returns>
    /// <param name="obj">Object.</param>
    public float Distance(GameObject obj)
    {
        return (this.transform.position - obj.transform.position).magnitude;
    }
}
