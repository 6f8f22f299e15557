/*
 * Holds the tree prefabs found in the scene and clones them in turn, in a random order of types,
 * under a given parent. While Birds is below its batch count, a bird batch is attached to each tree
 * of the type drawn first.
 * LoadTreesData must run before InstantiateTree, and RemoveTreesPrefabs only after the last clone.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trees : MonoBehaviour
{
    public static List<GameObject> Tree = new List<GameObject>();
    public static List<int> TreesTypesRandomList;
    public static int TreesTypesLastNumber = 0;

    public static GameObject AcaciaCanopyPrefab;

    public static void LoadTreesData()
    {
        LoadTreesMeshes();
        TreesTypesRandomList = Helpers.GenerateRandomNumbersList(Tree.Count);
    }

    public static void LoadTreesMeshes()
    {
        AcaciaCanopyPrefab = GameObject.Find("AcaciaCanopy");

        Tree.Add(AcaciaCanopyPrefab);
    }

    public static Transform InstantiateTree(Transform p)
    {
        Transform tree = ((GameObject)Instantiate(Tree[TreesTypesRandomList[TreesTypesLastNumber]])).transform;

        tree.position = p.position;
        tree.eulerAngles = p.eulerAngles;

        tree.parent = p;

        // TreesTypesLastNumber counts up and wraps at the random list's length, which equals the
        // Tree count at load time; with only the one prefab loaded it stays 0.
        if (TreesTypesLastNumber == 0 && Birds.BirdsInstantiatedCount < Birds.BirdsBatchesCount)
        {
            Birds.InstantiateBirdsBatch(tree);
        }

        TreesTypesLastNumber++;
        if (TreesTypesLastNumber >= TreesTypesRandomList.Count)
            TreesTypesLastNumber = 0;

        return tree;
    }

    public static void RemoveTreesPrefabs()
    {
        Destroy(AcaciaCanopyPrefab);
        Tree.Clear();
    }
}
