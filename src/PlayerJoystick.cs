/*
 * Holds one global, changeable setting: the virtual stick radius, default 10.
 */
using UnityEngine;

public static class PlayerJoystick
{
    //スティックの半径
    public static float padRadius = 10f;
}
