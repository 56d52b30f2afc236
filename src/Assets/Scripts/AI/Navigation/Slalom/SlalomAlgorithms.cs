/*
 * Runs Dijkstra and A* searches over Waypoint nodes joined by Connection objects, with every table
 * keyed by Unity instance ID. Search settles waypoints one at a time and records in shortestPath
 * the connection through which each one was reached. GetPath walks those records back from a
 * destination to the source and wraps them in a SlalomPath. The comparer of type T is built by
 * reflection, bound to the algorithm, and sorts the open list by calling back into GetCost. A*
 * overrides GetCost to return cost plus heuristic, so the same sort produces A* ordering. Source
 * must be set before Search runs.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISearchAlgorithm {
	bool Search();
	SlalomPath GetPath(Waypoint destination);
	Waypoint Source { get; set; }
	float GetCost(int waypointID);
}

public abstract class SearchAlgorithm : ISearchAlgorithm {

	/// <summary>
	/// The Source setter clears this list.
	/// </summary>
	protected List<Waypoint> visitedWaypoints = new List<Waypoint>();
	protected Waypoint source;
	protected Dictionary<int, Waypoint> nodes = new Dictionary<int, Waypoint>();
	/// <summary>
	/// Holds, for each discovered waypoint, the connection that gives its best known cost so far. A
	/// key being present means the waypoint has already been discovered.
	/// </summary>
	protected Dictionary<int, Connection> frontier = new Dictionary<int, Connection>();
	/// <summary>
	/// Holds the accumulated path cost from the source to each waypoint.
	/// </summary>
	protected Dictionary<int, float> costs = new Dictionary<int, float>();

	public abstract bool Search();

	public abstract SlalomPath GetPath(Waypoint destination);

	public Waypoint Source {
		get {
			return source;
		}
		// Replacing the source invalidates earlier visits.
		set {
			source = value;
			visitedWaypoints.Clear();
		}
	}

	public virtual float GetCost(int waypointID) {
		// The dictionary indexer throws KeyNotFoundException for an ID that has no entry.
		return costs[waypointID];
	}
}

public class DijkstraSearchAlgorithm<T> : SearchAlgorithm where T : SearchComparer {

	protected SearchComparer comparer;
	/// <summary>
	/// Maps each settled waypoint to the connection it was reached by. The source maps to a
	/// zero-cost connection that loops back to itself.
	/// </summary>
	protected Dictionary<int, Connection> shortestPath = new Dictionary<int, Connection>();

	public DijkstraSearchAlgorithm( Waypoint source, Dictionary<int, Waypoint> nodes ) {
		this.nodes = nodes;
		this.source = source;
		// T needs a public parameterless constructor; without one, GetConstructor returns null and
		// the Invoke call throws.
		comparer = typeof( T ).GetConstructor( System.Type.EmptyTypes ).Invoke( null ) as SearchComparer;
		comparer.Initialize( this );
		// Every node starts with cost 0 so that later lookups by ID find an entry.
		foreach (KeyValuePair<int, Waypoint> kvp in nodes) {
			costs.Add( kvp.Key, 0.0f );
		}
	}

	public DijkstraSearchAlgorithm( Waypoint source, List<Waypoint> nodes ) {
		SetNodes( nodes );
		this.source = source;
		comparer = typeof( T ).GetConstructor( System.Type.EmptyTypes ).Invoke( null ) as SearchComparer;
		comparer.Initialize( this );
		foreach (KeyValuePair<int, Waypoint> kvp in this.nodes) {
			costs.Add( kvp.Key, 0.0f );
		}
	}

	public DijkstraSearchAlgorithm() {
		comparer = typeof( T ).GetConstructor( System.Type.EmptyTypes ).Invoke( null ) as SearchComparer;
		comparer.Initialize( this );
	}

	public void SetNodes( List<Waypoint> nodes ) {
		foreach (Waypoint wp in nodes) {
			// Dictionary.Add throws ArgumentException if two waypoints share an instance ID.
			this.nodes.Add( wp.GetInstanceID(), wp );
		}
	}

	public override bool Search() {
		shortestPath.Clear();
		frontier.Clear();

		int startTime, endTime;
		startTime = System.Environment.TickCount;

		List<Waypoint> nextWaypoints = new List<Waypoint>();

		Waypoint visit = source;
		// A zero-cost connection from the source to itself marks the source as both discovered and
		// settled, so relaxation never adds it again.
		Connection shortestConn = new Connection( source, source, ConnectionType.Normal, true, 0.0f );
		frontier[source.GetInstanceID()] = shortestConn;
		shortestPath[source.GetInstanceID()] = shortestConn;
		costs[source.GetInstanceID()] = 0.0f;

		// Direct neighbours are seeded with their edge cost. Two connections from the source to
		// the same waypoint would make frontier.Add throw.
		foreach (Connection conn in source.Connections) {
			frontier.Add( conn.To.GetInstanceID(), conn );
			costs[conn.To.GetInstanceID()] = conn.Cost;
			nextWaypoints.Add( conn.To );
		}
		nextWaypoints.Sort( comparer );

		float cost = 0.0f;
		bool needSort = false;
		// Each pass takes the first waypoint in the sorted list, settles it, and relaxes its
		// outgoing connections. The whole list is re-sorted only when a cost changed.
		while (nextWaypoints.Count > 0) {
			needSort = false;
			visit = nextWaypoints[0];
			nextWaypoints.RemoveAt( 0 );
			// The best connection found so far becomes final once the waypoint is taken from the
			// list.
			shortestPath[visit.GetInstanceID()] = frontier[visit.GetInstanceID()];

			foreach (Connection conn in visit.Connections) {
				comparer.CurrentWaypoint = conn.To;
				cost = costs[visit.GetInstanceID()] + conn.Cost;
				if (!frontier.ContainsKey( conn.To.GetInstanceID() )) {
					nextWaypoints.Add( conn.To );
					costs[conn.To.GetInstanceID()] = cost;
					frontier.Add( conn.To.GetInstanceID(), conn );
					needSort = true;
				} else if (comparer.Compare( cost, costs[conn.To.GetInstanceID()] ) < 0 && !shortestPath.ContainsKey( conn.To.GetInstanceID() )) {
					costs[conn.To.GetInstanceID()] = cost;
					frontier[conn.To.GetInstanceID()] = conn;
					needSort = true;
				}
			}

			if (needSort) {
				nextWaypoints.Sort( comparer );
			}
		}
		endTime = System.Environment.TickCount;
		// startTime is reused to hold the elapsed time. TickCount counts milliseconds, so
		// multiplying by 0.001 gives seconds.
		startTime = endTime - startTime;
		string result = string.Empty;
		foreach (Connection shortest in shortestPath.Values) {
			result += shortest.From.name + "-" + shortest.To.name + ";";
		}
		Debug.Log( "Result: " + result );
		Debug.Log( "Time: " + (startTime * 0.001).ToString() + " seconds" );
		return true;
    }

	public override SlalomPath GetPath( Waypoint destination ) {
		// An unreachable destination yields an empty SlalomPath, which reports IsValid false.
		if (!shortestPath.ContainsKey( destination.GetInstanceID() )) {
			return new SlalomPath( new List<Connection>() );
		}
		List<Connection> pathConns = getConnections( destination, new List<Connection>() );
		return new SlalomPath( pathConns );
	}

	/// <summary>
	/// Prepends the connection into the destination, then recurses on that connection's From
	/// waypoint until it reaches the source. The recursion depth equals the number of hops.
	/// </summary>
	private List<Connection> getConnections( Waypoint destination, List<Connection> connections ) {
		if (destination == source) {
			return connections;
		}
		connections.Insert( 0, shortestPath[destination.GetInstanceID()] );
		return getConnections( shortestPath[destination.GetInstanceID()].From, connections );
	}
}

/// <summary>
/// Heuristic derives from MinimumSearchComparer, so the open list is sorted in ascending order of
/// GetCost. GetCost here returns estimatedCosts, which hold cost plus heuristic.
/// </summary>
public class AStarSearchAlgorithm<T> : DijkstraSearchAlgorithm<T> where T : Heuristic {

	private Waypoint destination;
	private Heuristic heuristic;
	/// <summary>
	/// Holds path cost plus the heuristic estimate for each reached waypoint.
	/// </summary>
	private Dictionary<int, float> estimatedCosts = new Dictionary<int, float>();

	private SlalomPath path;

	public AStarSearchAlgorithm( Waypoint source, Waypoint destination, Dictionary<int, Waypoint> nodes )
		: base( source, nodes ) {
		this.destination = destination;
		// The comparer also serves as the heuristic, which reads Destination back from this
		// algorithm.
		heuristic = comparer as Heuristic;
	}

	public AStarSearchAlgorithm( Waypoint source, Waypoint destination, List<Waypoint> nodes )
		: base( source, nodes ) {
		this.destination = destination;
		heuristic = comparer as Heuristic;
	}

	/// <summary>
	/// Chains to the parameterless constructor, so no node table is filled.
	/// </summary>
	public AStarSearchAlgorithm( Waypoint source, Waypoint destination ) : this() {
		this.source = source;
		this.destination = destination;
	}

	public AStarSearchAlgorithm() {
		// Replaces the comparer that the base default constructor already built.
		comparer = typeof( T ).GetConstructor( System.Type.EmptyTypes ).Invoke( null ) as SearchComparer;
		comparer.Initialize( this );
		heuristic = comparer as Heuristic;
	}

    public Waypoint Destination {
		get {
			return destination;
		}
	}

	public void SetDestination( Waypoint newDestination, bool recalculatePath ) {
		destination = newDestination;
		if (recalculatePath) {
			Search();
		}
	}

	public void SetSource( Waypoint newSource, bool recalculatePath ) {
		// Assigns the field directly, so visitedWaypoints is not cleared the way the Source setter
		// clears it.
		source = newSource;
		if (recalculatePath) {
			Search();
		}
	}

	public override bool Search() {
		shortestPath.Clear();
		frontier.Clear();
		// Unlike the Dijkstra search, this clears the cost tables on every run and creates entries
		// lazily.
		costs.Clear();
		estimatedCosts.Clear();

		int startTime, endTime;
		startTime = System.Environment.TickCount;

		bool destinationFound = false;

		List<Waypoint> nextWaypoints = new List<Waypoint>();

		Waypoint visit = source;
		Connection shortestConn = new Connection( source, source, ConnectionType.Normal, true, 0.0f );
		frontier[source.GetInstanceID()] = shortestConn;
		shortestPath[source.GetInstanceID()] = shortestConn;

		foreach (Connection conn in source.Connections) {
			frontier.Add( conn.To.GetInstanceID(), conn );
			costs[conn.To.GetInstanceID()] = conn.Cost;
			// Estimated total equals edge cost plus the heuristic from the neighbour to the
			// destination.
			estimatedCosts[conn.To.GetInstanceID()] = conn.Cost + heuristic.GetEstimatedCost( conn.To );
			nextWaypoints.Add( conn.To );
		}
		nextWaypoints.Sort( comparer );

		float cost = 0.0f, estimatedCost = 0.0f;
		bool needSort = false;
		while (nextWaypoints.Count > 0 && !destinationFound) {
			needSort = false;
			visit = nextWaypoints[0];
			nextWaypoints.RemoveAt( 0 );
			shortestPath[visit.GetInstanceID()] = frontier[visit.GetInstanceID()];
			// The destination is checked when it is taken from the list rather than when it is
			// discovered, so its recorded connection is already final.
			if (visit == destination) {
				destinationFound = true;
				break;
			}

			foreach (Connection conn in visit.Connections) {
				estimatedCost = heuristic.GetEstimatedCost( conn.To );

				// Creates the entries so that the comparisons and the GetCost lookups below find a
				// key.
				if (!costs.ContainsKey( conn.To.GetInstanceID() )) {
					costs.Add( conn.To.GetInstanceID(), 0.0f );
					estimatedCosts.Add( conn.To.GetInstanceID(), 0.0f );
				}

				cost = costs[visit.GetInstanceID()] + conn.Cost;
				if (!frontier.ContainsKey( conn.To.GetInstanceID() )) {
					nextWaypoints.Add( conn.To );
					costs[conn.To.GetInstanceID()] = cost;
					estimatedCosts[conn.To.GetInstanceID()] = cost + estimatedCost;
					frontier.Add( conn.To.GetInstanceID(), conn );
					needSort = true;
				} else if (cost < costs[conn.To.GetInstanceID()] && !shortestPath.ContainsKey( conn.To.GetInstanceID() )) {
					costs[conn.To.GetInstanceID()] = cost;
					estimatedCosts[conn.To.GetInstanceID()] = cost + estimatedCost;
					frontier[conn.To.GetInstanceID()] = conn;
					needSort = true;
				}
			}

			if (needSort) {
				nextWaypoints.Sort( comparer );
			}
		}
		endTime = System.Environment.TickCount;
		startTime = endTime - startTime;
		string result = string.Empty;
		foreach (Connection shortest in shortestPath.Values) {
			result += shortest.From.name + "-" + shortest.To.name + ";";
		}
		Debug.Log( "Result: " + result );
		Debug.Log( "Time: " + (startTime * 0.001).ToString() + " seconds" );

		if (destinationFound) {
			// Caches the route for the parameterless GetPath.
			path = GetPath( destination );
		}

		// Returns false when the open list empties before the destination is reached; the cached
		// path then keeps its earlier value.
		return destinationFound;
    }

	public override float GetCost( int waypointID ) {
		// Returns the estimated total, not the path cost. It throws for IDs this run never
		// reached.
		return estimatedCosts[waypointID];
	}

	public SlalomPath GetPath() {
		return path;
	}
}
