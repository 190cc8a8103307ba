/*
 * Both static key queries always return false, whatever input is present.
 */
using UnityEngine;


public class KeyUtiles
{
    private static float neo2PreviousPress;

    public static bool IsPressRight()
    {
        return false;
    }

    public static bool IsPressLeft()
    {
        return false;
    }
}
