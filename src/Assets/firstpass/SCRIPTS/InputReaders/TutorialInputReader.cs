/*
 * Adds a Play/Pause tutorial button query that returns false when that input is not configured.
 */
using UnityEngine;

public class TutorialInputReader : InputReader
{
    public TutorialInputReader()
        : base()
    {
    }

    public bool PlayPauseTutorial()
    {
        try
        {
            return Input.GetButtonDown("Play/Pause Tutorial");
        }
        catch (System.Exception)
        {
            return false; //In case Play/Pause hasn't been configured.
        }
    }
}
