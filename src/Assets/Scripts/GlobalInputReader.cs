/*
 * Reports a pause press from the input manager, returning false whenever the button lookup throws.
 */
using UnityEngine;

public class GlobalInputReader : InputReader 
{

    public override bool Pause()
    {
        try
        {
            return Input.GetButtonDown("Pause");
        }
        catch (System.Exception)
        {
            return false;
        }
    }

}
