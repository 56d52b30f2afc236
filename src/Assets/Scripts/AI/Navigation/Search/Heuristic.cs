using UnityEngine;

public abstract class Heuristic : MinimumSearchComparer {

	protected Heuristic() {
	}

	public abstract float GetEstimatedCost( Waypoint wp );
}

public class EuclideanDistanceHeuristic : Heuristic {

    /*
     * Euclidean distance is an admissible heuristic only if its distances are real. That means that the nodes HAVE TO have 3D 
     * space coordinates. 
     */
	public EuclideanDistanceHeuristic() {
	}

	public override float GetEstimatedCost( Waypoint wp ) {
		return (((AStarSearchAlgorithm<EuclideanDistanceHeuristic>)search).Destination.transform.position - wp.transform.position).magnitude;
	}
}
