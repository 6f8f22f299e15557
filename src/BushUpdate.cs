/*
 * Start sizes a proximity radius from the combined renderer bounds. On the play screen, Update
 * asks Helpers.IsTransformBecomedNearTransform about Main.t and this bush. When that check fires,
 * the single shared rustle source moves here from its previous bush and plays, and touch bending
 * switches to this bush.
 */
using UnityEngine;

public class BushUpdate : MonoBehaviour
{
    bool BushNear;
    bool LastBushNear;
    float BushNearUpdatePeriod = 0.125f;
    float BushNearTime;
    Transform t;
    float ColliderSizeMeanK;
    float ColliderSizeMeanKSqr;    

    void Start()
    {
        t = transform;
        Vector3 s = ShowObjectRendererBoundsSize.GetSummaryBoundsOfAllObjectRenderers(t).size;
        // A quarter of x plus z: for example, bounds of 2 by 4 give 1.5, and a squared threshold
        // of 2.25.
        ColliderSizeMeanK = (s.x + s.z) * 0.5f * 0.5f;
        ColliderSizeMeanKSqr = ColliderSizeMeanK * ColliderSizeMeanK;
    }

    void SetTouchBendingActiveness(Transform tb,bool s)
    {
        TouchBendingCollision tbc = tb.GetComponent<TouchBendingCollision>();
        tbc.enabled = s;
    }

    void Update()
    {
        if (Interface.CurrentScreen == Interface.Screens.Play)
        {
            if (Helpers.IsTransformBecomedNearTransform(Main.t, t, ColliderSizeMeanKSqr, ref BushNearTime, BushNearUpdatePeriod, ref LastBushNear, BushNear))
            {
                Transform p = Bushes.BushSoundTransform.parent;
                if (p)
                {
                    SetTouchBendingActiveness(p, false);
                }
                Bushes.BushSoundTransform.position = t.position;
                Bushes.BushSoundTransform.parent = t;
                Helpers.PlaySoundWithRandomPitch(Bushes.BushesSoundSource);
                SetTouchBendingActiveness(t, true);
            }
        }
    }
}
