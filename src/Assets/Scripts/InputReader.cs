/*
 * Reads movement axes for one of two controllers: index 2 uses the second controller's axes, and 1
 * or any other value uses the default axes. Pause and Reset do nothing here, so subclasses can
 * give them behaviour.
 */
using UnityEngine;

public class InputReader 
{

    /// <summary>
    /// Starts at 1, so a new reader uses the default axes.
    /// </summary>
    private int _controllerIndex = 1;

    public int ControllerIndex
    {
        get { return _controllerIndex; }
        set { _controllerIndex = value; }
    }

    public virtual float AxisY()
    {
        switch(_controllerIndex)
        {
            case 1:
                return Input.GetAxis("Vertical");
            case 2:
                return Input.GetAxis("VerticalController2");
            default:
                return Input.GetAxis("Vertical");
        }
    }
	
	public virtual float AxisX()
    {
        switch (_controllerIndex)
        {
            case 1:
                return Input.GetAxis("Horizontal");
            case 2:
                return Input.GetAxis("HorizontalController2");
            default:
                return Input.GetAxis("Horizontal");
        }
    }


    public virtual bool AnyKeyPressed()
    {
        // Only the two axes are checked; buttons do not count as a press here.
        return AxisX() != 0 || AxisY() != 0;
    }

    public virtual bool Pause()
    {
        return false;
    }

    public virtual void Reset() { }

}
