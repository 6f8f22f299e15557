/*
 * Shuttles an object between two world positions, pausing waitDuration seconds at each end and
 * playing the start sounds each time it sets off. Init must run first because it caches the
 * transform that Update uses; CollideableCombo calls it from Start and stops everything through
 * EndMovement.
 */
using UnityEngine;
using static UnityEngine.ParticleSystem;


public class CollideableComboMovement : KTMonoBehaviour
{
    [SerializeField] private Vector3 forwardTargetPos;
    [SerializeField] private Vector3 backTargetPos;
    [SerializeField] private Vector3 forwardDir;
    [SerializeField] private Vector3 backDir;

    [SerializeField] private float waitDuration;
    [SerializeField] private float speed;
    
    [SerializeField] private AudioSource[] movementStartSources;

    private Transform myTransform;

    private bool shouldMove;
    private bool shouldMoveForward = true;

    private void OnDestroy()
    {
        CancelInvoke();
    }

    private void Update()
    {
        if (shouldMove)
        {
            // Directions are local and converted with the current rotation, while the targets are
            // world positions; speed 5 at 60 fps moves about 0.083 units per frame.
            var moveDirection = shouldMoveForward ? myTransform.TransformDirection(forwardDir) : myTransform.TransformDirection(backDir);
            myTransform.Translate(moveDirection * Time.deltaTime * speed, Space.World);

            var distToTarget = shouldMoveForward ? Vector3.Distance(forwardTargetPos, myTransform.position) : Vector3.Distance(backTargetPos, myTransform.position);

            // Turns around once within 20 units of the current target, then waits before moving
            // the other way.
            if (distToTarget < 20f)
            {
                ToggleMovement();
            }
        }
    }

    private void ToggleMovement()
    {
        shouldMoveForward = !shouldMoveForward;
        shouldMove = false;

        Invoke(nameof(StartMovement), waitDuration);
    }

    private void StartMovement()
    {
        shouldMove = true;

        for (int i = 0; i < movementStartSources.Length; i++)
        {
            movementStartSources[i].Play();
        }
    }

    public void Init()
    {
        myTransform = transform;
        shouldMoveForward = true;

        StartMovement();
    }

    public void EndMovement()
    {
        shouldMove = false;

        // Also cancels a pending StartMovement so a pause cannot restart motion after the end.
        CancelInvoke();
    }
}
