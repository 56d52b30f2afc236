/*
 * Each frame, every target that Evaluate reports as in bounds and on the negative side of the
 * plane is pushed back along the plane normal. AddTarget grows the target array by one through a
 * copy.
 */
using System;
using UnityEngine;

public class FenceBehaviour : DelimiterSlalomPlane
{
	public GameObject[] Targets;

    bool inbounds;
    float evaluation;

	Vector3 _newPosition = Vector3.zero;

	protected override void Start()
	{
		base.Start();
		// Replacing null with an empty array lets Update and AddTarget read Targets.Length without
		// a null check.
		if(Targets == null)
		{
			Targets = new GameObject[0];
		}
	}

	void Update() 
	{
		for(int i=0; i<Targets.Length; i++)
		{
            evaluation = Evaluate(Targets[i].transform.position, out inbounds);
            if (inbounds && evaluation < 0)
            {
                _newPosition = Targets[i].transform.position;
                // Moves the target by the negative of its evaluation along Normal. For an
                // evaluation of -0.3 it moves by 0.3 times Normal.
                _newPosition += plane.Normal * (-evaluation);
                Targets[i].transform.position = _newPosition;
            }
		}
	}

	public void AddTarget(GameObject obj)
	{
		GameObject[] newTargets = new GameObject [Targets.Length+1];
		Array.Copy(Targets, newTargets, Targets.Length);
		
		newTargets[Targets.Length] = obj;
		
		Targets = newTargets;
	}
}
