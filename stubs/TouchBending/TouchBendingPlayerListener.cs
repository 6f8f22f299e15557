// Stand-in for Touch Bending's TouchBendingPlayerListener (the package is not here): each frame it
// measures its object's motion, giving Player_Speed (units per second) and Player_Direction (unit vector).
using UnityEngine;

public class TouchBendingPlayerListener : MonoBehaviour
{
    public float Player_Speed;
    public Vector3 Player_Direction;
    Vector3 lastPosition;
    bool measured;

    void Update()
    {
        Vector3 p = transform.position;
        Vector3 moved = p - lastPosition;
        if (measured && Time.deltaTime > 0)
        {
            Player_Speed = moved.magnitude / Time.deltaTime;
            if (moved.sqrMagnitude > 0) Player_Direction = moved.normalized;
        }
        lastPosition = p;
        measured = true;
    }
}
