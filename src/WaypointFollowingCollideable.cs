/*
 * Links spline movement to collisions. Depending on collideAction, a collision starts the movement
 * or stops it, or the object waits for StartMovementExternal, which WaypointMovementTrigger calls.
 * Starting or stopping the movement also enables the dependent animators and objects, and
 * DisableDependentObjects turns them off. RunAwayCollideable calls OnCollided directly when it
 * first meets the player.
 */
using UnityEngine;

[RequireComponent(typeof(Collideable))]
public class WaypointFollowingCollideable : KTMonoBehaviour
{
    [SerializeField] private Animator[] dependentAnimators;
    [SerializeField] private CollideActionType collideAction = CollideActionType.kStopMovement;
    [SerializeField] private GameObject[] dependentObjects;

    private SWS.splineMove mySplineMove;
    private Transform myTransform;

    void Start()
    {
        myTransform = transform;
        mySplineMove = GetComponent<SWS.splineMove>();
        GetComponent<Collideable>().OnCollided += OnCollided;
    }

    void OnDestroy()
    {
        GetComponent<Collideable>().OnCollided -= OnCollided;
    }

    private void LateUpdate()
    {
        if (mySplineMove && mySplineMove.IsMoving)
        {
            // Zeroes the roll late in each frame while moving, keeping the object level around its
            // forward axis.
            myTransform.localEulerAngles = new Vector3(myTransform.localEulerAngles.x, myTransform.localEulerAngles.y, 0.0f);
        }
    }

    void StartMovement()
    {
        SWS.splineMove splineMove = GetComponent<SWS.splineMove>();
        // Does nothing without a spline mover or while it is already moving, so repeated
        // collisions cannot restart it.
        if (splineMove && !splineMove.IsMoving)
        {
            Rigidbody rigidBody = GetComponent<Rigidbody>();
            if (rigidBody)
            {
                rigidBody.velocity = Vector3.zero;
            }

            // Levels pitch and roll, keeping only the heading, before the move begins.
            transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);

            splineMove.StartMove();

            AudioSource mySource = GetComponent<AudioSource>();
            if (mySource)
            {
                mySource.Play();
            }
            TriggerAction(true);
        }
    }

    void TriggerAction(bool enable)
    {
        for (int i = 0; i < dependentAnimators.Length; i++)
        {
            dependentAnimators[i].enabled = enable;
        }

        for (int i = 0; i < dependentObjects.Length; i++)
        {
            dependentObjects[i].SetActive(enable);
        }
    }

    public void OnCollided()
    {
        SWS.splineMove splineMove = GetComponent<SWS.splineMove>();

        if (splineMove)
        {
            if (collideAction == CollideActionType.kStartMovement)
            {
                StartMovement();
            }
            else if (collideAction == CollideActionType.kStopMovement)
            {
                // The enabled flag works as a guard: once the mover is stopped and disabled, later
                // collisions skip this block.
                if (splineMove.enabled)
                {
                    splineMove.Stop();
                    splineMove.enabled = false;
                    TriggerAction(true);
                }
            }
        }
    }

    public void StartMovementExternal()
    {
        // Only objects set up for an external start react; all others ignore this call.
        if (collideAction == CollideActionType.kStartMovementExternal)
        {
            SWS.splineMove splineMove = GetComponent<SWS.splineMove>();

            if (splineMove)
            {
                splineMove.moveToPath = true;
            }

            StartMovement();
        }
    }

    public void DisableDependentObjects()
    {
        TriggerAction(false);
    }
}
