/*
 * Spins an object by Angle, scaled by Speed and the step time, each physics step. With a rigidbody
 * attached, it checks every 0.1 s for terrain or wood within half of PropellerLength on either
 * side along its right axis and spins at a quarter rate while the last check found one.
 */
using UnityEngine;

public class PropellerUpdate : MonoBehaviour
{
    public float Speed;
    public Vector3 Angle;

    public float PropellerLength;
    float PropellerLengthHalf;

    Rigidbody r;
    bool UsesRigidbody;

    Transform t;
    void Start()
    {
        PropellerLengthHalf = PropellerLength * 0.5f;
        r = rigidbody;
        UsesRigidbody = (r != null);
        t = transform;
    }

    float CollisionUpdateTime;
    float CollisionUpdateTimePeriod = 0.1f;
    bool Collided;
    void FixedUpdate()
    {
        // For example, Angle (0, 0, 360), Speed 2 and a 0.02 s step give 14.4 degrees per step, or
        // 3.6 while Collided.
        Vector3 Angle2 = Angle * (Time.deltaTime * Speed);
        if (UsesRigidbody)
        {
            if (Helpers.TimerUpdated(ref CollisionUpdateTime, CollisionUpdateTimePeriod))
            {
                Ray r0 = new Ray();
                r0.origin = t.position;
                r0.direction = t.right;

                Ray r1 = new Ray();
                r1.origin = t.position;
                r1.direction = -t.right;

                LayerMask l = 1 << Layers.TerrainLayer | 1 << Layers.WoodLayer;

                bool col1 = Physics.Raycast(r0, PropellerLengthHalf, l);
                bool col2 = Physics.Raycast(r1, PropellerLengthHalf, l);

                Collided = col1 || col2;
            }

            if (Collided)
            {
                Angle2 *= 0.25f;
            }
        }

        t.Rotate(Angle2, Space.Self);
    }
}
