/*
 * Bends a plant's materials when the player passes. Every 0.1 seconds it may take a touch from
 * Main's shared player listener; FixedUpdate then eases a rotation matrix along a damped-sine
 * curve and writes it to each material's _RotMatrix. SetTouched, SetLeft, Bounce and FixedUpdate
 * share the touch flags, timer and easing value. The finished flag set in Bounce is what lets the
 * object go idle again.
 */
using UnityEngine;
using System.Collections.Generic;


public class TouchBendingCollision : MonoBehaviour
{

    public float stiffness = 1.0f;
    public float duration = 3.0f;

    private Transform t;

    List<Material> m = new List<Material>();

    private Matrix4x4 mMatrix;

    private Vector3 axis;

    bool touched = false;
    bool left = false;

    bool finished = true;

    float initialTouchForce = 0f;

    float touchBending = 0f;
    float targetTouchBending = 0f;

    float easingControl = 0f;

    TouchBendingPlayerListener TouchBendingListener;

    float Player_Speed = 0;

    private float timer;


    private float CollisionUpdateTimePeriod = 0.1f;
    private float CollisionUpdateTime = 0f;

    void Awake()
    {
        t = transform;

        // Renderer.materials gives each renderer its own material copies, so setting _RotMatrix
        // bends only this object.
        Renderer[] Renderers = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < Renderers.Length; i++)
            foreach (Material m_in in Renderers[i].materials)
                m.Add(m_in);


        // Phase scale for the sine, so over the full duration the angle always runs to 10 radians.
        xk = 10.0f / duration;
    }

    void CheckForTouchBendingCollisions()
    {
        // A new touch is marked left, with target 0, at the next check.
        if (!touched)
            SetTouched();
        else
            SetLeft();
    }

    void SetTouched()
    {
        if (Main.CharacterTouchBendingPlayerListener.enabled)
        {
            float Easing_Speed = Player_Speed * easingControl;

            // A new touch needs the listener's speed to exceed the stored speed scaled by the
            // current easing, so a plant that is still swinging ignores slower passes.
            if (Main.CharacterTouchBendingPlayerListener.Player_Speed > Easing_Speed)
            {
                TouchBendingListener = Main.CharacterTouchBendingPlayerListener;
                Player_Speed = TouchBendingListener.Player_Speed;
                initialTouchForce = Player_Speed;
                axis = t.InverseTransformDirection(TouchBendingListener.Player_Direction);
                // The player's direction in local space, turned 90 degrees about Y;
                // UpdateRotationMatrix scales it into Euler angles.
                axis = Quaternion.Euler(0f, 90f, 0f) * axis;
                timer = 0f;
                touched = true;
                left = false;
                targetTouchBending = 1f;

                touchBending = targetTouchBending;

                finished = false;

                CharacterMovement.BushSpeedFactor = true;
            }


        }
    }

    void SetLeft()
    {
        left = true;
        targetTouchBending = 0f;

        CharacterMovement.BushSpeedFactor = false;
    }

    void UpdateRotationMatrix()
    {
        // The angles are in degrees: axis times speed, stiffness and easing. At speed 2, stiffness
        // 1 and easing 0.5, each axis component is multiplied by 1.
        Quaternion rotQua = Quaternion.Euler(axis * (initialTouchForce * stiffness) * easingControl);

        mMatrix.SetTRS(Vector3.zero, rotQua, Vector3.one);
    }

    void FixedUpdate()
    {
        if (Helpers.TimerUpdated(ref CollisionUpdateTime, CollisionUpdateTimePeriod))
        {
            CheckForTouchBendingCollisions();
        }

        if (touched)
        {
            Player_Speed = TouchBendingListener.Player_Speed;

            touchBending = Mathf.Lerp(touchBending, targetTouchBending, timer / duration);

            easingControl = Bounce(timer);

            if (finished && targetTouchBending == 0f)
            {
                touched = false;
            }
            else
            {
                UpdateRotationMatrix();

                for (int i = 0; i < m.Count; i++)
                {
                    m[i].SetMatrix("_RotMatrix", mMatrix);
                }

                // Inside FixedUpdate, Time.deltaTime gives the fixed step. While the plant is
                // touched and not left, the timer runs faster for a faster player.
                float TimerUpdateK = Time.deltaTime;

                if (!left)
                    TimerUpdateK *= Player_Speed;

                timer += TimerUpdateK;
            }
        }
    }

    float xk;

    public float Bounce(float x)
    {
        float easeBack = 0f;

        // Progress runs from 0 to 1 over duration; at or past 1 the curve settles on
        // targetTouchBending.
        float xduration = x / duration;

        if (xduration >= 1.0f)
        {
            // easingControl still holds the previous result, so finished is set one step after the
            // curve has returned 0 for a plant that was left.
            if (easingControl == 0 && left)
                finished = true;

            easeBack = targetTouchBending;
        }
        else
        {

            // Blends a damped sine into touchBending with weight sqrt(progress). At x = 0 the sine
            // term and the weight are both 0, giving 0; at progress 0.25 the weight is already
            // 0.5.
            easeBack = Mathf.Lerp(Mathf.Sin(x * xk) / (x + 1.25f) * 8.0f, touchBending, Mathf.Sqrt(xduration));
        }

        return easeBack;
    }
}
