/*
 * Fits a creature's capsule collider to its current pose, working in the creature's local space.
 * The capsule is centred midway between the head and the midpoint of the two legs, and it lies
 * along the axis on which those two points are farthest apart. Its radius is half the larger of
 * the arm span and the leg span. A second helper adds an AudioSource with linear rolloff to a
 * transform's GameObject.
 */
using UnityEngine;

public class CreatureHelpers : MonoBehaviour {

    public static void UpdateCreatureCapsule(Transform CreatureTransform, CapsuleCollider c, Transform Head, Transform RLeg1, Transform LLeg1, Transform RArm1, Transform LArm1) {
 
        Vector3 localHead = CreatureTransform.InverseTransformPoint(Head.position);
        Vector3 localLegs = CreatureTransform.InverseTransformPoint((RLeg1.position + LLeg1.position) * 0.5f);

        float x = Mathf.Abs(localLegs.x - localHead.x);
        float y = Mathf.Abs(localLegs.y - localHead.y);
        float z = Mathf.Abs(localLegs.z - localHead.z);

        // The comparisons are strict, so if two spans tie for largest, no flag is set and the
        // capsule keeps its previous height and direction; the centre and radius are still
        // updated.
        bool isX = x > z && x > y;
        bool isY = y > z && y > x;
        bool isZ = z > y && z > x;

        float localWidthArms = Vector3.Distance(CreatureTransform.InverseTransformPoint(RArm1.position), CreatureTransform.InverseTransformPoint(LArm1.position));
        float localWidthLegs = Vector3.Distance(CreatureTransform.InverseTransformPoint(RLeg1.position), CreatureTransform.InverseTransformPoint(LLeg1.position));
        c.center = (localHead + localLegs) * 0.5f;
        if(isX) {
            c.height = x;
            c.direction = 0;
        } else if(isY) {
            c.height = y;
            c.direction = 1;
        } else if(isZ) {
            c.height = z;
            c.direction = 2;
        }
        c.radius = (localWidthArms > localWidthLegs ? localWidthArms : localWidthLegs) * 0.5f;
    }

    public static void AddAudioSourceToCreature(Transform t) {
        AudioSource s = t.gameObject.AddComponent<AudioSource>();
        s.rolloffMode = AudioRolloffMode.Linear;
    }

}
