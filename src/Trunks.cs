/*
 * Collects the children of the scene's Trunks object as trunk prefabs, clones them in turn under
 * given parents, and at the end destroys the source object. InstantiateTrunk can only be used
 * between LoadTrunksData and DestroyTrunksPrefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trunks : MonoBehaviour
{
    public static List<GameObject> TrunksPrefabs = new List<GameObject>();
    public static int TrunksVersionsCount;
    public static List<int> TrunksVersionsRandomList;
    public static int TrunksVersionsLastNumber = 0;
    public static Transform TrunksTransform;

    public static void LoadTrunksData()
    {
        TrunksTransform = GameObject.Find("Trunks").transform;
        TrunksVersionsCount = TrunksTransform.childCount;
        for (int i = 0; i < TrunksVersionsCount; i++)
        {
            TrunksPrefabs.Add(TrunksTransform.GetChild(i).gameObject);
        }

        TrunksVersionsRandomList = Helpers.GenerateRandomNumbersList(TrunksVersionsCount);
    }

    public static Transform InstantiateTrunk(Transform p)
    {
        Transform trunk = ((GameObject)Instantiate(TrunksPrefabs[TrunksVersionsRandomList[TrunksVersionsLastNumber]])).transform;

        trunk.position = p.position;
        trunk.eulerAngles = p.eulerAngles;
        trunk.parent = p;

        TrunksVersionsLastNumber++;

        // Wraps after the last version. The random list has TrunksVersionsCount entries, so each
        // round of clones takes every child once, in the random list's order.
        if (TrunksVersionsLastNumber >= TrunksVersionsRandomList.Count)
            TrunksVersionsLastNumber = 0;

        return trunk;
    }

    public static void DestroyTrunksPrefabs()
    {
        // Destroying the parent also destroys every child prefab, and clearing the list removes
        // the references to them.
        Destroy(TrunksTransform.gameObject);
        TrunksPrefabs.Clear();
    }
}
