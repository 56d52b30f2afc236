/*
 * Builds a guide-line path between two scene objects from a set of prefabs and materials. Awake
 * caches the positions of both endpoints and copies the prefabs and materials into the factory.
 * ConstructPath then creates a new GuideLinesPath from that factory, which runs from the cached
 * start position to the cached end position. The path is oriented by the initial point's rotation.
 * ChangeStartPoint and ChangeFinalPoint only update the cached endpoints, so the path must be
 * constructed again to reflect them.
 */
using UnityEngine;

/// <summary>
/// This script represent the suggestion path from two points.
/// </summary>
public class HintLinesScript : MonoBehaviour
{
	public GameObject InitialPoint;
	public GameObject FinalPoint;

	/// <summary>
	/// World positions taken at the time of the call; later movement of the endpoint objects is not
	/// tracked.
	/// </summary>
	protected Vector3 start;
	protected Vector3 end;

	/// <summary>
	/// Null until ConstructPath succeeds; it is replaced on every successful construction.
	/// </summary>
	protected GuideLinesPath path;

	//Prefabs and gameObjects
	public GameObject StraightLinePrefab;
	public GameObject TurnLeftLinePrefab;
	public GameObject TurnRightLinePrefab;

	//Materials
	public Material StraightLineUnmarkedMaterial;
	public Material StraightLineMarkedMaterial;
	public Material TurnLeftLineUnmarkedMaterial;
	public Material TurnLeftLineMarkedMaterial;
	public Material TurnRightLineUnmarkedMaterial;
	public Material TurnRightLineMarkedMaterial;

	/// <summary>
	/// Set by ConstructPath; GuideLines uses it to skip rebuilding segments that already exist.
	/// </summary>
	protected bool pathConstructed;

	//Construction data
	public int MaxIts = 100;
	public int MinimumStepForwards = 1;
	public float TurnLinesHorizontalCorrection = 0.0f;
	public float TurnLinesVerticalCorrection = 0.0f;
	public float LineSeparation = 1.0f;
	public float Distance = 1.0f;

	/// <summary>
	/// Awake fills this factory, and every path built afterwards receives the same factory
	/// instance.
	/// </summary>
	protected GuideLine.GuideLinesFactory factory = new GuideLine.GuideLinesFactory();

	public GuideLinesPath Path
    {
		get { return path; }
	}    

	public bool PathConstructed
	{
		get { return pathConstructed; }
	}
	
	/// <summary>
	/// Becomes true once Awake has configured the factory.
	/// </summary>
	public bool Init
	{
		get;
		protected set;
	}


	protected virtual void Awake() 
	{
		// If either endpoint is unassigned, start and end keep their default zero vectors.
		if(InitialPoint != null && FinalPoint != null)
		{
			start = InitialPoint.transform.position;
			end = FinalPoint.transform.position;
		}

		
		factory.StraightLinePrefab = StraightLinePrefab;
		factory.TurnLeftLinePrefab = TurnLeftLinePrefab;
		factory.TurnRightLinePrefab = TurnRightLinePrefab;

		factory.StraightLineUnmarkedMaterial = StraightLineUnmarkedMaterial;
		factory.StraightLineMarkedMaterial = StraightLineMarkedMaterial;
		factory.TurnLeftLineUnmarkedMaterial = TurnLeftLineUnmarkedMaterial;
		factory.TurnLeftLineMarkedMaterial = TurnLeftLineMarkedMaterial;
		factory.TurnRightLineUnmarkedMaterial = TurnRightLineUnmarkedMaterial;
		factory.TurnRightLineMarkedMaterial = TurnRightLineMarkedMaterial;

		Init = true;
	}

	protected virtual void Update () { }
	
	public virtual void ChangeFinalPoint(GameObject final)
	{
		// Unity's bool conversion of a GameObject is false for null or destroyed objects, so such
		// calls change nothing.
		if(final)
		{
			FinalPoint = final;
			end = final.transform.position;
		}
	}	
	
	public virtual void ChangeStartPoint(GameObject start)
	{
		if(start)
		{
			InitialPoint = start;
			this.start = start.transform.position;
		}
	}
	
	public virtual void ConstructPath()
	{		
		if(InitialPoint!=null && FinalPoint!=null)
		{
			// Each call creates a fresh path object, parented under this object's transform.
			path = new GuideLinesPath(factory);
			path.Parent = this.transform;
			path.MaxLines = MaxIts;
			path.LinesSeparation = LineSeparation;
			path.Distance = Distance;
			path.TurnLinesHorizontalCorrection = TurnLinesHorizontalCorrection;
			path.TurnLinesVerticalCorrection = TurnLinesVerticalCorrection;
			// The initial point's rotation sets the path's starting direction.
			path.ConstructPath(InitialPoint.transform.rotation, start, end, MinimumStepForwards);
			pathConstructed = true;
		}
	}

	/// <summary>
	/// Requires a successful ConstructPath first, since path stays null until then.
	/// </summary>
	public void ShowPath()
	{
		path.ShowPath();
	}
}
