using UnityEngine;

public class CreatureHelpers : MonoBehaviour {

    public static void UpdateCreatureCapsule(Transform CreatureTransform, CapsuleCollider c, Transform Head, Transform RLeg1, Transform LLeg1, Transform RArm1, Transform LArm1) {
 
        Vector3 local1 = CreatureTransform.InverseTransformPoint(Head.position);
        Vector3 local2 = CreatureTransform.InverseTransformPoint((RLeg1.position + LLeg1.position) * 0.5f);

        float x = Mathf.Abs(local2.x - local1.x);
        float y = Mathf.Abs(local2.y - local1.y);
        float z = Mathf.Abs(local2.z - local1.z);

        bool isX = x > z && x > y;
        bool isY = y > z && y > x;
        bool isZ = z > y && z > x;

        float localWidthArms = Vector3.Distance(CreatureTransform.InverseTransformPoint(RArm1.position), CreatureTransform.InverseTransformPoint(LArm1.position));
        float localWidthLegs = Vector3.Distance(CreatureTransform.InverseTransformPoint(RLeg1.position), CreatureTransform.InverseTransformPoint(LLeg1.position));
        c.center = (local1 + local2) * 0.5f;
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
