/*
 * Returns the arithmetic mean of the currentSize samples stored by the Smoother base, or the zero
 * vector when there are none.
 */
using UnityEngine;

public class Vector3Smoother : Smoother<Vector3> {
	public Vector3Smoother(int numSamples) : base(numSamples)
	{
		
	}

	public override Vector3 Smooth ()
	{
		if(currentSize > 0)
		{
			Vector3 mean = Vector3.zero;
			for(int i = 0; i < currentSize; i++)
			{
				mean += samples[i];
			}
			return mean / currentSize;
		}
		return Vector3.zero;
	}
}
