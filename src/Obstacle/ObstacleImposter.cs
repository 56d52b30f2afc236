/*
 * Treats a trigger volume as a zone that only switches the camera. A player entering, or still
 * inside while Disabled, sets Inside, which calls setCamera and sends the enter notification;
 * leaving sets Disabled, which restores the camera. The line handlers are overridden to do
 * nothing.
 */
using UnityEngine;

public class ObstacleImposter : BaseObstacleObject
{
    protected override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && currentState != ObstacleHighLevelStates.Inside)
        {
            Debug.Log("Inside Obstacle" + this.name);
            ChangeState(ObstacleHighLevelStates.Inside);
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && currentState == ObstacleHighLevelStates.Inside)
        {
            Debug.Log("Outside Obstacle" + this.name);
            ChangeState(ObstacleHighLevelStates.Disabled);
        }
    }

    /// <summary>
    /// Sets the state back to Inside if the zone was switched to Disabled while the player is still
    /// within it.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player" && currentState == ObstacleHighLevelStates.Disabled)
        {
            Debug.Log("Inside Obstacle" + this.name);
            ChangeState(ObstacleHighLevelStates.Inside);
        }
    }

    protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {

    }

    protected override void ExitLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
    }

    /// <summary>
    /// Assigns the state without calling base.ChangeState, so only the camera switch and
    /// notification below run.
    /// </summary>
    public override void ChangeState(ObstacleHighLevelStates newState)
    {
        currentState = newState;
        switch (currentState)
        {
            case ObstacleHighLevelStates.Inside:
                setCamera();
                obstacleEnterZoneNotification();
                break;
            case ObstacleHighLevelStates.Disabled:
                restartCamera();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Looks up the MatchControl in the scene on each call instead of using the inherited field,
    /// and skips the reset when none is found or it is disabled.
    /// </summary>
    protected override void restartCamera()
    {
        MatchControl oMatchControl = (MatchControl)FindObjectOfType(typeof(MatchControl));
        if (oMatchControl != null && oMatchControl.enabled)
        {
            oMatchControl.RestartCamera(this);
        }
    }
}
