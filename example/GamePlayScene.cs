// The example host's GamePlayScene: what the round's scene file would hold.
using UnityEngine;

static partial class Scenes
{
    /// <summary>The joystick's speed per axis: turn rate (degrees a second) and forward speed.</summary>
    public static readonly Vector2 JoystickSpeed = new Vector2(90, 10);

    static void GamePlay()
    {
    }
}
