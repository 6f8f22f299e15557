/*
 * Holds shared bush resources: the scene object named Bush as the single template, a cycling order
 * of template indices, and one audio source with a rustle clip that BushUpdate moves between
 * bushes. LoadBushesData must run before InstantiateBush, and RemoveBushesPrefabs after the last
 * instantiation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bushes : MonoBehaviour
{
    public static AudioSource BushesSoundSource;
	public static Transform BushSoundTransform;
	public static List <GameObject>BushMesh = new List <GameObject> ();
	public static List<int> BushesTypesRandomList;
	public static int BushesTypesLastNumber;
    public static GameObject BushPrefab;

    public static void LoadBushesData()
	{
        LoadBushesMeshes();
        BushesTypesRandomList = Helpers.GenerateRandomNumbersList(BushMesh.Count);
        LoadBushesSound();        
    }

    public static void LoadBushesSound()
    {
        BushSoundTransform = new GameObject("BushSound").transform;
        BushesSoundSource = BushSoundTransform.gameObject.AddComponent<AudioSource>();
        BushesSoundSource.playOnAwake = false;
        // Half the effects volume, read once at load.
        BushesSoundSource.volume = Main.SoundEffectsVolume * 0.5f;        
        BushesSoundSource.clip = Resources.Load("Sounds/BushRustle") as AudioClip;
    }

	public static void LoadBushesMeshes()
	{               
        BushPrefab = GameObject.Find("Bush");
        BushMesh.Add(BushPrefab);
    }

    public static Transform InstantiateBush(Transform p)
	{
        // Templates are taken in the order given by BushesTypesRandomList, wrapping to its start
        // at the end.
        Transform b = (UnityEngine.Object.Instantiate(BushMesh[BushesTypesRandomList[BushesTypesLastNumber]]) as GameObject).transform;
        b.position = p.position;
        b.eulerAngles = p.eulerAngles;
        b.parent = p;            
        BushesTypesLastNumber++;
        if (BushesTypesLastNumber >= BushesTypesRandomList.Count) BushesTypesLastNumber = 0;
        // Requires a child named Lod_0, which receives the proximity script.
        b.FindChild("Lod_0").gameObject.AddComponent<BushUpdate>();
        return b;
    }

    
    public static void RemoveBushesPrefabs()
	{
        UnityEngine.Object.Destroy(Bushes.BushPrefab);        
        BushMesh.Clear();
	}
}
