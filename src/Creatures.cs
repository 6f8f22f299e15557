/*
 * Loads creature prefabs, skin material variants and per-type sound clips from Resources into
 * static lists, then fills a grid of batches with one creature instance each. Each instance gets a
 * random skin variant where the type has them, and an audio source on a bone reached by a fixed
 * child path in its rig. InstantiateCreatures runs the loaders before batch creation, because
 * batch creation indexes CreatureMesh and the material lists. After that, UpdateCreatures hands
 * all per-frame repositioning to the shared Batches object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Creatures : MonoBehaviour
{
  /// <summary>
  /// Type order fixes the index into CreatureSoundsCount and CreatureSound. Count equals the number
  /// of real types (10) and serves as a loop bound, not as a creature.
  /// </summary>
  public enum CreatureTypes
  {
    Allosaurus,
    Carnotaurus,
    Spinosaurus,
    Tyrannosaurus,
    Ankylosaurus,
    Apatosaurus,
    Parasaurolophus,
    Stegosaurus,
    Triceratops,
    Velociraptor,
    Count
  }

  public enum CreatureStates
  {
    Idle,
    Walk,
    Run,
    Attack,
    Die,
    Count
  }

  /// <summary>
  /// Prefabs in the add order of LoadCreaturesMeshes. From index 5 on, that order differs from
  /// CreatureTypes: 5 is Triceratops and 8 is Apatosaurus. The batch switch reads indices in this
  /// list order.
  /// </summary>
  public static List<GameObject> CreatureMesh = new List<GameObject>();
  public static Batches CreaturesBatches = new Batches();  
  /// <summary>
  /// Skin variants per type. The list sizes (3, 2, 2, 2) match the bounds of the Random.Range calls
  /// in InstantiateCreaturesBatches.
  /// </summary>
  public static List<Material> AllosaurusMaterials = new List<Material>();
  public static List<Material> AnkylosaurusMaterials = new List<Material>();
  public static List<Material> StegosaurusMaterials = new List<Material>();
  public static List<Material> ParasaurolophusMaterials = new List<Material>();
  /// <summary>
  /// One entry per spawned creature, in spawn order, holding its CreatureUpdate component.
  /// </summary>
  public static List<CreatureUpdate> CreatureUpdateObject = new List<CreatureUpdate>();

  public static float BatchWidth = 120f;
  /// <summary>
  /// Computed once at static initialization, so it is 60 with the default width of 120; later
  /// changes to BatchWidth do not update it.
  /// </summary>
  public static float BatchWidthHalf = BatchWidth * 0.5f;

  public static float CreatureNearDistance = 25f;
  /// <summary>
  /// 625 with the default distance of 25, usable directly against squared magnitudes.
  /// </summary>
  public static float CreatureNearDistanceSqr = CreatureNearDistance * CreatureNearDistance;
  /// <summary>
  /// 0.125 seconds, that is eight updates per second.
  /// </summary>
  public static float CreatureNearUpdatePeriod = 1.0f / 8f; 

  public static float RatherNearDistance = 20f;  

  public static List<List<AudioClip>> CreatureSound = new List<List<AudioClip>>();
  public static List<int> CreatureSoundsCount = new List<int>();    
  /// <summary>
  /// Appends one list to CreatureSound per call, so CreatureSound lines up with CreatureTypes only
  /// when this runs once per type in enum order after CreatureSoundsCount is filled. For a count of
  /// 9 it loads Sounds/Creatures/Allosaurus/Allosaurus1 through Allosaurus9. A count of 0 appends
  /// an empty list.
  /// </summary>
  public static void LoadCreatureSounds(CreatureTypes c)
  {
    string name = c.ToString();
    List<AudioClip> newSoundsList = new List<AudioClip>();
    for (int i = 0; i < CreatureSoundsCount[(int)c]; i++)
    {
      string number = (i + 1).ToString();
      newSoundsList.Add(Resources.Load("Sounds/Creatures/" + name + "/" + name + number) as AudioClip);
    }
    CreatureSound.Add(newSoundsList);
  }

  /// <summary>
  /// Resource names are numbered from 1, so the Allosaurus loop loads Allosaurus1 to Allosaurus3
  /// into indices 0 to 2.
  /// </summary>
  public static void LoadCreaturesMaterials()
  {
    for (int i = 0; i < 3; i++)
    {
      string number = (i + 1).ToString();
      AllosaurusMaterials.Add(Resources.Load("Materials/Creatures/Allosaurus" + number) as Material);
    }
    for (int i = 0; i < 2; i++)
    {
      string number = (i + 1).ToString();
      AnkylosaurusMaterials.Add(Resources.Load("Materials/Creatures/Ankylosaurus" + number) as Material);
    }
    for (int i = 0; i < 2; i++)
    {
      string number = (i + 1).ToString();
      StegosaurusMaterials.Add(Resources.Load("Materials/Creatures/Stegosaurus" + number) as Material);
    }
    for (int i = 0; i < 2; i++)
    {
      string number = (i + 1).ToString();
      ParasaurolophusMaterials.Add(Resources.Load("Materials/Creatures/Parasaurolophus" + number) as Material);
    }
  }

  /// <summary>
  /// The add order here defines the prefab index that InstantiateCreaturesBatches switches on.
  /// </summary>
  public static void LoadCreaturesMeshes()
  {    
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Allosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Carnotaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Spinosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Tyrannosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Ankylosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Triceratops") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Stegosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Parasaurolophus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Apatosaurus") as GameObject);
    CreatureMesh.Add(Resources.Load("Prefabs/Creatures/Velociraptor") as GameObject);
  }
    
  /// <summary>
  /// Walks a fixed bone path under t and attaches the audio source at its end. Every name must
  /// exist in the prefab, because a missing child returns null and the next chained FindChild call
  /// then throws.
  /// </summary>
  public static void AddAudioSourceToAllosaurus(Transform t)
  {
    Transform bone01 = t.FindChild("Bone01");
    Transform bone38 = bone01.FindChild("Bone38");
    Transform bone02 = bone38.FindChild("Bone02");
    Transform bone34 = bone02.FindChild("Bone03").FindChild("Bone34");
    Transform bone30 = bone34.FindChild("Bone04").FindChild("Bone30");
    CreatureHelpers.AddAudioSourceToCreature(bone30);
  }

  /// <summary>
  /// The Carnotaurus, Spinosaurus and Tyrannosaurus rigs share this joint hierarchy, so one path
  /// serves all three.
  /// </summary>
  public static void AddAudioSourceToCarnotaurusSpinosaurusTyrannosaurus(Transform t)
  {
    Transform joint = t.FindChild("Main").FindChild("group17");    
    Transform joint12 = joint.FindChild("joint12").FindChild("joint13");
    Transform joint14 = joint12.FindChild("joint14").FindChild("joint15");
    Transform joint16 = joint14.FindChild("joint16");
    Transform joint17 = joint16.FindChild("joint17").FindChild("joint18");
    CreatureHelpers.AddAudioSourceToCreature(joint17);
  }

  /// <summary>
  /// The Ankylosaurus and Stegosaurus rigs share this curve-based hierarchy, so one path serves
  /// both.
  /// </summary>
  public static void AddAudioSourceToAnkylosaurusStegosaurus(Transform t)
  {
    Transform nurbsCircle = t.FindChild("nurbsCircle1");
    Transform bezier8 = nurbsCircle.FindChild("bezier8").FindChild("bezier9");
    Transform bezier7 = bezier8.FindChild("bezier7").FindChild("bezier6");
    Transform bezier5 = bezier7.FindChild("bezier5").FindChild("bezier4");
    Transform bezier3 = bezier5.FindChild("bezier3");
    CreatureHelpers.AddAudioSourceToCreature(bezier3);
  }

  public static void AddAudioSourceToTriceratops(Transform t)
  {
    Transform joint1 = t.FindChild("joint1");
    Transform joint4 = joint1.FindChild("joint2").FindChild("joint3").FindChild("joint4");
    Transform joint27 = joint4.FindChild("joint27");
    Transform joint5 = joint27.FindChild("joint5");
    CreatureHelpers.AddAudioSourceToCreature(joint5);
  }

  public static void AddAudioSourceToParasaurolophus(Transform t)
  {
    Transform joint1 = t.FindChild("joint1");
    Transform joint3 = joint1.FindChild("joint2").FindChild("joint3");
    Transform joint4 = joint3.FindChild("joint4");
    Transform joint6 = joint4.FindChild("joint32").FindChild("joint5").FindChild("joint6");
    Transform joint9 = joint6.FindChild("joint7").FindChild("joint8").FindChild("joint9");
    CreatureHelpers.AddAudioSourceToCreature(joint9);
  }

  public static void AddAudioSourceToApatosaurus(Transform t)
  {
    Transform rigRibcage001 = t.FindChild("CATRigRibcage001");
    Transform spine4 = rigRibcage001.FindChild("CATRigSpineCATRigSpine1").FindChild("CATRigSpine2");
    // Child names include spaces and numeric suffixes and must match the rig exactly.
    Transform spine8 = spine4.FindChild("CATRigSpine3 1").FindChild("CATRigSpine4 1").FindChild("CATRigSpine5 1").FindChild("CATRigRibcage002");
    Transform spine3 = spine8.FindChild("CATRigSpineCATRigSpine1 2").FindChild("CATRigSpine2 2").FindChild("CATRigSpine3 2");
    Transform spine11 = spine3.FindChild("CATRigSpine4 2").FindChild("CATRigSpine5 2").FindChild("CATRigSpine6 1").FindChild("CATRigSpine7 1").FindChild("CATRigSpine8 1");
    CreatureHelpers.AddAudioSourceToCreature(spine11);
  } 

  public static void AddAudioSourceToVelociraptor(Transform t)
  {
    Transform pelvis = t.FindChild("Root").FindChild("skeleton:pelvis");
    Transform spine1 = pelvis.FindChild("skeleton:spine1");
    Transform spine2 = spine1.FindChild("skeleton:spine2");
    Transform neck2 = spine2.FindChild("skeleton:neck1").FindChild("skeleton:neck2");
    Transform head = neck2.FindChild("skeleton:neck3").FindChild("skeleton:head");
    CreatureHelpers.AddAudioSourceToCreature(head);
  } 

  /// <summary>
  /// Adds one zero per type first, because the indexer assignments below need the entries to exist.
  /// The load loop then runs in enum order so that CreatureSound lines up with CreatureTypes.
  /// </summary>
  public static void InstantiateCreaturesSounds()
  {
    for (int i = 0; i < (int)CreatureTypes.Count; i++)
    {
      CreatureSoundsCount.Add(0);
    }

    CreatureSoundsCount[(int)(CreatureTypes.Allosaurus)] = 9;
    CreatureSoundsCount[(int)(CreatureTypes.Carnotaurus)] = 15;
    CreatureSoundsCount[(int)(CreatureTypes.Spinosaurus)] = 9;
    CreatureSoundsCount[(int)(CreatureTypes.Tyrannosaurus)] = 12;
    CreatureSoundsCount[(int)(CreatureTypes.Ankylosaurus)] = 16;
    CreatureSoundsCount[(int)(CreatureTypes.Apatosaurus)] = 14;
    CreatureSoundsCount[(int)(CreatureTypes.Parasaurolophus)] = 0;
    CreatureSoundsCount[(int)(CreatureTypes.Stegosaurus)] = 15;
    CreatureSoundsCount[(int)(CreatureTypes.Triceratops)] = 11;
    CreatureSoundsCount[(int)(CreatureTypes.Velociraptor)] = 11;

    for (int i = 0; i < (int)CreatureTypes.Count; i++)
    {
      LoadCreatureSounds((CreatureTypes)i);
    }
  }
  
  /// <summary>
  /// Order matters: batch creation indexes CreatureMesh and the material lists, so those must be
  /// loaded first. The 5 passed here is the row-count factor for the batches.
  /// </summary>
  public static void InstantiateCreatures()
  {         
    LoadCreaturesMaterials();    
    LoadCreaturesMeshes();    
    InstantiateCreaturesSounds();
    InstantiateCreaturesBatches(5, BatchWidth);
  }
    
  /// <summary>
  /// The batch fields are set before InitValues is called. The loops then read BatchesRowCount and
  /// ObjectsOffset from the batches object.
  /// </summary>
  public static void InstantiateCreaturesBatches(int BatchesRowCountK, float BatchObjectWidth)
  {
    CreaturesBatches.BatchesRowCountK = BatchesRowCountK;
    CreaturesBatches.BatchObjectWidth = BatchObjectWidth;
    CreaturesBatches.BatchesSphereRadius = Settings.worldRadius;
    // One object per row means each batch cell holds a single creature.
    CreaturesBatches.BatchObjectsRowCount = 1;    
    CreaturesBatches.BatchesObjectsNearLocationBaseTurnedOff = false;
    CreaturesBatches.InitValues();
    
    List<Vector3> offsets = new List<Vector3>();

    // Keys are prefab indices. Taking counter modulo the key count cycles through them, so with 10
    // prefabs the eleventh creature reuses the first key.
    List<int> creatureNumberKeys = Helpers.GenerateRandomNumbersList(CreatureMesh.Count);
    int creatureNumberKeysCount = creatureNumberKeys.Count;
    int counter = 0;

    for (int i = 0; i < CreaturesBatches.BatchesRowCount; i++)
    {
      for (int j = 0; j < CreaturesBatches.BatchesRowCount; j++)
      {
        // Only grid cells inside the batch circle get a batch; cells outside are skipped and add
        // no offsets.
        if (CreaturesBatches.IsPositionNumberInsideBatchCircle(j, i))
        { 
          Transform newBatch = new GameObject("CreaturesBatch").transform;

          for (int x = 0; x < CreaturesBatches.BatchObjectsRowCount; x++)
          {
            for (int y = 0; y < CreaturesBatches.BatchObjectsRowCount; y++)
            {
              int newCreatureNumberKey = creatureNumberKeys[counter % creatureNumberKeysCount];
              counter++;

              // With one object per row, x and y are both 0, so the offset is just the negated
              // ObjectsOffset.
              Vector3 newOffset = new Vector3(y * CreaturesBatches.BatchObjectWidth, 0, x * CreaturesBatches.BatchObjectWidth)
                                  - CreaturesBatches.ObjectsOffset;
              // Offsets are appended in creation order and later stored as BatchObjectsOffsets,
              // one per created creature.
              offsets.Add(newOffset);

              Transform newCreatureEntity = (Instantiate(CreatureMesh[newCreatureNumberKey]) as GameObject).transform;                                  
              newCreatureEntity.parent = newBatch;

              // lod0 holds the child named Lod_1 and lod1 the child named Lod_0. The main model
              // lookups and the audio helpers use lod1.
              Transform lod0 = newCreatureEntity.FindChild("Lod_1");
              Transform lod1 = newCreatureEntity.FindChild("Lod_0");

              // Cases 0 to 4 and 9 use CreatureTypes values, which match the prefab list order
              // there. Cases 5 to 8 are prefab list indices: Triceratops, Stegosaurus,
              // Parasaurolophus and Apatosaurus.
              switch (newCreatureNumberKey)
              {
                case (int)CreatureTypes.Allosaurus:
                {
                  // The int overload of Random.Range excludes the upper bound, giving 0, 1 or 2,
                  // one per Allosaurus material. The same variant goes to all three LOD renderers,
                  // so the skin stays the same across levels of detail.
                  int randomVariant = UnityEngine.Random.Range(0, 3);

                  Transform model = lod1.FindChild("allosaurus");
                  Transform lod2 = newCreatureEntity.FindChild("Lod_2");
                  // Assigning sharedMaterial reuses the loaded material asset rather than creating
                  // a per-renderer copy.
                  lod2.renderer.sharedMaterial = AllosaurusMaterials[randomVariant];
                  lod0.FindChild("AllosaurusLod0").renderer.sharedMaterial = AllosaurusMaterials[randomVariant];
                  model.renderer.sharedMaterial = AllosaurusMaterials[randomVariant];                  

                  AddAudioSourceToAllosaurus(lod1);
                }
                break;
                // Types without material variants keep the prefab's own materials and only get an
                // audio source.
                case (int)CreatureTypes.Carnotaurus:
                {
                  AddAudioSourceToCarnotaurusSpinosaurusTyrannosaurus(lod1);
                }
                break;
                case (int)CreatureTypes.Spinosaurus:
                {
                  AddAudioSourceToCarnotaurusSpinosaurusTyrannosaurus(lod1);
                }
                break;
                case (int)CreatureTypes.Tyrannosaurus:
                {
                  AddAudioSourceToCarnotaurusSpinosaurusTyrannosaurus(lod1);
                }
                break;
                case (int)CreatureTypes.Ankylosaurus:
                {                  
                  int randomVariant = UnityEngine.Random.Range(0, 2);

                  Transform model = lod1.FindChild("Ankylosaurus");
                  Transform lod2 = newCreatureEntity.FindChild("Lod_2");
                  lod2.renderer.sharedMaterial = AnkylosaurusMaterials[randomVariant];
                  lod0.FindChild("AnkylosaurusLod0").renderer.sharedMaterial = AnkylosaurusMaterials[randomVariant];
                  model.renderer.sharedMaterial = AnkylosaurusMaterials[randomVariant];
                  AddAudioSourceToAnkylosaurusStegosaurus(lod1);
                }
                break;
                case 5:
                {                  
                  AddAudioSourceToTriceratops(lod1);
                }
                break;

                case 6:
                {
                  int randomVariant = UnityEngine.Random.Range(0, 2);

                  Transform model = lod1.FindChild("stegosaurus_retopo_body");
                  Transform lod2 = newCreatureEntity.FindChild("Lod_2");
                  lod2.renderer.sharedMaterial = StegosaurusMaterials[randomVariant];
                  lod0.FindChild("StegosaurusLod0").renderer.sharedMaterial = StegosaurusMaterials[randomVariant];
                  model.renderer.sharedMaterial = StegosaurusMaterials[randomVariant];
                  AddAudioSourceToAnkylosaurusStegosaurus(lod1);
                }
                break;
                case 7:
                {
                  int randomVariant = UnityEngine.Random.Range(0, 2);

                  Transform model = lod1.FindChild("parasaurolophus_exp4");
                  Transform lod2 = newCreatureEntity.FindChild("Lod_2");
                  lod2.renderer.sharedMaterial = ParasaurolophusMaterials[randomVariant];
                  lod0.FindChild("ParasaurolophusLod0").renderer.sharedMaterial = ParasaurolophusMaterials[randomVariant];
                  model.renderer.sharedMaterial = ParasaurolophusMaterials[randomVariant];
                  AddAudioSourceToParasaurolophus(lod1);
                }
                break;

                case 8:
                {
                  AddAudioSourceToApatosaurus(lod1);
                }
                break;

                case (int)CreatureTypes.Velociraptor:
                {
                  AddAudioSourceToVelociraptor(lod1);
                }
                break;
              }


              // The offset is rotated by the creature's own rotation before being added, so it is
              // applied in the prefab's local frame.
              newCreatureEntity.position += newCreatureEntity.rotation * newOffset;   
              CreatureUpdateObject.Add(newCreatureEntity.GetComponent<CreatureUpdate>());
            }
          }

          CreaturesBatches.BatchesEntities.Add(newBatch);     
        }
      }
    }
    // Assigned after all batches are built, so the list covers every created creature.
    CreaturesBatches.BatchObjectsOffsets = offsets;
  }

  public static void UpdateCreatures() 
  {
    CreaturesBatches.UpdateBatchesPositions();
  }
}
