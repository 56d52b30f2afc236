/*
 * Int-keyed waypoint and connection maps, shared with subclasses.
 */
using System.Collections.Generic;

public class Graph
{
    protected Dictionary<int, Waypoint> nodes = new Dictionary<int, Waypoint>();
    protected Dictionary<int, Connection> edges = new Dictionary<int, Connection>();
}
