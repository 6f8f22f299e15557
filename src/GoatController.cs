/*
 * Drives a player-controlled goat. Run, Walk, Jump and Explode set a GoatState and a movement
 * vector, FixedUpdate turns that state into rotation, velocity and forces, and Update keeps the
 * goat inside fixed x and z bounds. Hit maps the name of a struck object to a score, sound and
 * brief effect, and in a missions game counts objective objects through IncreaseAchievementCount.
 * Timed changes run as coroutines that only advance the state if it has not changed in the
 * meantime. After CreateRagdoll the model is swapped for a ragdoll, and once hasDied is set,
 * forces and input steer ragdollBack instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoatController : MonoBehaviour {

	/// <summary>
	/// Each state selects a branch in FixedUpdate and decides which of Run, Walk, Jump, Explode and
	/// CreateRagdoll may switch away from it.
	/// </summary>
	public enum GoatState	{
		kGoatStateIdle, 
		kGoatStateWalking, 
		kGoatStateRunning, 
		kGoatStateDeath,
		kGoatStateTurnLeft,
		kGoatStateTurnRight,
		kGoatStateAttack,
		kGoatStateAngry,
		kGoatStateJumpingUp,
		kGoatStateJumpingDown,
		kGoatStateExploding,
		kGoatStateExplodingDown,
		kGoatStateHowl,
		kGoatStateDying
	}


	#region PUBLIC VARIABLES
	public GameObject model;
	public GameObject ragdoll, ragdollBack, lightEffect;
	/// <summary>
	/// Hit shows these by index (0 tree, 1 corn, 2 streetlight, 3 car and tractor, 4 trash, 5
	/// mailbox), so the array needs at least six entries.
	/// </summary>
	public GameObject[] effects;
	/// <summary>
	/// Shows achieved objectives as "count/total" in a missions game and is hidden otherwise.
	/// </summary>
	public UILabel coinLabel;
	#endregion

	#region PRIVATE VARIABLES
	/// <summary>
	/// The first controller to wake is kept; later instances do not replace it, and
	/// SharedController returns it.
	/// </summary>
	private static GoatController sharedInstance;
	/// <summary>
	/// Clip names in the order the model's Animation component enumerates them; PlayAnimation picks
	/// a clip by its index in this list.
	/// </summary>
	private List<string> animations;
	private GoatState state;
	/// <summary>
	/// x is the turn rate in degrees per second that FixedUpdate applies, and y is the forward
	/// speed, scaled by 1.5 into velocity.
	/// </summary>
	private Vector2 movingVec = Vector2.zero;
	/// <summary>
	/// distToGround is half the collider height and is the base length of the IsGrounded raycast;
	/// prevYPos is the last height IsGoingDown sampled.
	/// </summary>
	private float distToGround, prevYPos;
	private float xUpLimit, xDownLimit, zDownLimit, zUpLimit, maxLimit = 298f;
	/// <summary>
	/// rayCastCount throttles IsGrounded raycasts; achCount counts mission objectives and is
	/// clamped to the mission total.
	/// </summary>
	private int rayCastCount, achCount;
	[HideInInspector]
	public bool hasDied;
	/// <summary>
	/// Cached IsGrounded result, reused on the calls that skip the raycast; it stays false until
	/// the first cast.
	/// </summary>
	private	bool lastRaycastValue;
	#endregion

	#region INIT
	void Awake () {
		if(sharedInstance == null) {
			sharedInstance = this;
		}

		// Every effect starts hidden; Hit turns one on for 1.5 seconds.
		for(int i = 0; i < effects.Length; i++) {
			effects[i].SetActive(false);
		}

		{
			if(!KTUtils.IsMissonsGame) {
				coinLabel.gameObject.SetActive(false);
			} else {
				// Example: with a mission count of 4 the label starts as "0/4".
				coinLabel.text = "0/" + GameController.GetMissionCount();
			}
		}
	}

	void Start () {
		// Seeds IsGoingDown so its first call compares against the spawn height.
		prevYPos = transform.position.y;
		animations = new List<string>();
		state = GoatState.kGoatStateIdle;

		// Half-height of the collider bounds, read once here; the collider changes in
		// CreateRagdoll do not update it.
		distToGround = collider.bounds.extents.y;
		xUpLimit = 499.0f;
		xDownLimit = 1.5f;

		zUpLimit = 499.0f;
		zDownLimit = 2.68f;

		// The clip list must be filled before Howl, which plays clip 7 through PlayAnimation.
		GetAllAnimations();
		// The state was just set to Idle, so Howl passes its guard and the goat starts in the idle
		// and howl cycle.
		Howl();
	}
	#endregion

	#region COLLISION_CHECKS
	void OnCollisionEnter(Collision other) {
		// Landing ends a jump in Idle; landing after an explosion sets Death and schedules
		// recovery 2 seconds later through GetBackExplodeNormal.
		if(other.gameObject.CompareTag("TerrainTag")) {
			if(state == GoatState.kGoatStateJumpingDown) {
				state = GoatState.kGoatStateIdle;
			} else if(state == GoatState.kGoatStateExplodingDown) {
				state = GoatState.kGoatStateDeath;
				StartCoroutine(GetBackExplodeNormal(2.0f));
			}
		} else if(other.gameObject.name == "Gas_Tank") {
			// After the rename, later contacts with the same tank no longer match the exact name,
			// so each tank explodes once, and Hit scores it through the Gas_Tank2 branch.
			other.gameObject.name = "Gas_Tank2";
			if(KTUtils.EnvironmentNumber == 1 && KTUtils.MissionNumber == 7) {
				// Layer 13 marks an objective as already counted, so one tank adds to the count
				// once.
				if(other.gameObject.layer != 13) {
					other.gameObject.layer = 13;
					IncreaseAchievementCount();
				}
			} else if(KTUtils.EnvironmentNumber == 2 && KTUtils.MissionNumber == 5) {
				if(other.gameObject.layer != 13) {
					other.gameObject.layer = 13;
					IncreaseAchievementCount();
				}
			}
			SoundManager.SharedController().PlayExplosionSound();
			// The shared explosion effect is moved onto the goat; toggling it off and then on
			// re-enables it even when it is still active from an earlier tank.
			GameController.SharedController().explosionEffect.transform.parent = this.transform;
			GameController.SharedController().explosionEffect.transform.position = this.transform.position;
			GameController.SharedController().explosionEffect.SetActive(false);
			GameController.SharedController().explosionEffect.SetActive(true);
			KTUtils.IncreaseHitCount("GasTanks");
			// Damage to nearby objects arrives one second after contact.
			StartCoroutine(StartExplosion());
		}
	}

	IEnumerator StartExplosion() {
		yield return new WaitForSeconds(1.0f);
		// Uses the collider center at the moment the delay ends, with a 20-unit radius.
		ExplosionDamage(this.collider.bounds.center, 20f);
	}

	/// <summary>
	/// Sends AddExplosionForce with the goat's position to every collider in the sphere whose
	/// object carries ObjectScript or HumanScript, skipping the goat itself and terrain;
	/// DontRequireReceiver means a target without that method raises no error.
	/// </summary>
	void ExplosionDamage(Vector3 center, float radius) {
	    Collider[] hitColliders = Physics.OverlapSphere(center, radius);
	    for(int i = 0; i < hitColliders.Length; i++) {
			if(hitColliders[i].gameObject != this.gameObject) {
				if(hitColliders[i].tag != "TerrainTag") {
					if(hitColliders[i].gameObject.GetComponent<ObjectScript>() != null || hitColliders[i].gameObject.GetComponent<HumanScript>() != null) {
						hitColliders[i].SendMessage("AddExplosionForce", this.transform.position, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
	    }
	}
	#endregion

	#region UPDATES
	void Update() {
		// Clamps x to the range 1.5 to 499 and z to 2.68 to 499 every frame, leaving y untouched;
		// for example, an x of 500 becomes 499.
		if(transform.position.x > xUpLimit) {
			transform.position = new Vector3(xUpLimit, transform.position.y, transform.position.z);
		} else if(transform.position.x < xDownLimit) {
			transform.position = new Vector3(xDownLimit, transform.position.y, transform.position.z);
		}

		if(transform.position.z > zUpLimit) {
			transform.position = new Vector3(transform.position.x, transform.position.y, zUpLimit);
		} else if(transform.position.z < zDownLimit) {
			transform.position = new Vector3(transform.position.x, transform.position.y, zDownLimit);
		}

		if(hasDied) {
			// After death the camera keeps facing ragdollBack.
			Camera.main.transform.LookAt(ragdollBack.transform.position);
		}
	}

	void FixedUpdate() {
		Rigidbody objectRigidbody = null;
		Transform objectTransform = null;

		// CreateRagdoll destroys the goat's own rigidbody, so no force is applied until
		// DieComplete sets hasDied, which routes forces to ragdollBack with a force of 200 instead
		// of 100000.
		if(state == GoatState.kGoatStateDying) {
			return;
		}

		float forceVal = 100000.0f;
		if(hasDied) {
			objectRigidbody = ragdollBack.rigidbody;
			objectTransform = ragdollBack.transform;
			forceVal = 200f;
		} else {
			objectRigidbody = rigidbody;
			objectTransform = transform;
		}

		if(state == GoatState.kGoatStateWalking || state == GoatState.kGoatStateRunning || state == GoatState.kGoatStateAttack) {
			// The direction comes from the goat's own transform, even when the ragdoll is the body
			// being moved.
			Vector3 forwardDir = transform.TransformDirection (Vector3.forward);

			// For the ragdoll only the z part of the direction is replaced from input: x strictly
			// between -30 and 30 gives 0, opposite signs of x and y give 1, equal signs give -1,
			// and a negative forward x then flips it. Example: input (50, 10) gives -1, or 1 if
			// forward x is negative.
			if(hasDied) {
				if(movingVec.x < 30.0f && movingVec.x > -30.0f) {
					forwardDir.z = 0.0f;
				} else if(movingVec.x < 0.0f && movingVec.y > 0.0f || movingVec.x > 0.0f && movingVec.y < 0.0f) {
					forwardDir.z = 1.0f;
				} else if(movingVec.x < 0.0f && movingVec.y < 0.0f || movingVec.x > 0.0f && movingVec.y > 0.0f) {
					forwardDir.z = -1.0f;
				}

				if(forwardDir.z != 0.0f && forwardDir.x < 0.0f) {
					forwardDir.z *= -1.0f;
				}
			}

			// Time.deltaTime here is the fixed step, so a movingVec.x of 90 turns the body 90
			// degrees per second.
			objectTransform.Rotate (0, movingVec.x * Time.deltaTime, 0);
			// Velocity is overwritten every step, so speed follows movingVec.y directly: for a
			// unit forward direction, a y of 10 gives 15 units per second.
			objectRigidbody.velocity = forwardDir * movingVec.y * 1.5f;
		} else if(state == GoatState.kGoatStateExploding) {
			// Pushes outward from the body's own position within a radius of 10 for the whole
			// Exploding phase.
			objectRigidbody.AddExplosionForce(forceVal, objectTransform.position, 10.0f);
		} else if(state == GoatState.kGoatStateJumpingUp) {
			// Example: at a 0.02 second step this adds 1000 upward each step during the 0.5
			// seconds before JumpDown.
			objectRigidbody.AddForce(Vector3.up * Time.deltaTime * 50000);
		}

		// Because of short-circuiting, IsGoingDown updates prevYPos only when the state is not
		// JumpingDown or JumpingUp and the height lies between 0.11 and 1.95; inside that band, a
		// descent adds a downward push, and JumpingDown always does.
		if(state == GoatState.kGoatStateJumpingDown || (transform.position.y > 0.11f && state != GoatState.kGoatStateJumpingUp && transform.position.y < 1.95f && IsGoingDown() && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown)) {
			objectRigidbody.AddForce(Vector3.down * Time.deltaTime * 50000);
		} else if(!IsGrounded() && transform.position.y > 1.95f && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			objectRigidbody.velocity = new Vector3(objectRigidbody.velocity.x, -10f, objectRigidbody.velocity.z);
		} else if(state == GoatState.kGoatStateExplodingDown) {
			objectRigidbody.AddForce(Vector3.down * Time.deltaTime * 50000);
		} else if(state == GoatState.kGoatStateAttack) {
			objectRigidbody.velocity = Vector3.zero;
		}
	}
	#endregion

	#region GETTINGS
	/// <summary>
	/// Returns the first controller that woke, or null before any Awake.
	/// </summary>
	public static GoatController SharedController() {
		return sharedInstance;
	}

	public GoatState State {
		get {
			return state;
		}
	}

	public float Speed {
		get {
			// Forward part of the last input passed to Run or Walk, unaffected by state.
			return movingVec.y;
		}
	}
	#endregion

	#region GOAT_STATUSES
	/// <summary>
	/// Only runs from Idle: it plays clip 7, BecomeIdleAgain returns to Idle after the clip length,
	/// and BecomeIdle schedules the next howl 15 seconds later.
	/// </summary>
	void Howl() {
		if(state == GoatState.kGoatStateIdle) {
			state = GoatState.kGoatStateHowl;
			float currentAnimDuration = PlayAnimation(7);
			SoundManager.SharedController().PlayDinoStartingSound();
			StartCoroutine(BecomeIdleAgain(currentAnimDuration));
		}
	}

	IEnumerator HowlAgain(float delay) {
		yield return new WaitForSeconds(delay);
		// HowlAgain is started by name, so stopping it by name here cancels any other pending call.
		StopCoroutine("HowlAgain");
		Howl();
	}

	IEnumerator BecomeIdleAgain(float delay) {
		yield return new WaitForSeconds(delay);
		BecomeIdle();
	}

	/// <summary>
	/// The vector is stored on every call, but state, sound and animation change only on entering
	/// Running, and jump, attack and explosion states block the switch. Death is not excluded, so
	/// input after death still moves the ragdoll.
	/// </summary>
	public void Run(Vector2 moveVelocity) {
		movingVec = moveVelocity;
		if(state != GoatState.kGoatStateRunning && state != GoatState.kGoatStateJumpingUp && state != GoatState.kGoatStateJumpingDown && state != GoatState.kGoatStateAttack && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			state = GoatState.kGoatStateRunning;
			SoundManager.SharedController().PlayGoatMove();
			if(!hasDied) {
				PlayAnimation(2);
				// Moving cancels the pending idle howl; stopping by name works because BecomeIdle
				// starts HowlAgain by name.
				StopCoroutine("HowlAgain");
			}
		}
	}
	
	/// <summary>
	/// Same rules as Run, using Walking and clip 8.
	/// </summary>
	public void Walk(Vector2 moveVelocity) {
		movingVec = moveVelocity;
		if(state != GoatState.kGoatStateWalking && state != GoatState.kGoatStateJumpingUp && state != GoatState.kGoatStateJumpingDown && state != GoatState.kGoatStateAttack && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			state = GoatState.kGoatStateWalking;
			SoundManager.SharedController().PlayGoatMove();
			if(!hasDied) {
				PlayAnimation(8);
				StopCoroutine("HowlAgain");
			}
		}
	}
	
	public void BecomeIdle() {
		// Idle is ignored while dying or after the ragdoll death, so recovery coroutines cannot
		// revive a dead goat; the fall after an explosion ends in recovery.
		if(state != GoatState.kGoatStateIdle && state != GoatState.kGoatStateDying && (state != GoatState.kGoatStateDeath || !hasDied)) {
			state = GoatState.kGoatStateIdle;
			SoundManager.SharedController().StopGoatMove();
			// After death the model is hidden, so no clip or howl timer is started.
			if(!hasDied) {
				PlayAnimation(1);
				StopCoroutine("HowlAgain");
				StartCoroutine("HowlAgain", 15.0f);
			}
		}
	}

	/// <summary>
	/// Maps the struck object's name to a score, label, sound and optional effect through substring
	/// tests taken in order, so the first match wins: Carrot is tested before Car, and
	/// HydrantRocket before Hydrant. For the listed environment and mission pairs, the object also
	/// counts toward the mission once, marked by layer 13. An unmatched name still reaches
	/// UpdateScore with 0 and an empty label.
	/// </summary>
	public void Hit(GameObject obj) {
		string objName = obj.name;
		int scoreObtained = 0;
		string hitName = string.Empty;
		GameObject showEffect = null;

		int environmentNumber = 0, missionNumber = 0;
		{
			environmentNumber = KTUtils.EnvironmentNumber;
			missionNumber = KTUtils.MissionNumber;
		}

		if(objName.Contains("Barrel")) {
			scoreObtained = 1;
			hitName = "Barrel";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Bench")) {
			scoreObtained = 1;
			hitName = "Bench";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Pack")) {
			scoreObtained = 1;
			hitName = "Pack";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Gas_Tank2")) {
			scoreObtained = 5;
			hitName = "Gas Tank";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Ladder")) {
			scoreObtained = 2;
			hitName = "Ladder";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Lumber")) {
			scoreObtained = 4;
			hitName = "Lumber";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Pumpkin")) {
			scoreObtained = 2;
			hitName = "Pumpkin";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Watermelon")) {
			scoreObtained = 2;
			hitName = "Watermelon";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Well")) {
			scoreObtained = 5;
			hitName = "Well";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Trough")) {
			scoreObtained = 4;
			hitName = "Trough";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Straw")) {
			scoreObtained = 4;
			hitName = "Straw";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Pallet")) {
			scoreObtained = 1;
			hitName = "Pallet";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Box")) {
			scoreObtained = 1;
			hitName = "Box";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Pipe")) {
			scoreObtained = 5;
			hitName = "Pipe";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Road_Barrier")) {
			scoreObtained = 5;
			hitName = "Road Barrier";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Signboard")) {
			scoreObtained = 3;
			hitName = "Signboard";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Streetlight")) {
			scoreObtained = 3;
			hitName = "Streetlight";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayShockClip();

			showEffect = effects[2];
			KTUtils.IncreaseHitCount("Streetlights");
			if(environmentNumber == 1 && missionNumber == 5) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Tire")) {
			scoreObtained = 1;
			hitName = "Tire";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Cabbage")) {
			scoreObtained = 1;
			hitName = "Cabbage";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Cliff")) {
			scoreObtained = 2;
			hitName = "Cliff";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Carrot")) {
			scoreObtained = 1;
			hitName = "Carrot";
			SoundManager.SharedController().PlayWoodSound();
			// Carrot also adds play time through GameController and uses lightEffect rather than
			// an entry of effects.
			GameController.SharedController().IncreaseTime();
			showEffect = lightEffect;

			if(environmentNumber == 1 && missionNumber == 6) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Trash")) {
			scoreObtained = 1;
			hitName = "TrashCan";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlaySnowClip();
			showEffect = effects[4];
			KTUtils.IncreaseHitCount("TrashCans");
		} else if(objName.Contains("Tree")) {
			scoreObtained = 10;
			hitName = "Tree";
			SoundManager.SharedController().PlayTreeSound();
			SoundManager.SharedController().PlayFallingLeavesClip();
			if(environmentNumber == 1 && missionNumber == 1) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
			showEffect = effects[0];
		} else if(objName.Contains("Umbrella")) {
			scoreObtained = 3;
			hitName = "Umbrella";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Powrbox")) {
			scoreObtained = 2;
			hitName = "Powerbox";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Gas_Banner")) {
			scoreObtained = 15;
			hitName = "Gas Banner";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Grill")) {
			scoreObtained = 2;
			hitName = "Grill";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Gas_Tank")) {
			scoreObtained = 5;
			hitName = "Gas Tank";
			SoundManager.SharedController().PlayMetalSound();
			if(environmentNumber == 1 && missionNumber == 7) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			} else if(environmentNumber == 2 && missionNumber == 5) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Gas_bottle")) {
			scoreObtained = 2;
			hitName = "Gas Bottle";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Fence") || objName.Contains("fence")) {
			scoreObtained = 2;
			hitName = "Fence";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Mailbox")) {
			scoreObtained = 2;
			hitName = "Mailbox";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayBoltClip();

			showEffect = effects[5];
			KTUtils.IncreaseHitCount("Mailboxes");
		} else if(objName.Contains("Metal_Fance")) {
			scoreObtained = 5;
			hitName = "Metal Fence";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Car")) {
			scoreObtained = 10;
			hitName = "Car";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayCarHitClip();

			showEffect = effects[3];
			KTUtils.IncreaseHitCount("Vehicles");

			if(environmentNumber == 1 && missionNumber == 3) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			} else if(environmentNumber == 2 && missionNumber == 6) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Tractor")) {
			scoreObtained = 15;
			hitName = "Tractor";
			SoundManager.SharedController().PlayMetalSound();
			SoundManager.SharedController().PlayCarHitClip();

			showEffect = effects[3];
			KTUtils.IncreaseHitCount("Tractors");
		} else if(objName.Contains("Train")) {
			scoreObtained = 30;
			hitName = "Train";
			SoundManager.SharedController().PlayMetalSound();

			if(environmentNumber == 1 && missionNumber == 8) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("F14Hydrant") || objName.Contains("F14ParentFlying"))	{
			scoreObtained = 50;
			hitName = "F-14";
			SoundManager.SharedController().PlayMetalSound();

			if(environmentNumber == 2 && missionNumber == 2) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("AN2"))	{
			scoreObtained = 50;
			hitName = "AN-2";
			SoundManager.SharedController().PlayMetalSound();

			if(environmentNumber == 2 && missionNumber == 3) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("ACHydrant") || objName.Contains("ACParentFlying"))	{
			scoreObtained = 50;
			hitName = "AC-130";
			SoundManager.SharedController().PlayMetalSound();

			if(environmentNumber == 2 && missionNumber == 4) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("HelicopterHydrant"))	{
			scoreObtained = 50;
			hitName = "Helicopter";
			SoundManager.SharedController().PlayMetalSound();

			if(environmentNumber == 2 && missionNumber == 1) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Container")) {
			scoreObtained = 5;
			hitName = "Container";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("wall")) {
			scoreObtained = 2;
			hitName = "Wall";
			SoundManager.SharedController().PlayWoodSound();
		} else if(objName.Contains("Billboard")) {
			scoreObtained = 5;
			hitName = "Billboard";
			SoundManager.SharedController().PlayMetalSound();
		} else if(objName.Contains("Angela") || objName.Contains("Jadine")) {
			scoreObtained = 15;
			hitName = "Woman";
			SoundManager.SharedController().PlayAudienceSound();
		} else if(objName.Contains("Audience") || objName.Contains("Man")) {
			scoreObtained = 15;
			hitName = "Man";
			SoundManager.SharedController().PlayAudienceSound();
			if(environmentNumber == 1 && missionNumber == 4) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			} else if(environmentNumber == 2 && missionNumber == 7) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("hana") || objName.Contains("mimi") || objName.Contains("nana")) {
			scoreObtained = 15;
			hitName = "Girl";
			SoundManager.SharedController().PlayAudienceSound();
			if(environmentNumber == 1 && missionNumber == 4) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
			if(environmentNumber == 2 && missionNumber == 7) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Cow")) {
			scoreObtained = 5;
			hitName = "Cow";
		} else if(objName.Contains("Chicken")) {
			scoreObtained = 2;
			hitName = "Chicken";
		} else if(objName.Contains("Horse")) {
			scoreObtained = 5;
			hitName = "Horse";
		} else if(objName.Contains("Sheep")) {
			scoreObtained = 5;
			hitName = "Sheep";
			SoundManager.SharedController().PlaySheepSound();
		} else if(objName.Contains("Corn")) {
			scoreObtained = 1;
			hitName = "Corn";
			SoundManager.SharedController().PlayWoodSound();
			showEffect = effects[1];
		} else if(objName.Contains("HydrantRocket")) {
			scoreObtained = 75;
			hitName = "Rocket";
			SoundManager.SharedController().PlayWoodSound();
			if(environmentNumber == 2 && missionNumber == 8) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		} else if(objName.Contains("Hydrant")) {
			scoreObtained = 2;
			hitName = "Hydrant";
			SoundManager.SharedController().PlayMetalSound();

			KTUtils.IncreaseHitCount("Hydrants");

			if(environmentNumber == 1 && missionNumber == 2) {
				if(obj.layer != 13) {
					obj.layer = 13;
					IncreaseAchievementCount();
				}
			}
		}

		if(showEffect != null) {
			showEffect.SetActive(true);
			StartCoroutine(HideEffect(1.5f, showEffect));
		}
		GameController.SharedController().UpdateScore(scoreObtained, hitName);
	}

	/// <summary>
	/// Only acts in a missions game: it clamps the count at the mission total, refreshes the label
	/// and ends the missions when the total is reached. Example: with a total of 3, the third
	/// counted object shows "3/3" and calls EndMissions(false).
	/// </summary>
	void IncreaseAchievementCount() {
		if (KTUtils.IsMissonsGame) {
			achCount++;

			if (achCount > GameController.GetMissionCount ()) {
				achCount = GameController.GetMissionCount ();
			}

			coinLabel.text = string.Empty + achCount + "/" + GameController.GetMissionCount (); 

			if (achCount == GameController.GetMissionCount ()) {
				GameController.SharedController ().EndMissions (false);
			}
		}
	}

	IEnumerator HideEffect(float delay, GameObject effect) {
		yield return new WaitForSeconds(delay);
		effect.SetActive(false);
	}

	/// <summary>
	/// Blocked while jumping or after death; JumpDown switches to falling after 0.5 seconds, and
	/// landing on terrain returns the goat to Idle.
	/// </summary>
	public void Jump() {
		if(state != GoatState.kGoatStateJumpingUp && state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateJumpingDown) {
			state = GoatState.kGoatStateJumpingUp;
			StartCoroutine(JumpDown());
		}
	}

	IEnumerator JumpDown() {
		yield return new WaitForSeconds (0.5f);
		// Advances only if nothing, such as Explode, changed the state during the delay.
		if(state == GoatState.kGoatStateJumpingUp) {
			state = GoatState.kGoatStateJumpingDown;
		}
	}

	/// <summary>
	/// The goat stays Exploding for 1.5 seconds and then ExplodingDown until terrain contact sets
	/// Death; GetBackExplodeNormal recovers it 2 seconds later.
	/// </summary>
	public void Explode() {
		if(state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown) {
			state = GoatState.kGoatStateExploding;
			PlayAnimation(5);
			StartCoroutine(ExplodeDown(1.5f));
		}
	}

	IEnumerator ExplodeDown(float delay) {
		yield return new WaitForSeconds (delay);
		if(state == GoatState.kGoatStateExploding) {
			state = GoatState.kGoatStateExplodingDown;
		}
	}
	#endregion

	#region ANIMATIONS
	/// <summary>
	/// Index order follows the Animation component's enumeration, which the fixed indices passed to
	/// PlayAnimation rely on.
	/// </summary>
	void GetAllAnimations() {
		foreach(AnimationState animationState in model.animation) {
			animations.Add(animationState.name);
		}
	}

	/// <summary>
	/// Stops every clip before playing, so only one plays at a time, and returns the clip length in
	/// seconds for scheduling; an index at or past the clip count throws.
	/// </summary>
	float PlayAnimation(int index) {
		model.animation.Stop ();
		model.animation.Play (animations[index]);
		return model.animation.GetClip(animations[index]).length;
	}
	
	/// <summary>
	/// Leaves exploding and dead states alone; with on-screen controls it re-enters Running at zero
	/// speed, so later input only updates the vector.
	/// </summary>
	IEnumerator GetBackToNormal(float delay) {
		yield return new WaitForSeconds (delay);
		if(state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown &&
		 	state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateDying) {
			state = GoatState.kGoatStateIdle;
			if(GameController.SharedController().isUsingControls) {
				Run(Vector2.zero);
			} else {
				BecomeIdle();
			}
		}
	}
	
	IEnumerator GetBackExplodeNormal(float delay) {
		yield return new WaitForSeconds (delay);
		BecomeIdle();
	}
	
	void MakeAnimationLoopable (bool loopable) {
		if(loopable) {
			model.animation.wrapMode = WrapMode.Loop;
		} else {
			model.animation.wrapMode = WrapMode.Once;
		}
	}
	#endregion

	#region MISC
	/// <summary>
	/// Casts only on even calls and returns the cached result otherwise, which halves the raycasts;
	/// the ray starts at the transform and reaches 0.1 past distToGround. Example: the first call
	/// returns the initial false, and the second call casts.
	/// </summary>
	bool IsGrounded() {
		rayCastCount++;
		if(rayCastCount % 2 == 0) {
			lastRaycastValue = Physics.Raycast (transform.position, -Vector3.up, distToGround + 0.1f);
		}
		return lastRaycastValue;
    }

    /// <summary>
    /// Acts only once, since death, exploding and dying states block it. It swaps the animated
    /// model for the ragdoll, destroys the goat's rigidbody, disables its collider and hands the
    /// main camera to CameraScript to follow ragdollBack.
    /// </summary>
    public void CreateRagdoll() {
    	if(state != GoatState.kGoatStateDeath && state != GoatState.kGoatStateExploding && state != GoatState.kGoatStateExplodingDown && state != GoatState.kGoatStateDying) {
    		state = GoatState.kGoatStateDying;
			rigidbody.velocity = Vector3.zero;

			CapsuleCollider boundsCollider = gameObject.GetComponent<CapsuleCollider>();
			boundsCollider.radius = 0.95f;

			model.SetActive(false);
			ragdoll.SetActive(true);
			Destroy(rigidbody);
			gameObject.GetComponent<CapsuleCollider>().enabled = false;

			// Moves the main camera up to the goat's parent in the hierarchy before setting it up
			// for the ragdoll.
			Camera.main.transform.parent = transform.parent;
			Camera.main.GetComponent<CameraScript>().SetupForRagdoll(ragdollBack.transform);

    		// The tiny delay moves hasDied to a later frame, so the Dying early return in
    		// FixedUpdate covers the switch.
    		StartCoroutine(DieComplete(0.0001f));
    	}
	}

	IEnumerator DieComplete(float delay) {
		yield return new WaitForSeconds(delay);
		state = GoatState.kGoatStateDeath;
		hasDied = true;
	}

	/// <summary>
	/// Compares with the height from the previous call, not the previous frame, and stores the new
	/// height either way.
	/// </summary>
	private bool IsGoingDown() {
		if(transform.position.y < prevYPos) {
			prevYPos = transform.position.y;
			return true;
		} else {
			prevYPos = transform.position.y;
			return false;
		}
	}
	#endregion
}
