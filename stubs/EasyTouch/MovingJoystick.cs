// Stand-in for EasyTouch's MovingJoystick (the package is not here): the data a joystick message
// (On_JoystickTouchStart, On_JoystickMoveStart, On_JoystickMove, On_JoystickMoveEnd, On_JoystickTouchUp ...)
// carries. Send is how the host pushes the stick: it sends the message to every active object.
using UnityEngine;

public class MovingJoystick
{
    /// <summary>The stick's position, each axis in -1..1.</summary>
    public Vector2 joystickAxis;
    /// <summary>The axis scaled by the joystick's speed per axis.</summary>
    public Vector2 joystickValue;

    /// <summary>Sends the named joystick message, with the axis and the joystick's speed, to every active object's scripts.</summary>
    public static void Send(string message, Vector2 axis, Vector2 speed)
    {
        var move = new MovingJoystick { joystickAxis = axis, joystickValue = new Vector2(axis.x * speed.x, axis.y * speed.y) };
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            go.SendMessage(message, move, SendMessageOptions.DontRequireReceiver);
    }
}
