/*
 * Spawns one copy of Main.BirdsPrefab under the given transform, 25 units up, with zero local
 * rotation and unit scale, and counts each spawn.
 */
using System;
using UnityEngine;

public class Birds : MonoBehaviour
{
	public static int BirdsBatchesCount=5;
    public static int BirdsInstantiatedCount;
	
   	public static void InstantiateBirdsBatch(Transform t)
	{
        Transform b = (UnityEngine.Object.Instantiate(Main.BirdsPrefab) as GameObject).transform;
        b.parent = t;
        b.localPosition = new Vector3(0, 25, 0);
        b.localEulerAngles = new Vector3(0, 0, 0);
        b.localScale = new Vector3(1, 1, 1);
        BirdsInstantiatedCount++;
    }
}
