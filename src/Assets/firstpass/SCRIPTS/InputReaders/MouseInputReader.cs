/*
 * Turns the mouse position into two axes in [-1, 1] by splitting the screen into thirds. The
 * middle third is a dead zone that returns 0, and distance beyond it scales linearly so the screen
 * edge reaches about ±1. Screen size is read once, in the constructor.
 */
using UnityEngine;

public class MouseInputReader : InputReader
{
    #region Single square coord
    private float deadSquareMinX;
    private float deadSquareMaxX;
    private float deadSquareMinY;
    private float deadSquareMaxY;

    private float horizontalInputPerPixel;
    private float verticalInputPerPixel;
    #endregion

    public MouseInputReader() : base()
    {
        // Integer division: a width of 1920 gives 640 and 1280 with 1/640 input per pixel, so x=0
        // yields -1 and x=1600 yields (1600-1280)/640 = 0.5.
        deadSquareMinX = Screen.width / 3 * 1;
        deadSquareMaxX = Screen.width / 3 * 2;
        deadSquareMinY = Screen.height / 3 * 1;
        deadSquareMaxY = Screen.height / 3 * 2;

        horizontalInputPerPixel = 1f / deadSquareMinX;
        verticalInputPerPixel = 1f / deadSquareMinY;
    }

    public override float AxisX()
    {
        float mouseXCoord = Input.mousePosition.x;

        float value = 0;
        if (mouseXCoord < deadSquareMinX)
        {
            value = (deadSquareMinX - mouseXCoord) * horizontalInputPerPixel * -1;
        }
        else if (mouseXCoord > deadSquareMaxX)
        {
            value = (mouseXCoord - deadSquareMaxX) * horizontalInputPerPixel;
        }

        //Clamping
        if (value < -1)
            value = -1;
        else if (value > 1)
            value = 1;

        // Mouse positions outside the window can exceed the band, and the clamp above keeps the
        // result within [-1, 1].
        return value;
    }

    public override float AxisY()
    {
        float mouseYCoord = Input.mousePosition.y;

        float value = 0;
        if (mouseYCoord < deadSquareMinY)
        {
            value = (deadSquareMinY - mouseYCoord) * verticalInputPerPixel * -1;
        }
        else if (mouseYCoord > deadSquareMaxY)
        {
            value = (mouseYCoord - deadSquareMaxY) * verticalInputPerPixel;
        }

        //Clamping
        if (value < -1)
            value = -1;
        else if (value > 1)
            value = 1;

        return value;
    }
}
