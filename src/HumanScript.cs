/*
 * Moves a person forward under physics while its heading drifts at random, and makes it a one-time
 * target when the player touches it. Awake caches the ground distance, default clip and start
 * height, then starts a coroutine that reschedules itself to pick a new heading every 5 to 9
 * seconds. Update eases the body toward that heading and FixedUpdate drives its velocity. The
 * flags isHit, canMove, isVisible and isExploding gate both loops, and hiding or showing the
 * object resets physics, animation and height together.
 */
using UnityEngine;
using System.Collections;

public class HumanScript : MonoBehaviour
{
	public AnimationClip attackAnimation;
	public float speed = 2;
	float maxLimit = 298;
	public bool canMove;
	private bool isHit = false;
	private string defaultAnimName;
	private Vector3 targetRotation;
	bool isVisible = true;
	private float distToGround;
	void Awake ()
	{
		distToGround = this.collider.bounds.extents.y;
		this.targetRotation = transform.rotation.eulerAngles;
		this.isHit = false;
		this.defaultAnimName = this.animation.clip.name;
		ChangeRotation ();
		startYPos = transform.position.y;
	}
	void Start ()
	{
		
	}
	float startYPos;
	// Update is called once per frame
	void Update ()
	{
		// The lerp factor is 0.1 per second, so the body only creeps toward the target heading
		// between picks.
		if (!this.isHit && this.canMove && this.speed > 0 && IsGrounded () && isVisible && !isExploding) {
			float rotateSpeed = 0.1f;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Euler (this.targetRotation), Time.deltaTime * rotateSpeed);
		}
	}
	bool isExploding;
	Vector3 explosionPosition;
	void FixedUpdate ()
	{
		if (!this.rigidbody)
			return;
		if (!this.rigidbody.isKinematic && !isExploding) {
			if (!this.isHit && isVisible && this.canMove) {			
				// Forward speed is half of speed, so speed 2 gives 1 unit per second. The vertical
				// part is then fixed at -1, which keeps the body pressed down whatever the physics
				// produced.
				this.rigidbody.velocity = this.transform.forward * this.speed * 0.5f;
				this.rigidbody.velocity = new Vector3 (this.rigidbody.velocity.x, -1, this.rigidbody.velocity.z);
			} else if (!isVisible) {
				this.rigidbody.velocity = Vector3.zero;
			} else if (!IsGrounded ()) {
				this.rigidbody.AddForce (Vector3.down * Time.deltaTime * 10);
			}
		} else if (!this.rigidbody.isKinematic && isExploding) {
			// This is applied every physics step for the two seconds isExploding stays set, with
			// force 3000 and radius 20 around the stored point.
			this.rigidbody.AddExplosionForce (3000, explosionPosition, 20f);
		}
	}

	void AddExplosionForce (Vector3 pos)
	{
		isExploding = true;
		explosionPosition = pos;
		StartCoroutine (ToggleExplosion ());
	}

	IEnumerator ToggleExplosion ()
	{
		yield return new WaitForSeconds (2f);
		isExploding = false;
	}

	IEnumerator ConfirmChangeVisibility ()
	{
		yield return new WaitForSeconds (0.5f);
		if (!this.renderer.isVisible) {
			ChangeVisibility (false);
		}
	}

	void ChangeVisibility (bool visible)
	{
		if (this.isVisible != visible) {
			this.isVisible = visible;
			foreach (Renderer r in this.gameObject.GetComponentsInChildren<Renderer>()) {
				r.enabled = visible;
			}
			if (visible) {
				this.rigidbody.isKinematic = false;
				ChangeRotation ();
				this.rigidbody.useGravity = true;
				this.animation.Play (this.defaultAnimName);
				transform.position = new Vector3 (transform.position.x, startYPos, transform.position.z);
			} else {
				this.rigidbody.isKinematic = true;
				// Stopping all coroutines also ends the heading loop and any pending explosion
				// reset, which is why the visible branch calls ChangeRotation again.
				StopAllCoroutines ();
				this.rigidbody.useGravity = false;
				isHit = false;
				isExploding = false;
				this.animation.Stop ();
				transform.position = new Vector3 (transform.position.x, startYPos, transform.position.z);
			}
			this.collider.enabled = visible;
		}
		
		this.renderer.enabled = true;
	}
	
	void ChangeRotation ()
	{
		// The integer Range excludes its upper bound, so the wait is 5 to 9 seconds.
		int delay = UnityEngine.Random.Range (5, 10);
		StartCoroutine (this.SetTargetRotation (delay, 0));
	}
	
	IEnumerator SetTargetRotation (float delay, float tRotation)
	{
		yield return new WaitForSeconds (delay);
		float targetAngle = 0;
		if (tRotation == 0) {
			targetAngle = UnityEngine.Random.Range (20, 60);
			int sign = 1;
			// Values 0 to 4 out of 0 to 9 flip the turn, so left and right turns are equally
			// likely.
			if (UnityEngine.Random.Range (0, 10) < 5) {
				sign = -1;
			}
			targetAngle *= sign;
		} else {
			targetAngle = tRotation;
		}
		// For example, -40 becomes 320, and with a current yaw of 90 the target yaw is -230, which
		// is the same heading as 130.
		if (targetAngle > 360) {
			targetAngle -= 360;
		} else if (targetAngle < 0) {
			targetAngle += 360;
		}
		this.targetRotation = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y - targetAngle, transform.eulerAngles.z);
		ChangeRotation ();
	}
	

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("Player")) {
			Collide ();		
		}
	}

	void Collide ()
	{
		// GoatController is told first. The body is then lifted 2 units and stopped before its
		// collider and rigidbody are removed and this script is disabled, so it never moves or
		// reacts again.
		GoatController.SharedController ().Hit (this.gameObject);
		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y + 2, transform.localPosition.z);
		this.canMove = false;
		this.rigidbody.velocity = Vector3.zero;
		if (this.animation) {
			this.animation.Stop ();
			Destroy (this.gameObject.GetComponent<BoxCollider> ());
			if (this.rigidbody) {
				Destroy (this.rigidbody);
			}
			this.gameObject.GetComponent<HumanScript> ().enabled = false;
		}
	}
	
	IEnumerator ToggleHit (float delay)
	{
		yield return new WaitForSeconds (delay);
		this.isHit = false;
		if (this.collider && !this.collider.isTrigger) {
			this.animation.Stop ();
			this.animation.Play (this.defaultAnimName);
		}
	}
	
	bool IsGrounded ()
	{
		// The ray runs from the centre for the cached half-height plus 0.1, so it only hits ground
		// just below the feet.
		return Physics.Raycast (transform.position, -Vector3.up, distToGround + 0.1f);
	}
	
}
