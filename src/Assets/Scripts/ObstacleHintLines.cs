/*
 * Hint path whose endpoints can be obstacles carrying guide offsets. If an endpoint has a
 * BaseObstacleObject, Awake and the change methods add its StartGuidePoint or HintPoint offset to
 * the cached position. ConstructPath then replaces the cached positions with the obstacle's global
 * guide and hint points before building. When Parent is unset, construction goes through the base
 * class. When Parent is set, the path is built here without a transform parent and without the
 * MinimumStepForwards argument.
 */
using UnityEngine;

public class ObstacleHintLines : HintLinesScript 
{
	/// <summary>
	/// Its only use is to choose between the base construction and the local one.
	/// </summary>
	public Transform Parent;
	
	protected override void Awake() 
	{
		// Mirrors the base Awake but adds obstacle offsets, so this override does not call the
		// base method.
		if(InitialPoint != null && FinalPoint != null)
		{
			start = InitialPoint.transform.position;
			end = FinalPoint.transform.position;
			
			//Obstacle points..
			BaseObstacleObject obs = InitialPoint.GetComponent<BaseObstacleObject>();
			if(obs != null)
			{
				start += obs.StartGuidePoint;
			}

			obs = FinalPoint.GetComponent<BaseObstacleObject>();
			if(obs != null)
			{
				end += obs.HintPoint;
			}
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

	public override void ChangeFinalPoint(GameObject final)
	{
		//Keep obstacle points..
		base.ChangeFinalPoint(final);
		// The base method ignores a null or destroyed argument, so in that case the offset is
		// applied to the existing FinalPoint.
		BaseObstacleObject obs = FinalPoint.GetComponent<BaseObstacleObject>();
		if(obs != null)
		{
			end += obs.HintPoint;
		}
	}
	
	public override void ChangeStartPoint(GameObject start)
	{
		//Keep obstacle points..
		base.ChangeStartPoint(start);

		BaseObstacleObject obs = InitialPoint.GetComponent<BaseObstacleObject>();
		if(obs != null)
		{
			// Added on top of the position the base method just cached. The offset is applied once
			// for each call.
			this.start += obs.StartGuidePoint;
		}
	}
	
	public override void ConstructPath ()
	{
		if(InitialPoint!=null && FinalPoint!=null)
		{
			BaseObstacleObject obs = InitialPoint.GetComponent<BaseObstacleObject>();
			if(obs != null)
			{
				// Overwrites whatever offset positions Awake or the change methods computed, using
				// the obstacle's global point.
				start = obs.GlobalGuidePoint;
			}

			obs = FinalPoint.GetComponent<BaseObstacleObject>();
			if(obs != null)
			{
				end = obs.GlobalHintPoint;
			}

			if(Parent == null)
			{
				base.ConstructPath();
			}
			else
			{
				// Same settings as the base construction, but the path gets no Parent and the call
				// has no minimum forward step.
				path = new GuideLinesPath(factory);
				path.MaxLines = MaxIts;
				path.LinesSeparation = LineSeparation;
				path.Distance = Distance;
				path.TurnLinesHorizontalCorrection = TurnLinesHorizontalCorrection;
				path.TurnLinesVerticalCorrection = TurnLinesVerticalCorrection;
				path.ConstructPath(InitialPoint.transform.rotation, start, end);
				pathConstructed = true;
			}
		}
	}
}
