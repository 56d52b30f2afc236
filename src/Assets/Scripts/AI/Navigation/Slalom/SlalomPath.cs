/*
 * Holds a route as two parallel lists: waypoints and connections, where connections[i] arrives at
 * waypoints[i]. A cursor, _waypointIndex, walks through them. Both constructors align the lists so
 * their counts match, and IsValid reports false when the inputs are empty or the counts cannot be
 * matched. A follower reads CurrentWaypoint and CurrentConnection and calls SetNextWaypoint until
 * Finished. Combine appends another path by joining this path's last waypoint to the other path's
 * first differing waypoint through a direct connection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlalomPath : ICloneable {

	private int _waypointIndex;
	private List<Waypoint> waypoints = new List<Waypoint>();
	private List<Connection> connections = new List<Connection>();
	private bool valid = true;

	public SlalomPath( List<Waypoint> waypoints, List<Connection> connections ) {
		// When both inputs are empty the path is marked invalid and both lists stay empty.
		if (connections.Count == 0 && waypoints.Count == 0) {
			valid = false;
			return;
		}

		this.waypoints.AddRange( waypoints );
		this.connections.AddRange( connections );
		_waypointIndex = 0;

		// Only a difference of one is repaired: one extra connection gets its From waypoint
		// prepended, and one extra waypoint gets a self-loop connection prepended.
		if (this.waypoints.Count < this.connections.Count) {
			this.waypoints.Insert( 0, this.connections[0].From );
		} else if (this.waypoints.Count > this.connections.Count) {
			// The prepended connection loops from the first waypoint back to itself, marking the
			// start.
			Connection c = new Connection();
            c.From = waypoints[0];
			c.To = waypoints[0];
			this.connections.Insert( 0, c );
		}
		valid = this.waypoints.Count == this.connections.Count;
	}

	public SlalomPath( List<Connection> connections ) {
		if (connections.Count == 0 ) { 
			valid = false;
			return;
		}
		waypoints = new List<Waypoint>();

		this.connections.AddRange( connections );
		_waypointIndex = 0;

		// For A→B and B→C this collects the waypoints A, B, C. The extra waypoint then gets an A→A
		// connection at index 0, leaving 3 of each.
		for (int i = 0; i < connections.Count; i++) {
			if (i == connections.Count - 1) {
				waypoints.Add( connections[i].From );
				waypoints.Add( connections[i].To );
			} else {
				waypoints.Add( connections[i].From );
			}
		}

		if (waypoints.Count < this.connections.Count) {
			waypoints.Insert( 0, this.connections[0].From );
		} else if (waypoints.Count > this.connections.Count) {
			Connection c = new Connection();
			c.From = waypoints[0];
			c.To = waypoints[0];
			this.connections.Insert( 0, c );
		}
		valid = waypoints.Count == this.connections.Count;
	}

	public bool IsValid {
		get {
			return valid;
		}
	}

	public Connection this[int index] {
		get {
			// Returns null past the end; a negative index throws.
			if (index < connections.Count) {
				return connections[index];
			}
			return null;
		}
	}
	/// <summary>
	/// The counts are exposed as float.
	/// </summary>
	public float Waypoints {
		get {
			return waypoints.Count;
		}
	}

	public float Connections {
		get {
			return connections.Count;
		}
	}

	public bool Finished() {
		// On an empty path Count-1 is -1, so this returns false.
		if (_waypointIndex == waypoints.Count-1) {
			return true;
		}
		return false;
	}

	public Waypoint CurrentWaypoint() {
		// Throws on an empty path.
		return waypoints[_waypointIndex];
	}

	public void SetNextWaypoint() {
		// The cursor stops at the last waypoint and never runs past it.
		if (_waypointIndex < waypoints.Count - 1) {
			_waypointIndex++;
		}
    }

	public Connection CurrentConnection() {
		return connections[_waypointIndex];
	}

	public static SlalomPath Combine( SlalomPath path1, SlalomPath path2 ) {
		// Works on a clone so that path1 is left unchanged.
		SlalomPath newPath = path1.Clone() as SlalomPath;
		newPath.Combine( path2 );
		return newPath;
	}

    public static SlalomPath CombinePaths( List<Connection> path1, List<Connection> path2 ) {
		SlalomPath newPath = new SlalomPath( path1 );
		newPath.Combine( path2 );
		return newPath;
    }

	public bool Combine( SlalomPath pathToCombine ) {
		// An invalid receiver simply takes over the other path's lists and validity.
		if (!valid) {
			waypoints.AddRange( pathToCombine.waypoints );
			connections.AddRange( pathToCombine.connections );
			valid = pathToCombine.IsValid;
			return true;
		}

		// Searches the other path for its first waypoint that differs from this path's last one.
		// If this path ends at C and the other is C, D, E, the search yields index 1 and waypoint
		// D.
		Waypoint lastWaypoint = waypoints[waypoints.Count - 1];
		Waypoint firstWaypoint = null;
		int waypointIndex = Mathf.Min( waypoints.Count, pathToCombine.waypoints.Count );
		bool nodeFound = false;
		for (int i = 0; i < waypointIndex; i++) {
			if (lastWaypoint != pathToCombine.waypoints[i]) {
				waypointIndex = i;
				firstWaypoint = pathToCombine.waypoints[i];
				nodeFound = true;
				break;
			}
		}
        // If the first loop found nothing, the search continues past the shorter length. If no
        // differing waypoint exists at all, nothing is appended and the path counts as valid.
        if (!nodeFound && waypointIndex < pathToCombine.waypoints.Count) {
			for (int i = waypointIndex; i <= (pathToCombine.waypoints.Count - 1); i++) {
				if (lastWaypoint != pathToCombine.waypoints[i]) {
					waypointIndex = i;
					firstWaypoint = pathToCombine.waypoints[i];
					nodeFound = true;
					break;
				}
			}
			if (!nodeFound) {
				valid = true;
				return valid;
			}
		} else if (!nodeFound) {
			valid = true;
			return valid;
		}

		Connection conn = null;
		// The join requires a connection that leads directly from the last waypoint to
		// firstWaypoint.
		foreach (Connection c in lastWaypoint.Connections) {
			if (c.To == firstWaypoint) {
				conn = c;
				break;
			}
		}

		if (conn != null) {
			waypoints.AddRange( pathToCombine.waypoints.GetRange( waypointIndex, (pathToCombine.waypoints.Count - waypointIndex) ) );
			connections.Add( conn );
			// For an other path with connections C→C, C→D, D→E and index 1, this copies D→E after
			// the added C→D, so the waypoints end ...C, D, E.
			if (pathToCombine.connections[0].From == pathToCombine.connections[0].To) {
				connections.AddRange( pathToCombine.connections.GetRange( waypointIndex + 1, (pathToCombine.connections.Count - waypointIndex - 1 ) ) );
			} else {
				connections.AddRange( pathToCombine.connections.GetRange( waypointIndex, (pathToCombine.connections.Count - waypointIndex - 1) ) );
			}
			valid = true;
			return valid;
		}

		// Without a direct link the lists stay unchanged and the path is marked invalid.
		valid = false;
		return valid;
	}

	public bool Combine( List<Connection> pathToCombine ) {
		return this.Combine( new SlalomPath( pathToCombine ) );
	}

    public override string ToString() {
		string result = string.Empty;
		for (int i = 0; i < connections.Count; i++) {
			result += connections[i].ToString() + ";";
		}
		return result;
	}

	public object Clone() {
		return new SlalomPath( waypoints, connections );
    }
}
