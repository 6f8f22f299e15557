/*
 * Obstacle that stays kinematic until a PhysicsTrigger or a RunAwayCollideable wakes its physics,
 * and reports player hits to listeners through events. The first true answer from OnGetHit marks
 * it as counted for a mission, after which leaving the camera view deactivates the object. After
 * the waking source leaves, CheckToTurnOffRigidbody polls once a second and makes the body
 * kinematic again when its speed drops below 0.5, which also re-arms hit reporting.
 * overridePhysics lets owning scripts keep the body kinematic while still receiving the same
 * events.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class Collideable : KTMonoBehaviour
{
    [SerializeField] private MissionTargetType missionTargetType;
    [SerializeField] private GameObject childEffect;

    private CollideableRenderer myCollideableRenderer;
    private Collider myCollider;

    private Rigidbody myRigidbody;

    private bool isChildEffectPlayed;
    private bool hasRegisteredForMission;
    private bool isNearPlayer;
    private bool isActivatedByRunAway;

    private bool hasIcrementedAnimStopYPos;

    /// <summary>
    /// While true, ActivatePhysics leaves the body kinematic and the polling ends on its first pass
    /// without checking speed; CollideableCombo and CollideableMoveVertical set it.
    /// </summary>
    public bool overridePhysics { get; set; }

    /// <summary>
    /// Limits OnGetHit to one report per physics episode: cleared on a player hit and set again
    /// only when the rigidbody is turned off.
    /// </summary>
    private bool canCallHit = true;

    private void OnDestroy()
    {
        if (myCollideableRenderer)
        {
            myCollideableRenderer.OnRendererBecameVisible -= OnRendererBecameVisible;
            myCollideableRenderer.OnRendererBecameInVisible -= OnRendererBecameInvisible;
        }

        OnGetHit = null;
        OnCollided = null;
        OnEnableRigidbody = null;
        OnDisableRigidbody = null;

        CancelInvoke();
    }

    #region ---HYPERCASUAL CODE---

    public delegate bool HitDelegate(string name, MissionTargetType missionTargetType, bool hasAlreadyRegisteredForMission);
    public event HitDelegate OnGetHit;

    public delegate void CollisionDelegate();
    public event CollisionDelegate OnCollided;

	public delegate void RigidbodyEnableDisableDelegate();
	public event RigidbodyEnableDisableDelegate OnEnableRigidbody;
	public event RigidbodyEnableDisableDelegate OnDisableRigidbody;

    private void Start()
    {
        myRigidbody = GetComponent<Rigidbody>();
        myCollider = GetComponent<Collider>();

        // disable physics
        myRigidbody.isKinematic = true;
        myRigidbody.drag = 0.25f;

        var renderer = GetComponent<Renderer>();

        if (renderer == null)
        {
            renderer = GetComponentInChildren<Renderer>();
        }

        if (renderer)
        {
            // Unity sends OnBecameVisible and OnBecameInvisible only to components on the
            // renderer's own GameObject, so the relay is added there, which may be a child.
            myCollideableRenderer = renderer.gameObject.AddComponent<CollideableRenderer>();
            myCollideableRenderer.OnRendererBecameVisible += OnRendererBecameVisible;
            myCollideableRenderer.OnRendererBecameInVisible += OnRendererBecameInvisible;
        }

        TurnShadowsCastingOff();
    }

    private void TurnShadowsCastingOff()
    {
        var renderers = GetComponents<Renderer>();

        for (int j = 0; j < renderers.Length; j++)
        {
            renderers[j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderers[j].receiveShadows = false;
        }

        // Also covers inactive children and this object's own renderers.
        renderers = GetComponentsInChildren<Renderer>(true);

        for (int j = 0; j < renderers.Length; j++)
        {
            renderers[j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderers[j].receiveShadows = false;
        }
    }

	private void OnRendererBecameVisible()
	{

	}

	private void OnRendererBecameInvisible()
	{
        // Only objects already counted for a mission are switched off when they leave view.
        if (hasRegisteredForMission)
        {
            gameObject.SetActive(false);
        }
    }

	private void CheckToTurnOffRigidbody()
    {
        if (overridePhysics)
        {
            canCallHit = true;
            CancelInvoke(nameof(CheckToTurnOffRigidbody));
            OnDisableRigidbody?.Invoke();
        }
        else
        {
            if (myRigidbody == null)
            {
                myRigidbody = GetComponent<Rigidbody>();
            }

            // A body still moving at 0.5 or more stays dynamic until a later poll finds it slower.
            if (myRigidbody.velocity.magnitude < 0.5f)
            {
                myRigidbody.isKinematic = true;
                canCallHit = true;
                CancelInvoke(nameof(CheckToTurnOffRigidbody));
                OnDisableRigidbody?.Invoke();
            }
        }
    }

    /// <summary>
    /// Handle collision event
    /// </summary>
    /// <param name="collision"></param>
    private void OnCollisionEnter(Collision collision)
    {
        // Contact with a runner wakes physics without reporting a hit, and the exit of that runner
        // is what later starts the settle polling.
        if (collision.gameObject.GetComponent<RunAwayCollideable>())
        {
            ActivatePhysics(true);
            return;
        }

        if (collision.transform.gameObject.CompareTag("Player"))
        {
            if (canCallHit)
            {
                canCallHit = false;

                if (!hasRegisteredForMission)
                {
                    // A false answer leaves the object unregistered, so the next hit asks again;
                    // after a true answer, later hits pass true and the result is ignored.
                    hasRegisteredForMission = OnGetHit(name, missionTargetType, hasRegisteredForMission);
                }
                else
                {
                    OnGetHit(name, missionTargetType, hasRegisteredForMission);
                }

                if (!isChildEffectPlayed && childEffect != null)
                {
                    isChildEffectPlayed = true;
                    childEffect.gameObject.SetActive(true);
                }
            }
           
            // Unlike OnGetHit, this fires on every player contact, even while canCallHit is false.
            if (OnCollided != null)
            {
                OnCollided();
            }

            DisableAnimators();
        }
    }

    /// <summary>
    /// Handle Trigger Enter event
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag("PhysicsTrigger"))
        {
            ActivatePhysics(false);
        }
    }

    /// <summary>
    /// Handle Trigger Exit event
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        // Only the exit of whichever source woke physics counts: a PhysicsTrigger exit when not
        // woken by a runner, a RunAwayCollideable exit when it was.
        if ((other.transform.CompareTag("PhysicsTrigger") && !isActivatedByRunAway) || (other.gameObject.GetComponent<RunAwayCollideable>() && isActivatedByRunAway))
        {
            isNearPlayer = false;
            isActivatedByRunAway = false;
            CheckToMakeKinematic();
        }
    }

    /// <summary>
    /// Activate physics
    /// </summary>
    private void ActivatePhysics(bool byRunAway)
    {
        isActivatedByRunAway = byRunAway;
        // Cancelling pending polls keeps an object that re-enters the trigger from being frozen by
        // a poll started on its previous exit.
        CancelInvoke(nameof(CheckToTurnOffRigidbody));
        if (!overridePhysics)
        {
            if (myRigidbody == null)
            {
                myRigidbody = GetComponent<Rigidbody>();
            }

            myRigidbody.isKinematic = false;
        }

        // Remembered so CheckToEnablePhysics can wake the body later, once an owner clears
        // overridePhysics.
        isNearPlayer = true;
        OnEnableRigidbody?.Invoke();
    }

    private void DisableAnimators()
    {
        var anim = GetComponent<Animator>();

        if (anim)
        {
            anim.enabled = false;
        }

        var animChildren = GetComponentsInChildren<Animator>();

        if (animChildren.Length > 0)
        {
            for (int i = 0; i < animChildren.Length; i++)
            {
                animChildren[i].enabled = false;
            }
        }

        var legacyAnim = GetComponent<Animation>();

        if (legacyAnim)
        {
            StartCoroutine(CheckToIncrementYPosForPhysicsUpdate());
            legacyAnim.enabled = false;
        }

        var legacyAnimChildren = GetComponentsInChildren<Animation>();

        if (legacyAnimChildren.Length > 0)
        {
            // GetComponentsInChildren also returns this object's own Animation, so both branches
            // can start the coroutine; hasIcrementedAnimStopYPos limits the lift to one.
            StartCoroutine(CheckToIncrementYPosForPhysicsUpdate());
            for (int i = 0; i < legacyAnimChildren.Length; i++)
            {
                legacyAnimChildren[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// After the frame ends, raises the object once by 3 units, for example from y 1 to y 4.
    /// </summary>
    private IEnumerator CheckToIncrementYPosForPhysicsUpdate()
    {
        yield return new WaitForEndOfFrame();

        if (!hasIcrementedAnimStopYPos)
        {
            transform.position = new Vector3 (transform.position.x, transform.position.y + 3f, transform.position.z);
            hasIcrementedAnimStopYPos = true;
        }
    }

    private void CheckToMakeKinematic()
    {
        InvokeRepeating(nameof(CheckToTurnOffRigidbody), 0f, 1f);
    }

    private IEnumerator AddExplosion(Vector3 explosionPos)
    {
        yield return new WaitForSeconds(1f);

        // Applies force 8000 from explosionPos with radius 20 one second after the call, then
        // starts settle polling a second later.
        myRigidbody.AddExplosionForce(8000, explosionPos, 20);
        Invoke(nameof(CheckToMakeKinematic), 1f);
    }

    public void AddExplosiveForce(Vector3 explosionPos)
    {
        // StartCoroutine needs an active object, so an inactive one gets neither the force nor
        // OnCollided; this path clears isKinematic even when overridePhysics is set.
        if (gameObject.activeSelf)
        {
            myRigidbody.isKinematic = false;

            if (OnCollided != null)
            {
                OnCollided();
            }

            StartCoroutine(AddExplosion(explosionPos));
        }
    }

    public void CheckToEnablePhysics()
    {
        if (isNearPlayer && !overridePhysics)
        {
            myRigidbody.isKinematic = false;
        }
    }

    /// <summary>
    /// Fires OnCollided without a collision, so subscribers such as CollideableCombo or
    /// RagdollCollideable react as if hit.
    /// </summary>
    public void StopCurrentBehaviours()
    {
        if (OnCollided != null)
        {
            OnCollided();
        }
    }
    #endregion
}
