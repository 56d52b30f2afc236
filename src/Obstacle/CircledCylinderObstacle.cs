/*
 * Judges a circle around a cylinder by the order in which four TriggerLine objects placed around
 * it are touched. Player trigger contact moves Disabled to Inside, the enter line starts
 * DoingObstacle, and LateUpdate drives doObstacle each frame. doObstacle records the first line
 * hit as the start, takes whichever neighbour is hit next as the rotation sense, then steps line
 * by line in that sense until the start line is reached again, which sets FinishingObstacle.
 * Touching a line outside the current and previous pair, crossing the exit line early, or leaving
 * the zone unfinished drops the obstacle back to Disabled.
 */
using UnityEngine;

public class CircledCylinderObstacle : BaseObstacleObject
{
    /// <summary>
    /// Neighbours are found with % 4, so the four lines are expected in order around the cylinder:
    /// index +1 is treated as the anticlockwise neighbour and index +3, one step back, as the
    /// clockwise one.
    /// </summary>
    public TriggerLine[] Lines;
    private Rotation rotationSense;


    TriggerLine _startLine;
    TriggerLine _previousLine;
    TriggerLine _currentLine;

    int _lineIndex;

    bool _rotationEstablished;

    protected override void Start()
    {
        base.Start();
    }
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // Only a player entering while Disabled arms the obstacle; entering in any other state
        // keeps the current progress.
        if (other.gameObject.tag == "Player" && currentState == ObstacleHighLevelStates.Disabled)
        {
            ChangeState(ObstacleHighLevelStates.Inside);
            print("Entering in the obstacle zone");
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        // Leaving while Completed or Inside only logs; leaving in any other state, including in
        // the middle of the circle, resets to Disabled.
        if (other.gameObject.tag == "Player")
        {
            if (currentState == ObstacleHighLevelStates.Completed)
            {
                print("Exiting of the obstacle zone");
            }
            else if (currentState == ObstacleHighLevelStates.Inside)
            {
                print("Leaving the obstacle zone, but the competiro has started the obstacle");
            }
            else
            {
                ChangeState(ObstacleHighLevelStates.Disabled);
                print("Disqualified! You havent complete the obstacle");
            }
        }
    }

    void LateUpdate()
    {
        if (currentState == ObstacleHighLevelStates.DoingObstacle)
        {
            doObstacle();
        }
    }

    void doObstacle()
    {
        // The first line in array order that is hit becomes both the start line and the current
        // line; nothing happens until some line is hit.
        if (_startLine == null)
        {
            for (int i = 0; i < Lines.Length; i++)
            {
                if (Lines[i].IsHittingSomething())
                {
                    _startLine = _currentLine = Lines[i];
                    _lineIndex = i;
                    Debug.Log("first the " + _lineIndex);
                    break;
                }
            }
        }
        else if (!_rotationEstablished)
        {
            //Check for the next and previous line to establish rotation sense;
            if (Lines[(_lineIndex + 1) % 4].IsHittingSomething())
            {
                //Anticlockwise
                _lineIndex = (_lineIndex + 1) % 4;
                // The start line becomes the previous line, so checkOtherLines tolerates it while
                // the chair is still touching it.
                _previousLine = _currentLine;
                _currentLine = Lines[_lineIndex];
                rotationSense = Rotation.AntiClockWise;
                _rotationEstablished = true;

                Debug.Log("Rotation established " + rotationSense);
                Debug.Log("second the " + _lineIndex);
            }
            else if (Lines[(_lineIndex + 3) % 4].IsHittingSomething())
            {
                //Clockwise
                _lineIndex = (_lineIndex + 3) % 4;
                _previousLine = _currentLine;
                _currentLine = Lines[_lineIndex];
                rotationSense = Rotation.ClockWise;
                _rotationEstablished = true;
                Debug.Log("Rotation established " + rotationSense);
                Debug.Log("second the " + _lineIndex);
            }
        }
        else
        {
            // Advancing before the check lets a newly hit neighbour become current first, so it is
            // not counted as a stray line.
            nextLine();
            checkOtherLines();
        }
    }

    /// <summary>
    /// Moves only onto the +1 neighbour, and arriving back at the start ends the circle. Example:
    /// start 2, then 3, 0, 1 and back to 2.
    /// </summary>
    void anticlockwiseNextLine()
    {
        if (Lines[(_lineIndex + 1) % 4].IsHittingSomething())
        {
            _lineIndex = (_lineIndex + 1) % 4;
            _previousLine = _currentLine;
            _currentLine = Lines[_lineIndex];
            Debug.Log("next the " + _lineIndex);
            if (_currentLine == _startLine)
            {
                Debug.Log("Obstacle completed");
                ChangeState(ObstacleHighLevelStates.FinishingObstacle);
            }
        }
    }

    /// <summary>
    /// Mirrors anticlockwiseNextLine but uses index +3, which is one step back with wrap-around.
    /// Example: start 2, then 1, 0, 3 and back to 2.
    /// </summary>
    void clockwiseNextLine()
    {
        if (Lines[(_lineIndex + 3) % 4].IsHittingSomething())
        {
            _lineIndex = (_lineIndex + 3) % 4;
            _previousLine = _currentLine;
            _currentLine = Lines[_lineIndex];
            Debug.Log("next the " + _lineIndex);

            if (_currentLine == _startLine)
            {
                Debug.Log("Obstacle completed");
                ChangeState(ObstacleHighLevelStates.FinishingObstacle);
            }
        }
    }

    void nextLine()
    {
        switch (rotationSense)
        {
            case Rotation.ClockWise:
                clockwiseNextLine();
                break;
            case Rotation.AntiClockWise:
                anticlockwiseNextLine();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Any hit line that is neither current nor previous disqualifies, which catches cutting across
    /// the circle or touching a line the chair has already left. The loop keeps going after a
    /// match.
    /// </summary>
    void checkOtherLines()
    {
        for (int i = 0; i < Lines.Length; i++)
        {
            if (Lines[i] != _currentLine && Lines[i] != _previousLine && Lines[i].IsHittingSomething())
            {
                Debug.Log("Touching other lines, are you going back after doing some significant part?Are you trying to go straight instead do a circle?");
                Debug.Log("Diaqualified!");
                ChangeState(ObstacleHighLevelStates.Disabled);
            }
        }

    }

    /// <summary>
    /// Entering DoingObstacle clears the start line and the sense so doObstacle begins a new
    /// search; the other line fields are overwritten as lines are found.
    /// </summary>
    public override void ChangeState(ObstacleHighLevelStates newState)
    {
        base.ChangeState(newState);
        switch (newState)
        {
            case ObstacleHighLevelStates.DoingObstacle:
                _startLine = null;
                _rotationEstablished = false;
                obstacleStartedNotification();
                break;
            case ObstacleHighLevelStates.Completed:
                obstacleCompletedNotification();
                break;
            default:
                break;
        }
    }

    protected override void EnterLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.Inside)
        {
            ChangeState(ObstacleHighLevelStates.DoingObstacle);
            print("The player has started the obstacle");
        }
        else if (currentState == ObstacleHighLevelStates.FinishingObstacle)
        {
            print("The player has finished the obstacle");
            ChangeState(ObstacleHighLevelStates.Completed);
        }
    }

    /// <summary>
    /// Crossing the exit line completes the obstacle from FinishingObstacle; from any other state
    /// except Completed, it disqualifies by switching to Disabled.
    /// </summary>
    protected override void ExitLine_OnCollide(TriggerLine sender, GameObject collidedObject)
    {
        if (currentState == ObstacleHighLevelStates.FinishingObstacle)
        {
            print("The player has finished the obstacle");
            ChangeState(ObstacleHighLevelStates.Completed);
        }
        else if ((currentState != ObstacleHighLevelStates.Completed))
        {
            print("Disqualified! You havent complete the obstacle");
            ChangeState(ObstacleHighLevelStates.Disabled);
        }
    }
}
