/*
 * Drives the player character. While interactable, each frame reads the joystick axes, passes them
 * to the animator and turns the body, and each physics step sets the rigidbody velocity from the
 * vertical axis. No input is read until StartInteraction is called. Die switches state, so later
 * input drags the ragdoll body instead. When the animator reports that death has completed,
 * control passes to the ragdoll. Sounds and effects are forwarded to their managers.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Player : KTMonoBehaviour
{
    [SerializeField] private PlayerAnimator playerAnimator;
    [SerializeField] private RagdollSwitcher ragdollSwitcher;
    [SerializeField] private PlayerSoundManager mySoundsManager;
    [SerializeField] private PlayerEffectsManager myEffectsManager;
    [SerializeField] private Rigidbody ragdollDragBody;
    [SerializeField] private Transform physicsTriggerTransform;
    private Rigidbody myRigidbody;
    private Transform myTransform;

    private Vector2 movementInput;
    private const float speedMagnitude = 40.0f;

    private bool isInteractable;
    private bool isDead;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        myRigidbody = GetComponent<Rigidbody>();
        // The ragdoll starts off, so the animated body and the main rigidbody control the
        // character until death completes.
        ragdollSwitcher.EnableRagdoll(false);

        mySoundsManager.PlayBeginSound();
        playerAnimator.OnDieComplete += OnDieComplete;

        // The first idle sound comes after 30 seconds, then one every 30 seconds; PlayIdleSound
        // skips it once the player is dead.
        InvokeRepeating("PlayIdleSound", 30.0f, 30.0f);
    }

    void OnDestroy()
    {
        if (playerAnimator)
        {
            playerAnimator.OnDieComplete -= OnDieComplete;
        }
        CancelInvoke();
    }

    // Update is called once per frame
    void Update()
    {
        if (isInteractable)
        {
            movementInput.x = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal");
            movementInput.y = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical");

            playerAnimator.SetMovement(movementInput);

            if (!isDead)
            {
                // Full horizontal input turns 40 × 1.2 = 48 degrees per second. The drag body
                // turns with the main transform, so both keep the same heading.
                ragdollDragBody.transform.Rotate(0.0f, movementInput.x * Time.deltaTime * speedMagnitude * 1.2f, 0.0f);
                myTransform.Rotate(0.0f, movementInput.x * Time.deltaTime * speedMagnitude * 1.2f, 0.0f);
            }
        }
    }

    void FixedUpdate()
    {
        // This is a downward y velocity in proportion to mass; for example, mass 50 with a 0.02 s
        // step gives -1.
        float gravityFactor = -myRigidbody.mass * Time.fixedDeltaTime;
        Vector3 movementVec = Vector3.zero;

        if (isDead)
        {
            // After death, Update still reads input while interactable, and that input drags the
            // ragdoll at half speed. Each axis is scaled by one component of the facing direction.
            movementVec = new Vector3(movementInput.x * myTransform.forward.x, 0.0f, movementInput.y * myTransform.forward.z) * speedMagnitude * 0.5f;
            movementVec.y = gravityFactor;
            ragdollDragBody.velocity = movementVec;
            return;
        }

        // Full forward input gives 40 × 0.65 = 26 units per second along the facing direction. The
        // velocity is replaced, not added to, every step.
        Vector3 forwardMovement = myTransform.forward * speedMagnitude * movementInput.y * 0.65f;
        forwardMovement.y = gravityFactor;
        myRigidbody.velocity = forwardMovement;
    }

    void PlayIdleSound()
    {
        if (!isDead)
        {
            mySoundsManager.PlayIdleSound();
        }
    }

    #region Death Related

    void OnDieComplete()
    {
        playerAnimator.DisableAnimatorAndCollider();
        ragdollSwitcher.EnableRagdoll(true);
        // The main rigidbody is made kinematic so physics stops moving it once the ragdoll bodies
        // take over.
        myRigidbody.isKinematic = true;
    }
    #endregion

    #region Play Audio and Visual Feedback related
    public void Jump()
    {
        if (isInteractable)
        {
            playerAnimator.PlayJumpAnim();
            mySoundsManager.PlayJumpSound();
        }
    }

    /// <summary>
    /// Only the first call kills the player and returns the ragdoll drag body; later calls return
    /// null. The physics trigger is reparented onto the drag body so it follows the ragdoll.
    /// </summary>
    public GameObject Die()
    {
        if (!isDead)
        {
            isDead = true;
            movementInput = Vector2.zero;
            myRigidbody.velocity = Vector3.zero;
            playerAnimator.PlayDieAnim();
            mySoundsManager.PlayTimeOutSound();

            physicsTriggerTransform.SetParent(ragdollDragBody.transform);

            return ragdollDragBody.gameObject;
        }
        return null;
    }
    #endregion

    public void StartInteraction()
    {
        isInteractable = true;
    }

    public void PlayEffect(EffectType effectType)
    {
        myEffectsManager.PlayEffect(effectType);
    }
}
