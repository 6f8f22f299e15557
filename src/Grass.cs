/*
 * Builds grass from a template object in the scene. It takes the template's shared materials and
 * sets their wind values, then clones the template four times per batch across the batch grid and
 * destroys the template objects. Each update moves the batches and passes the player position and
 * flattening distance to every grass material.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grass : MonoBehaviour
{
  public static GameObject GrassModel;
  public static float GrassFlatteningDistance = 4.5f;
  public static Color GrassColor = new Color(0.470588235294118f, 0.627450980392157f, 0.274509803921569f, 1f);
  public static float GrassWindForce = 0.03f;
  public static List<Material> GrassMaterials = new List<Material>();
  public static Batches GrassBatches = new Batches();  
  public static float GrassBatchWidth = 9f;

  public static void LoadGrassData()
  {
    GrassModel = GameObject.Find("GrassBatch");
    Transform lod0 = GrassModel.transform.FindChild("Lod_0");    
    // BranchBase is required and BranchLeaf is optional, so the material list holds one or two
    // entries.
    GrassMaterials.Add(lod0.FindChild("BranchBase").renderer.sharedMaterial);    
    Transform branchLeaf = lod0.FindChild("BranchLeaf");
    if (branchLeaf != null)
    {
      GrassMaterials.Add(lod0.FindChild("BranchLeaf").renderer.sharedMaterial);    
    }
 
    for (int i = 0; i < GrassMaterials.Count; i++)
    {
      GrassMaterials[i].SetFloat("WindForce", GrassWindForce);
      GrassMaterials[i].SetFloat("WindDistance", Main.WindDistance);
    }
  }

  public static void InstantiateGrass()
  {      
    LoadGrassData();    
    InstantiateGrassBatches(7, GrassBatchWidth);
  }

  public static void InstantiateGrassBatches(int BatchesRowCountK, float BatchObjectWidth)
  {
    GrassBatches.BatchesRowCountK = BatchesRowCountK;
    GrassBatches.BatchObjectWidth = BatchObjectWidth;
    GrassBatches.BatchesSphereRadius = Settings.worldRadius;
    // Two per row gives four clones per batch. With width 9, their offsets are (0,0,0), (9,0,0),
    // (0,0,9) and (9,0,9), each minus ObjectsOffset.
    GrassBatches.BatchObjectsRowCount = 2;
    GrassBatches.InitValues();

    List<Vector3> offsets = new List<Vector3>();

    for (int i = 0; i < GrassBatches.BatchesRowCount; i++)
    {
      for (int j = 0; j < GrassBatches.BatchesRowCount; j++)
      {
        if (GrassBatches.IsPositionNumberInsideBatchCircle(j, i))
        {
          Transform newBatch = new GameObject("GrassBatch").transform;

          for (int x = 0; x < GrassBatches.BatchObjectsRowCount; x++)
          {
            for (int y = 0; y < GrassBatches.BatchObjectsRowCount; y++)
            {
              Transform newGrassEntity = (Instantiate(GrassModel) as GameObject).transform;
              newGrassEntity.parent = newBatch;

              Vector3 newOffset = new Vector3(y * GrassBatches.BatchObjectWidth, 0, x * GrassBatches.BatchObjectWidth)
                                  - GrassBatches.ObjectsOffset;
              newGrassEntity.position += newGrassEntity.rotation * newOffset;
              offsets.Add(newOffset);
            }
          }

          GrassBatches.BatchesEntities.Add(newBatch);
        }
      }
    }  

    // The templates are destroyed only after all clones have been made from them.
    DestroyGrassPrefabs();
    GrassBatches.BatchObjectsOffsets = offsets;
  }
 
  public static void DestroyGrassPrefabs()
  {
    Destroy(GrassModel);
    Destroy(GameObject.Find("Grass"));
  }

  public static void UpdateGrass()
  {
    GrassBatches.UpdateBatchesPositions();
    Vector3 playerPos = Main.t.position;
    // xyz is the player position and w the flattening distance, 4.5 by default. Because these are
    // shared materials, one call reaches every clone.
    Vector4 flatteningPos = new Vector4(playerPos.x, playerPos.y, playerPos.z, GrassFlatteningDistance);
    for (int i = 0; i < GrassMaterials.Count; i++)
    {
      GrassMaterials[i].SetVector("_FlatteningPos", flatteningPos);
    }
  }
}
