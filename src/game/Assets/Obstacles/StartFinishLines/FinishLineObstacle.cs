/*
 * Finish line built on the shared line-crossing rules. LateUpdate runs doObstacle while in
 * DoingObstacle, and reaching FinishingObstacle moves straight on to Completed.
 */
using UnityEngine;

public class FinishLineObstacle : StartFinishLineObstacle
{
    #region Unity Methods
    void LateUpdate()
    {
        if(currentState == ObstacleHighLevelStates.DoingObstacle) {
            this.doObstacle();
        }
    }
    #endregion

    #region public Methods
    public override void ChangeState(ObstacleHighLevelStates newState) {
        base.ChangeState(newState);
        if(newState == ObstacleHighLevelStates.FinishingObstacle) {
            // This is a recursive call. The base sees FinishingObstacle and then Completed in that
            // order, and the recursion stops because Completed fails this test.
            this.ChangeState(ObstacleHighLevelStates.Completed);
        }
    }
    #endregion
    
    #region protected Methods
    protected override void disqualified(string message)
    {
        this.ChangeState(ObstacleHighLevelStates.Disabled);
        if(oMatchControl!=null && oMatchControl.enabled) {
            oMatchControl.Disqualify(PlayerController.PlayerIndex, message);
        }
    }
    #endregion
}
