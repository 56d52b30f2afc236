/*
 * Ramp obstacle imposter whose trigger enter and exit only defer to the ObstacleImposter base
 * behavior.
 */
using UnityEngine;

public class RampObstacleImposter : ObstacleImposter 
{

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);


    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }
}
