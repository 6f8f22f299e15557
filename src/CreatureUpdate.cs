/*
 * Runs one creature each physics step. It chooses a next state from the distance to Main.t, the
 * creature's damage, whether the player has died and whether the pause screen is showing, then
 * drives the matching animation and moves or turns the rigidbody over the terrain. Start caches
 * what FixedUpdate reads: the parent batch transform, the animators, the rigidbody, the collider
 * and the bone transforms that the periodic capsule refit uses. Walking wanders around the parent
 * batch's position and picks a new heading after touching a non-terrain layer. Running goes toward
 * Main.t for creatures that attack when near, and away from it for all others.
 */
using System.Linq;
using UnityEngine;

public class CreatureUpdate : MonoBehaviour {

    /// <summary>
    /// Holds the layer of the last object collided with, or -1 after any collision exit; Start also
    /// sets it to -1.
    /// </summary>
    public int Collided { get; set; }
    public bool Died { get; set; }
    public float maxDamage = 20;
    /// <summary>
    /// Any nonzero value makes a creature that has not yet spotted the player spot it. The value is
    /// reset to 0 on death.
    /// </summary>
    public float currentDamage { get; set; }
    public float Speed = 0.33f;
    public float RunSpeed = 1.0f;
    public float MiddleDistance = 1.0f;
    public float SmallDistance = 0.5f;
    public bool SpottedEnemy { get; set; }
    public Transform Creature { get; set; }
    public Transform CreatureTransform { get; set; }
    /// <summary>
    /// The three squared thresholds are computed in Start so that distance checks can compare
    /// sqrMagnitude values without taking square roots.
    /// </summary>
    public float SmallDistanceSqr { get; set; }
    public float MiddleDistanceSqr { get; set; }
    public float RunDistanceSqr { get; set; }
    /// <summary>
    /// This flag and LastCreatureNear let a sound play when the creature comes near, rather than on
    /// every check.
    /// </summary>
    private bool CreatureNear;
    private bool LastCreatureNear;
    private float CreatureNearTime;
    private float CreatureTerrainPositionTimePeriod = 0.5f;
    private float CreatureTerrainPositionTime;
    private float CreatureCapsuleTimePeriod = 0.5f;
    private float CreatureCapsuleTime;
    private float CreatureStateTimePeriod = 2;
    private float CreatureStateTime;
    private float DirectionChangeAfterCollisionTimePeriod = 3;
    private float DirectionChangeAfterCollisionTime;
    public bool AttacksIfNear;
    /// <summary>
    /// Holds the state chosen this step. It becomes CreatureState immediately unless the attack
    /// hold applies. If no branch in FixedUpdate chooses a state, it keeps last step's value.
    /// </summary>
    private Creatures.CreatureStates CreatureNextState;
    private bool CreatureMakesSound = true;
    private Animator[] CreatureAnimator;
    private Animation[] CreatureAnimation;
    private float FadeLength = 0.25f;
    private Quaternion Rotation;
    private Vector3 CreatureMoveNextPosition = Vector3.zero;
    /// <summary>
    /// Holds the last requested target, so that the terrain projection in MoveCreatureToPoint runs
    /// only when the target changes.
    /// </summary>
    private Vector3 CreatureMoveNextPositionTemp = Vector3.zero;
    private Vector3 CreatureWalkNextPosition = Vector3.zero;
    private float CreatureWalkTime;
    private float CreatureWalkTimePeriod = 10;
    private Rigidbody rb;
    private CapsuleCollider c;
    private Transform LodHigh;
    private Transform Head;
    private Transform RArm1;
    private Transform LArm1;
    private Transform RLeg1;
    private Transform LLeg1;
    private bool Run;
    public Creatures.CreatureTypes CreatureType;
    private int CreatureSoundCurrentNumber;
    private AudioSource CreatureSoundSource;
    /// <summary>
    /// CurrentSpeed is eased toward NextSpeed each step; MoveCreatureToPoint sets NextSpeed to
    /// Speed, RunSpeed or 0.
    /// </summary>
    private float CurrentSpeed;
    private float NextSpeed;

    private void OnCollisionEnter(Collision collision) {
        Collided = collision.collider.gameObject.layer;
    }

    private void OnCollisionExit() {
        Collided = -1;
    }

    /// <summary>
    /// Only creatures that attack when near get a sound source. This requires an AudioSource on
    /// this object or one of its children, and the volume is read from Main.SoundEffectsVolume only
    /// when this method is called.
    /// </summary>
    public void InitCreatureSounds() {
        if(AttacksIfNear) {
            CreatureSoundSource = transform.GetComponentInChildren<AudioSource>();
            CreatureSoundSource.playOnAwake = false;
            CreatureSoundSource.volume = Main.SoundEffectsVolume;
        }
    }

    /// <summary>
    /// Count is not Attack, so the first FixedUpdate adopts whatever state it chooses without
    /// waiting on the attack hold.
    /// </summary>
    private Creatures.CreatureStates CreatureState = Creatures.CreatureStates.Count;
    private Transform BatchTransform;

    private void Start() {
        Collided = -1;
        CreatureTransform = transform;
        BatchTransform = CreatureTransform.parent;
        Vector3 BatchPosition = BatchTransform.position;
        CreatureWalkNextPosition = BatchPosition;
        CreatureAnimator = CreatureTransform.GetComponentsInChildren<Animator>();
        CreatureAnimation = CreatureTransform.GetComponentsInChildren<Animation>();
        InitCreatureSounds();
        SmallDistanceSqr = SmallDistance * SmallDistance;
        MiddleDistanceSqr = MiddleDistance * MiddleDistance;
        // Running ends at seven times MiddleDistance; for example, MiddleDistance 1 gives
        // RunDistanceSqr 49.
        RunDistanceSqr = MiddleDistance * 7 * (MiddleDistance * 7);
        rb = CreatureTransform.rigidbody;
        c = CreatureTransform.GetComponent<CapsuleCollider>();
        LodHigh = CreatureTransform.FindChild("Lod_0");
        // Each creature type's rig names its bones differently, so each branch walks its own path
        // down from the Lod_0 child to the head, legs and arms. For a type with no branch, those
        // bone transforms stay null.
        Transform Hips = null;
        if(CreatureType == Creatures.CreatureTypes.Allosaurus) {
            Transform Pelvis = LodHigh.FindChild("Bone01");
            LLeg1 = Pelvis.FindChild("Bone12");
            RLeg1 = Pelvis.FindChild("Bone21");
            Transform Root = Pelvis.FindChild("Bone38");
            Transform Spine = Root.FindChild("Bone02");
            Hips = Spine.FindChild("Bone03").FindChild("Bone34");
            Head = Hips.FindChild("Bone04").FindChild("Bone30");
            LArm1 = Spine.FindChild("Bone16");
            RArm1 = Spine.FindChild("Bone26");
        } else if(CreatureType == Creatures.CreatureTypes.Carnotaurus || CreatureType == Creatures.CreatureTypes.Spinosaurus || CreatureType == Creatures.CreatureTypes.Tyrannosaurus) {
            Transform Armature = LodHigh.FindChild("Main").FindChild("group17");
            Transform Root = Armature.FindChild("joint12").FindChild("joint13");
            Transform Spine = Root.FindChild("joint14").FindChild("joint15");
            Hips = Spine.FindChild("joint16");
            Head = Hips.FindChild("joint17").FindChild("joint18");
            Transform Pelvis = Armature.FindChild("joint12").FindChild("joint32");
            LLeg1 = Pelvis.FindChild("joint1");
            RLeg1 = Pelvis.FindChild("joint31");
            LArm1 = Spine.FindChild("joint7");
            RArm1 = Spine.FindChild("joint30");
        } else if(CreatureType == Creatures.CreatureTypes.Ankylosaurus || CreatureType == Creatures.CreatureTypes.Stegosaurus) {
            Transform Armature = LodHigh.FindChild("nurbsCircle1");
            Transform Root = Armature.FindChild("bezier8").FindChild("bezier9");
            Transform Ribs = Root.FindChild("bezier7").FindChild("bezier6");
            Hips = Ribs.FindChild("bezier5").FindChild("bezier4");
            Head = Hips.FindChild("bezier3");
            Transform Pelvis = LodHigh.FindChild("joint1").FindChild("joint16");
            LLeg1 = Pelvis.FindChild("joint25");
            RLeg1 = Pelvis.FindChild("joint8");
            LArm1 = Pelvis.FindChild("joint17").FindChild("joint18").FindChild("joint12");
            RArm1 = Pelvis.FindChild("joint17").FindChild("joint18").FindChild("joint29");
        } else if(CreatureType == Creatures.CreatureTypes.Triceratops) {
            Transform Root = LodHigh.FindChild("joint1");
            Transform Spine = Root.FindChild("joint2").FindChild("joint3").FindChild("joint4");
            Transform Ribcage = Spine.FindChild("joint24");
            Hips = Spine.FindChild("joint27");
            Head = Hips.FindChild("joint5");
            Transform Pelvis = Root.FindChild("joint23");
            LLeg1 = Pelvis.FindChild("joint25").FindChild("joint28");
            RLeg1 = Pelvis.FindChild("joint13").FindChild("joint14");
            LArm1 = Ribcage.FindChild("joint29");
            RArm1 = Ribcage.FindChild("joint18");
        } else if(CreatureType == Creatures.CreatureTypes.Parasaurolophus) {
            Transform Root = LodHigh.FindChild("joint1");
            Transform Armature = Root.FindChild("joint2").FindChild("joint3");
            Transform Ribcage = Armature.FindChild("joint4");
            Hips = Ribcage.FindChild("joint32").FindChild("joint5").FindChild("joint6");
            Head = Hips.FindChild("joint7").FindChild("joint8").FindChild("joint9");
            Transform Pelvis = Root.FindChild("joint25");
            LLeg1 = Pelvis.FindChild("joint19");
            RLeg1 = Pelvis.FindChild("joint24");
            LArm1 = Ribcage.FindChild("joint31").FindChild("joint30");
            RArm1 = Ribcage.FindChild("joint31").FindChild("joint26");
        } else if(CreatureType == Creatures.CreatureTypes.Apatosaurus) {
            Transform Root = LodHigh.FindChild("CATRigRibcage001");
            Transform Spine = Root.FindChild("CATRigSpineCATRigSpine1").FindChild("CATRigSpine2");
            Transform Ribcage = Spine.FindChild("CATRigSpine3 1").FindChild("CATRigSpine4 1").FindChild("CATRigSpine5 1").FindChild("CATRigRibcage002");
            Hips = Ribcage.FindChild("CATRigSpineCATRigSpine1 2").FindChild("CATRigSpine2 2").FindChild("CATRigSpine3 2");
            Head = Hips.FindChild("CATRigSpine4 2").FindChild("CATRigSpine5 2").FindChild("CATRigSpine6 1").FindChild("CATRigSpine7 1").FindChild("CATRigSpine8 1");
            LLeg1 = Root.FindChild("CATRigLLeg1");
            RLeg1 = Root.FindChild("CATRigRLeg1");
            LArm1 = Ribcage.FindChild("CATRigLLeg1 1");
            RArm1 = Ribcage.FindChild("CATRigRLeg1 1");
        } else if(CreatureType == Creatures.CreatureTypes.Velociraptor) {
            Transform Root = LodHigh.FindChild("Root").FindChild("skeleton:pelvis");
            Transform Spine = Root.FindChild("skeleton:spine1");
            Transform Ribcage = Spine.FindChild("skeleton:spine2");
            Hips = Ribcage.FindChild("skeleton:neck1").FindChild("skeleton:neck2");
            Head = Hips.FindChild("skeleton:neck3").FindChild("skeleton:head");
            LLeg1 = Root.FindChild("skeleton:Lleg1").FindChild("skeleton:Lleg2");
            RLeg1 = Root.FindChild("skeleton:Rleg1").FindChild("skeleton:Rleg2");
            LArm1 = Ribcage.FindChild("skeleton:neck1").FindChild("skeleton:Larm");
            RArm1 = Ribcage.FindChild("skeleton:neck1").FindChild("skeleton:Rarm");
        }
    }

    private void FixedUpdate() {

        // The sound check runs before the state logic, so it sees Died and the position as they
        // were at the end of the previous step.
        UpdateCreatureSound();

        // The capsule is refit on a timer with a 0.5 period instead of every step.
        if(Helpers.TimerUpdated(ref CreatureCapsuleTime, CreatureCapsuleTimePeriod)) {
            CreatureHelpers.UpdateCreatureCapsule(CreatureTransform, c, Head, RLeg1, LLeg1, RArm1, LArm1);
        }

        // The step passed is deltaTime / FadeLength; for example, 0.02 / 0.25 = 0.08 with 0.02 s
        // steps.
        CurrentSpeed = Helpers.SlowlySetBase(CurrentSpeed, NextSpeed, Time.deltaTime / FadeLength);

        Vector3 TPosition = Main.t.position;

        if(!Died) {

            float TDistanceSqr = (rb.position - TPosition).sqrMagnitude;
            bool TDistanceSmallEnough = TDistanceSqr <= SmallDistanceSqr;
            bool RunWasEnough = TDistanceSqr <= RunDistanceSqr;
            bool Pause = Interface.CurrentScreen == Interface.Screens.Pause;

            // A creature that has not spotted the player does so when it has taken damage or the
            // player is within SmallDistance, unless the player has died or the game is paused.
            if(!SpottedEnemy) {
                SpottedEnemy = ((currentDamage != 0 || TDistanceSmallEnough) && !CharacterDamage.CharacterDied && !Pause);
                Run = false;
            } else {
                // Once the player is spotted, attackers keep running while the player is beyond
                // SmallDistance, and other creatures keep fleeing while the player is inside the
                // run distance. As soon as Run turns false, the spotting clears, so an attacker
                // standing at the player re-spots it on the next step.
                Run = AttacksIfNear ? !TDistanceSmallEnough : RunWasEnough;
                if(!Run) {
                    SpottedEnemy = false;
                }
            }

            // Walk holds when the creature is idle and far away, or during pause, and never while
            // running. For example, a non-attacker whose spotting has just begun nearby gets
            // neither Walk nor Attack on that step.
            bool Walk = (!TDistanceSmallEnough && !SpottedEnemy || Pause) && !Run;
            bool Attack = AttacksIfNear && TDistanceSmallEnough && !Walk && !Run && !CharacterDamage.CharacterDied && !Pause;

            Vector3 BatchPosition = BatchTransform.position;

            if(Walk) {
                // When the creature is touching a non-terrain layer and the three-second cooldown
                // has run out, it picks back, right or left at random. The new target is
                // MiddleDistance from its position in that direction, pushed out to worldRadius
                // from the origin.
                if(Collided != -1 && Collided != Layers.TerrainLayer && DirectionChangeAfterCollisionTime <= 0) {
                    DirectionChangeAfterCollisionTime = DirectionChangeAfterCollisionTimePeriod;
                    // The integer Random.Range excludes its upper bound, so it returns 0, 1 or 2,
                    // and 0 keeps the backward direction.
                    int RandNum=Random.Range(0,3);
                    Vector3 Disp = -CreatureTransform.forward;
                    if (RandNum == 1) {
                        Disp = CreatureTransform.right;
                    } else if (RandNum == 2) {
                        Disp = -CreatureTransform.right;
                    }
                    CreatureWalkNextPosition = (CreatureTransform.position + Disp * MiddleDistance).normalized * Settings.worldRadius;
                }

                if(DirectionChangeAfterCollisionTime > 0) {
                    DirectionChangeAfterCollisionTime -= Time.deltaTime;
                }

                // On each wander-timer tick, the target moves halfway toward a random point within
                // BatchWidthHalf of the batch position. This is skipped while the creature touches
                // a non-terrain layer, so the target picked after a collision is kept.
                if(Helpers.TimerUpdated(ref CreatureWalkTime, CreatureWalkTimePeriod)) {
                    if(Collided == -1 || Collided == Layers.TerrainLayer) {
                        CreatureWalkNextPosition = Vector3.Lerp(CreatureWalkNextPosition, (Random.insideUnitSphere * Creatures.BatchWidthHalf + BatchPosition), 0.5f).normalized * Settings.worldRadius;
                    }
                }
                // MoveCreatureToPoint reports no movement when the creature is within 0.1 units of
                // its target, which turns walking into Idle.
                bool CreatureDidntMove = MoveCreatureToPoint(CreatureWalkNextPosition);
                if(CreatureDidntMove) {
                    CreatureNextState = Creatures.CreatureStates.Idle;
                } else {
                    CreatureNextState = Creatures.CreatureStates.Walk;
                }
            } else if(Run) {
                CreatureNextState = Creatures.CreatureStates.Run;
            } else if(Attack) {
                CreatureNextState = Creatures.CreatureStates.Attack;
            }

        } else {
            CreatureNextState = Creatures.CreatureStates.Die;
        }

        // Once the creature is attacking, it leaves Attack only when the state timer ticks or when
        // it dies.
        if(CreatureState != Creatures.CreatureStates.Attack || CreatureNextState == Creatures.CreatureStates.Die || Helpers.TimerUpdated(ref CreatureStateTime, CreatureStateTimePeriod)) {
            CreatureState = CreatureNextState;
        }
        
        if(CreatureState == Creatures.CreatureStates.Run) {
            CreatureAnimationSet();
            Vector3 CreatureMoveToPosition = TPosition;
            if(!AttacksIfNear) {
                // A non-attacker aims MiddleDistance beyond its own position, directly away from
                // Main.t.
                CreatureMoveToPosition = (rb.position - TPosition).normalized * MiddleDistance + rb.position;
            }
            MoveCreatureToPoint(CreatureMoveToPosition);
        } else if(CreatureState == Creatures.CreatureStates.Attack) {
            CreatureAnimationSet();
            Vector3 CreatureNormal = rb.position.normalized;
            // The up vector is the normalized position, so facing is built on the local surface
            // normal of a world centred at the origin. Lerping by deltaTime turns the creature
            // only part of the way each step.
            Rotation = Quaternion.LookRotation((Main.t.position - rb.position).normalized, CreatureNormal);
            rb.MoveRotation(Quaternion.Lerp(rb.rotation, Rotation, Time.deltaTime));
        } else if(CreatureState == Creatures.CreatureStates.Walk) {
            CreatureAnimationSet();
        } else if(CreatureState == Creatures.CreatureStates.Idle) {
            CreatureAnimationSet();
        } else if(CreatureState == Creatures.CreatureStates.Die) { 
            CreatureAnimationSet();
        }

    }

    private void UpdateCreatureSound() {
        // A sound is considered only for attackers whose type has at least one clip, only on the
        // play screen, and only when the CreatureNearUpdatePeriod timer ticks.
        if(AttacksIfNear && CreatureMakesSound && Creatures.CreatureSound.Count > (int)CreatureType && Creatures.CreatureSound[(int)CreatureType].Count > 0 && Interface.CurrentScreen == Interface.Screens.Play && Helpers.TimerUpdated(ref CreatureNearTime, Creatures.CreatureNearUpdatePeriod)) {
            CreatureNear = !Died && (rb.position - Main.t.position).sqrMagnitude < SmallDistanceSqr;
            // A clip plays only when LastNotEqualCurrent reports a difference and the creature is
            // now near.
            if(Helpers.LastNotEqualCurrent<bool>(ref LastCreatureNear, CreatureNear) && CreatureNear) {
                // The integer Random.Range excludes its upper bound, so any index it returns is
                // valid for the clip list.
                CreatureSoundCurrentNumber = Random.Range(0, Creatures.CreatureSound[(int)CreatureType].Count);
                CreatureSoundSource.clip = Creatures.CreatureSound[(int)CreatureType][CreatureSoundCurrentNumber];
                Helpers.PlaySoundWithRandomPitch(CreatureSoundSource);
            }
        }
    }

    /// <summary>
    /// Drives two animation systems. Active Animators receive an "Action" float equal to the
    /// state's enum value, or "Die" = 1 once the creature dies. Active legacy Animation components
    /// crossfade to the clip whose name equals the state's name.
    /// </summary>
    private void CreatureAnimationSet() {

        bool CreatureDied = (CreatureState == Creatures.CreatureStates.Die);

        for(int i = 0; i < CreatureAnimator.Length; ++i) {
            if(CreatureAnimator[i].gameObject.activeSelf) {
                bool Die = (CreatureAnimator[i].GetFloat("Die") == 1);
                if(!CreatureDied) {
                    bool Action = (CreatureAnimator[i].GetFloat("Action") == (int)CreatureState);
                    if(!Action) {
                        CreatureAnimator[i].SetFloat("Action", (int)CreatureState);
                    }
                    if(Die) {
                        CreatureAnimator[i].SetFloat("Die", 1);
                    }
                } else {
                    if(!Die) {
                        CreatureAnimator[i].SetFloat("Die", 1);
                    }
                }
            }
        }

        // Legacy clips must be named exactly like the CreatureStates members, because the state
        // name is used as the clip key.
        string CurrentState = CreatureState.ToString();

        for(int i = 0; i < CreatureAnimation.Length; ++i) {
            if(CreatureAnimation[i].gameObject.activeSelf) {
                bool NameDifferent = (CreatureAnimation[i].clip.name != CurrentState);
                if(NameDifferent) {
                    CreatureAnimation[i].CrossFade(CurrentState, FadeLength);
                    // The component's clip is switched to the new state's clip, so on the next
                    // step the names match and the crossfade is not restarted.
                    CreatureAnimation[i].clip = (CreatureAnimation[i].GetClip(CurrentState));
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the creature is within 0.1 units of the terrain-projected target (squared
    /// distance at most 0.01). Otherwise it turns the rigidbody toward the target and moves it
    /// along its current forward direction, so the creature steers by turning rather than sliding
    /// sideways.
    /// </summary>
    private bool MoveCreatureToPoint(Vector3 p) {
        if(CreatureMoveNextPositionTemp != p) {
            CreatureMoveNextPositionTemp = p;
            CreatureMoveNextPosition = TerrainHit.GetPositionOnTerrain(p);
        }
        Vector3 Position = rb.position;
        Vector3 Disp = CreatureMoveNextPosition - Position;
        float DistanceSqr = Disp.sqrMagnitude;
        bool CreatureDidntMove = DistanceSqr <= 0.01f;
        if(!CreatureDidntMove) {
            Vector3 Normal = Position.normalized;
            float SlowCreatureRotationResult = 0.125f;
            // The creature counts as running when the chosen next state is Run, or when it is an
            // attacker that has spotted the player and the game is not paused.
            bool CreatureRuns = (CreatureNextState == Creatures.CreatureStates.Run || (AttacksIfNear && SpottedEnemy && !(Interface.CurrentScreen == Interface.Screens.Pause)));
            NextSpeed = (CreatureRuns) ? RunSpeed : Speed;
            float SpeedRes = Time.deltaTime * CurrentSpeed;
            Vector3 MoveRes = Position + Disp.normalized * SpeedRes;
            Vector3 MoveToRes = Position + rb.rotation * Vector3.forward * SpeedRes;
            // Both candidate points are snapped to the terrain only on the 0.5-period timer ticks;
            // on other steps they are used unprojected.
            if(Helpers.TimerUpdated(ref CreatureTerrainPositionTime, CreatureTerrainPositionTimePeriod)) {
                MoveRes = TerrainHit.GetPositionOnTerrain(MoveRes);
                MoveToRes = TerrainHit.GetPositionOnTerrain(MoveToRes);
            }
            // Running turns the creature eight times faster; for example, 0.02 / 0.125 = 0.16 of
            // the way per step, against 0.02 when walking.
            float CreatureRotationDeltaTime = Time.deltaTime / (CreatureRuns ? SlowCreatureRotationResult : 1);
            if(MoveRes != Position) {
                Rotation = Quaternion.LookRotation((MoveRes - Position).normalized, Normal);
            }
            rb.MoveRotation(Quaternion.Lerp(rb.rotation, Rotation, CreatureRotationDeltaTime));
            // The move goes along the creature's current facing (MoveToRes), while MoveRes only
            // sets the turn.
            rb.MovePosition(MoveToRes);
        } else {
            // With NextSpeed at 0, CurrentSpeed eases down to zero over the following steps.
            NextSpeed = 0;
        }
        return CreatureDidntMove;
    }

    /// <summary>
    /// Damage accumulates until it exceeds maxDamage; with the default of 20, a total of exactly 20
    /// does not kill. Death happens once, resets the damage to 0, and counts toward
    /// Main.CreaturesKilled only while the game has not ended.
    /// </summary>
    private void ApplyDamage(float damage) {
        currentDamage += damage;
        if(currentDamage > maxDamage && !Died) {
            Died = true;
            currentDamage = 0;
            if(!Main.GameEnded) {
                ++Main.CreaturesKilled;
            }
        }
    }

}
