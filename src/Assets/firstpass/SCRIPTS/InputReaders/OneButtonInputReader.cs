using UnityEngine;

/// <summary>
/// Axes can and must be ignored.
/// </summary>
public class OneButtonInputReader : InputReader
{
    public Vector2 LastInput = Vector2.zero;

    /// <summary>
    /// Any ControllerIndex other than 1 or 2 uses the player 1 button. GetButtonDown is true only
    /// on the frame of the press.
    /// </summary>
    public bool StopAndGoButtonPressed()
    {
        switch (ControllerIndex)
        {
            case 1:
                return Input.GetButtonDown("One Button Control Player 1");
            case 2:
                return Input.GetButtonDown("One Button Control Player 2");
            default:
                return Input.GetButtonDown("One Button Control Player 1");
        }
    }

    public override bool AnyKeyPressed()
    {
        return base.AnyKeyPressed() || StopAndGoButtonPressed();
    }

    /// <summary>
    /// Returns LastInput as stored. Only external code and Reset change it.
    /// </summary>
    public override float AxisX()    //These functions overriden for getting the Stop & Go input from player, but not used.
    {
        return LastInput.x;
    }

    public override float AxisY()    //These functions overriden for getting the Stop & Go input from player, but not used.
    {
        return LastInput.y;
    }

    public override void Reset()
    {
        LastInput = Vector2.zero;
    }
}
