/*
 * Orders waypoints by the cost that the owning search algorithm reports for them, so that sorting
 * a List<Waypoint> with one of these comparers puts the next waypoint to expand at index 0. The
 * cost comes from search.GetCost, looked up by Unity instance ID. Initialize, or the constructor
 * that takes a search, must run before Compare or IsLess, because both read the search field.
 * MinimumSearchComparer ranks lower costs first and MaximumSearchComparer ranks higher costs
 * first. IsLess compares CurrentWaypoint against another waypoint, so CurrentWaypoint must be set
 * before it is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Implements both IComparer&lt;Waypoint&gt;, which ranks waypoints by the search's cost, and
/// IComparer&lt;float&gt;, which ranks raw cost values.
/// </summary>
public abstract class SearchComparer : IComparer<Waypoint>, IComparer<float> {
	/// <summary>
	/// The algorithm whose GetCost supplies the values; it stays null until Initialize runs.
	/// </summary>
	protected SearchAlgorithm search;

	public Waypoint CurrentWaypoint {
		get;
		set;
	}

	public abstract int Compare( Waypoint x, Waypoint y );
	public abstract int Compare( float x, float y );
	public abstract bool IsLess( Waypoint wp );

	public void Initialize( SearchAlgorithm search ) {
		this.search = search;
	}

	public SearchComparer( SearchAlgorithm search ) {
		Initialize( search );
	}

	public SearchComparer() {
	}
}

/// <summary>
/// Comparer that with lower values first and higher values last
/// </summary>
public class MinimumSearchComparer : SearchComparer {

	public MinimumSearchComparer() {
	}

	public MinimumSearchComparer( SearchAlgorithm search )
		: base( search ) {
	}

	public override int Compare( float x, float y ) {
		if (x < y) return -1;
		if (x > y) return 1;
		return 0;
	}

	public override int Compare( Waypoint x, Waypoint y ) {
		// GetCost reads a dictionary, so a waypoint whose ID has no cost entry throws
		// KeyNotFoundException during the sort.
		float costX = search.GetCost( x.GetInstanceID() );
		float costY = search.GetCost( y.GetInstanceID() );
		if (costX < costY) return -1;
		if (costX > costY) return 1;
		return 0;
	}

	public override bool IsLess( Waypoint wp ) {
        // Ties return true, so this means "the current waypoint costs no more than wp".
        if (search.GetCost( CurrentWaypoint.GetInstanceID() ) <= search.GetCost( wp.GetInstanceID() )) {
			return true;
        }
		return false;
	}
}

/// <summary>
/// Comparer that with conserve higher values first and lower values last
/// </summary>
public class MaximumSearchComparer : SearchComparer {

	public MaximumSearchComparer() {
		
	}

	public MaximumSearchComparer( SearchAlgorithm search )
		: base( search ) {
	}

	public override int Compare( float x, float y ) {
		// The signs are reversed from the minimum version: Compare(5, 3) returns -1, which puts
		// larger values first.
		if (x > y) return -1;
		if (x < y) return 1;
		return 0;
	}

	public override int Compare( Waypoint x, Waypoint y ) {
		float costX = search.GetCost( x.GetInstanceID() );
		float costY = search.GetCost( y.GetInstanceID() );
		if (costX > costY) return -1;
		if (costX < costY) return 1;
		return 0;
	}

	public override bool IsLess( Waypoint wp ) {
		// Ties return true here too, so this means "the current waypoint costs at least as much as
		// wp".
		if (search.GetCost( CurrentWaypoint.GetInstanceID() ) >= search.GetCost( wp.GetInstanceID() )) {
			return true;
		}
		return false;
	}
}
