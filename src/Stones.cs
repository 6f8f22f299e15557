/*
 * Uses the children of the scene object Stones as templates. LoadStonesData collects them along
 * with an index list from Helpers.GenerateRandomNumbersList, InstantiateStone copies one onto an
 * anchor transform, and DestroyStonesPrefabs removes the templates. Loading must come before
 * instantiating, and nothing can be instantiated after the templates are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stones : MonoBehaviour
{

    public static List<GameObject> StonesPrefabs = new List<GameObject>();

    public static int StonesVersionsCount;
    public static List<int> StonesVersionsRandomList;
    public static int StonesVersionsLastNumber;

    public static Transform StonesTransform;

    public static void LoadStonesData()
    {
        StonesTransform = GameObject.Find("Stones").transform;
        StonesVersionsCount = StonesTransform.childCount;

        for (int i = 0; i < StonesVersionsCount; i++)
        {
            // Calling this again without DestroyStonesPrefabs appends the same children a second
            // time.
            StonesPrefabs.Add(StonesTransform.GetChild(i).gameObject);
        }

        StonesVersionsRandomList = Helpers.GenerateRandomNumbersList(StonesVersionsCount);
    }
    public static Transform InstantiateStone(Transform p)
    {
        GameObject go = (Instantiate(StonesPrefabs[StonesVersionsRandomList[StonesVersionsLastNumber]]) as GameObject);

        Transform t = go.transform;
        t.position = p.position;

        t.eulerAngles = p.eulerAngles;

        t.parent = p;

        // Steps through the index list round-robin; with 3 templates it goes 0, 1, 2, then wraps
        // back to 0.
        StonesVersionsLastNumber++;
        if (StonesVersionsLastNumber >= StonesVersionsRandomList.Count)
        {
            StonesVersionsLastNumber = 0;
        }

        return t;
    }
    public static void DestroyStonesPrefabs()
    {
        Destroy(StonesTransform.gameObject);
        StonesPrefabs.Clear();
    }


}
