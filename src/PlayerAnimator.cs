/*
 * Wraps the player model's Animator and collider. Public methods set animator parameters and
 * triggers, and animation events reset the jump flag. When the death clip ends, an animation event
 * raises OnDieComplete, which Player uses to switch to the ragdoll.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider))]
public class PlayerAnimator : KTMonoBehaviour
{
    public delegate void DeathCompleteDelegate();
    public event DeathCompleteDelegate OnDieComplete;

    Animator myAnimator;
    Collider myCollider;

    void Start()
    {
        myAnimator = GetComponent<Animator>();
        myCollider = GetComponent<Collider>(); 
    }

    void OnDestroy()
    {
        // Clearing the event drops every subscriber at once, so a subscriber's later unsubscribe
        // does no harm.
        OnDieComplete = null;
    }

    // Calles by Animation
    void OnJumpComplete()
    {
        myAnimator.SetBool("IsJumping", false);
    }

    // Call by Animation
    void OnBitOfJumpPassed()
    {
        myAnimator.SetBool("IsJumping", true);
    }

    // Call by Animation
    void OnDeathComplete()
    {
        if (OnDieComplete != null)
        {
            OnDieComplete();
        }
    }

    // Play Related Methods
    public void SetMovement(Vector2 movementInput)
    {
        myAnimator.SetFloat("XVal", movementInput.x);
        myAnimator.SetFloat("YVal", movementInput.y);
    }

    public void PlayDieAnim()
    {
        myAnimator.SetBool("IsDead", true);
        myAnimator.SetTrigger("Die");
    }

    public void DisableAnimatorAndCollider()
    {
        myAnimator.enabled = false;
        myCollider.enabled = false;
    }

    public void PlayJumpAnim()
    {
        myAnimator.SetTrigger("Jump");
    }
}
