using UnityEngine;
 
[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Collideable))]
public class RunAwayCollideable : KTMonoBehaviour
{
    [SerializeField] private string startingAnimTrigger;
    [SerializeField] private string afraidAnimTrigger;
    [SerializeField] private Transform raycasterLocation;
    [SerializeField] private LayerMask forwardCheckLayer;
    [SerializeField] private float runninngSpeed = 20.0f;

    [SerializeField] private AudioSource myAudioSource;
    [SerializeField] private AudioClip[] myAfraidClips;
    [SerializeField] private CollideableAnimationsCallback animatorCallback;

    private Animator myAnimator;
    private Transform myTransform;
    private Rigidbody myRigidbody;

    private bool hasEncounteredPlayer;
    private bool shouldRunAway;

    private Transform avoidObjTransform;

    private Vector3 targetMovementDir;

    private Vector3 lastPos;

    private float stuckTime = 0.0f;

    void Start()
    {
        myAnimator = animatorCallback.GetComponent<Animator>();
        myAnimator.SetTrigger(startingAnimTrigger);
        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();

        animatorCallback.OnAfraidAnimPlayed += OnAfraidAnimComplete;
        GetComponent<Collideable>().OnCollided += OnCollided;
    }

    void Update()
    {
        if (shouldRunAway)
        {
            if (CheckForwardAndUpdateDirection())
            {
                //Make sure we are not stuck running away from the ray-cast hit wall dead ends. The dot product is for getting the direction correct
                if (Vector3.Dot(myTransform.forward, (avoidObjTransform.position - myTransform.position).normalized) > 0.7f)
                {
                    targetMovementDir = -(avoidObjTransform.position - myTransform.position).normalized;
                }

                //Reset the stuck time since we arent stuck
                stuckTime = 0.0f;

                //Loves to move to it's target rot
                myTransform.forward = Vector3.Slerp(myTransform.forward, targetMovementDir, Time.deltaTime * runninngSpeed);
            }
        }
        lastPos = myTransform.position;
    }

    void FixedUpdate()
    {
        if (shouldRunAway)
        {
            myRigidbody.velocity = myTransform.forward * runninngSpeed * Time.fixedDeltaTime * 60.0f;
        }
    }

    void OnDestroy()
    {
        if (animatorCallback)
        {
            animatorCallback.OnAfraidAnimPlayed -= OnAfraidAnimComplete;
        }

        GetComponent<Collideable>().OnCollided -= OnCollided;
    }

    private bool CheckForwardAndUpdateDirection()
    {
        //Check to see if there is the case where i need to rotate the player based on if i hit something in my way
        bool hitForward = Physics.Raycast(raycasterLocation.position, raycasterLocation.forward, 5.0f, (int)forwardCheckLayer);

        //Also check if I am stuck just rotating in place back and forth
        if (IsStuck())
        {
            //Increment the stuck time
            stuckTime += Time.deltaTime;
        }
        else
        {
            stuckTime = 0.0f;
        }

        bool stuck = stuckTime > 0.5f;

        if (hitForward || stuck)
        {
            //Raycast to see of there is anything to my left to avoid i will turn right
            if (!Physics.Raycast(raycasterLocation.position, -raycasterLocation.right, 10.0f, (int)forwardCheckLayer))
            {
                myTransform.Rotate(-Vector3.up * Time.deltaTime * runninngSpeed * 20.0f);
            }
            //Raycast to see of there is anything to my right to avoid i will turn left
            else if (!Physics.Raycast(raycasterLocation.position, raycasterLocation.right, 10.0f, (int)forwardCheckLayer))
            {
                myTransform.Rotate(Vector3.up * Time.deltaTime * runninngSpeed * 20.0f);
            }
            //We can go back the way we came
            else
            {
                myTransform.Rotate(Vector3.up * Time.deltaTime * runninngSpeed * 80.0f);
            }

            targetMovementDir = myTransform.forward;
        }

        return !(stuck || hitForward);
    }

    void OnCollided()
    {
        shouldRunAway = false;
        myRigidbody.velocity = Vector3.zero;
        myRigidbody.constraints = RigidbodyConstraints.None;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PhysicsTrigger"))
        {
            if (!hasEncounteredPlayer)
            {
                hasEncounteredPlayer = true;
                myAnimator.SetTrigger(afraidAnimTrigger);

                myAudioSource.PlayOneShot(myAfraidClips[Random.Range(0, myAfraidClips.Length)]);

                WaypointFollowingCollideable followingCollideable = GetComponent<WaypointFollowingCollideable>();
                if (followingCollideable)
                {
                    followingCollideable.OnCollided();
                }

                avoidObjTransform = other.transform.parent;
                myTransform.LookAt(avoidObjTransform);

                targetMovementDir = -(avoidObjTransform.position - myTransform.position).normalized;
            }
        }
    }

    bool IsStuck()
    {
        if (Vector3.Distance(myTransform.position, lastPos) < 0.1f)
        {
            return true;
        }
        return false;
    }

    void OnAfraidAnimComplete()
    {
        if (!shouldRunAway)
        {
            shouldRunAway = true;
            GetComponent<Collideable>().overridePhysics = true;
            myRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            myTransform.forward = targetMovementDir;
        }
    }
}
