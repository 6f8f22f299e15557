/*
 * Scatters trees, bushes and stones over a grid of terrain batches that covers the round world.
 * InstantiateTerrain loads stone data and finds the scene's Terrain object. It then calls
 * InstantiateTerrainBatches, which configures the shared TerrainBatches, deals shuffled slot
 * numbers into tree, bush and stone sets, and builds one GameObject per batch inside the batch
 * circle, filling its grid slots. The source prefabs are destroyed once building ends, so all
 * placement happens in that single pass. UpdateTerrain hands later position updates to
 * TerrainBatches.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainObject : MonoBehaviour
{
    public static Material TerrainMaterial;
    public static Transform TerrainTransform;

    /// <summary>
    /// Shared by every caller; InstantiateTerrainBatches writes its settings and fills its entity,
    /// offset and object lists.
    /// </summary>
    public static Batches TerrainBatches = new Batches();
    public static float TerrainBatchWidth = 15;
    /// <summary>
    /// These are fractions of all grid slots given to each kind, and the product is truncated: with
    /// 1000 slots, 0.1 gives 100 trees, 0.075 gives 75 bushes and 0.05 gives 50 stones.
    /// </summary>
    public static float TreesCountK = 0.1f;
    public static float BushesCountK = 0.075f;
    public static float StonesCountK = 0.05f;

    public static void LoadTerrainMaterial()
    {
        TerrainMaterial = Resources.Load("Materials/Terrain") as Material;
    }

    public static void LoadTerrainData()
    {
        Stones.LoadStonesData();
    }

    public static void InstantiateTerrain()
    {
        LoadTerrainData();

        // GameObject.Find returns null when the scene has no object named Terrain, so reading
        // transform then throws.
        TerrainTransform = GameObject.Find("Terrain").transform;

        InstantiateTerrainBatches(7, TerrainBatchWidth);
    }


    public static void InstantiateTerrainBatches(int BatchesRowCountK, float BatchObjectWidth)
    {
        TerrainBatches.BatchesRowCountK = BatchesRowCountK;
        TerrainBatches.BatchObjectWidth = BatchObjectWidth;

        TerrainBatches.BatchesSphereRadius = Settings.worldRadius;
        TerrainBatches.BatchObjectsRowCount = 5;

        // Runs only after the settings above are written, so whatever it derives sees them.
        TerrainBatches.InitValues();

        List<Vector3> BatchObjectsOffsets = new List<Vector3>();
        List<List<Transform>> BatchAdditionalObjects = new List<List<Transform>>();

        int BatchesCount = TerrainBatches.GetBatchesCount();
        int OneBatchObjectsCount = TerrainBatches.GetOneBatchObjectsCount();
        int ObjectsCount = BatchesCount * OneBatchObjectsCount;

        int TreesCount = (int)(TreesCountK * ObjectsCount);
        int BushesCount = (int)(BushesCountK * ObjectsCount);
        int StonesCount = (int)(StonesCountK * ObjectsCount);

        // The first TreesCount entries become tree slots, the next BushesCount become bush slots
        // and the next StonesCount become stone slots. Each range is removed from the front before
        // the next one is taken, so the three sets come from disjoint parts of the list.
        List<int> RandomList = Helpers.GenerateRandomNumbersList(ObjectsCount);

        List<int> TreesPositions = RandomList.GetRange(0, TreesCount);
        RandomList.RemoveRange(0, TreesCount);

        List<int> BushesPositions = RandomList.GetRange(0, BushesCount);
        RandomList.RemoveRange(0, BushesCount);

        List<int> StonesPositions = RandomList.GetRange(0, StonesCount);
        RandomList.RemoveRange(0, StonesCount);


        int i = 0;

        // Walks the full square of batch positions but keeps only those inside the batch circle. i
        // counts the kept batches, so it indexes BatchAdditionalObjects and numbers slots across
        // batches.
        for (int n = 0; n < TerrainBatches.BatchesRowCount; n++)
            for (int m = 0; m < TerrainBatches.BatchesRowCount; m++)
            {
                if (TerrainBatches.IsPositionNumberInsideBatchCircle(m, n))
                {
                    BatchAdditionalObjects.Add(new List<Transform>());

                    Transform TerrainBatch = new GameObject("TerrainBatch").transform;


                    for (int j = 0; j < TerrainBatches.BatchObjectsRowCount; j++)
                    {
                        int jn = j * TerrainBatches.BatchObjectsRowCount;

                        for (int k = 0; k < TerrainBatches.BatchObjectsRowCount; k++)
                        {
                            int ObjectNumber = jn + k;
                            // Global slot number tested against the random sets. With 25 slots per
                            // batch, the third kept batch (i = 2), row j = 1 and column k = 3 give
                            // 2 * 25 + 5 + 3 = 58.
                            int ObjectNumberInEveryBatch = i * OneBatchObjectsCount + ObjectNumber;

                            bool IsTreePosition = TreesPositions.Contains(ObjectNumberInEveryBatch);
                            bool IsBushPosition = BushesPositions.Contains(ObjectNumberInEveryBatch);
                            bool IsStonePosition = StonesPositions.Contains(ObjectNumberInEveryBatch);

                            Vector3 ObjectPosition = new Vector3(k * TerrainBatches.BatchObjectWidth, 0, (j) * TerrainBatches.BatchObjectWidth) - TerrainBatches.ObjectsOffset;
                            // Recorded for every slot, occupied or not, so BatchObjectsOffsets
                            // holds BatchObjectsRowCount squared entries per kept batch, in
                            // slot-number order.
                            BatchObjectsOffsets.Add(ObjectPosition);

                            bool IsPositionNumber = IsTreePosition || IsBushPosition || IsStonePosition;



                            Transform ObjectTransform = null;

                            if (IsPositionNumber)
                            {
                                // If a number falls in more than one set, a stone wins over a tree
                                // and a tree over a bush, and only one object is placed.
                                if (IsStonePosition)
                                {
                                    ObjectTransform = Stones.InstantiateStone(TerrainBatch);
                                }
                                else
                                    if (IsTreePosition)
                                    {
                                        ObjectTransform = Trees.InstantiateTree(TerrainBatch);
                                    }
                                    else
                                        if (IsBushPosition)
                                        {
                                            ObjectTransform = Bushes.InstantiateBush(TerrainBatch);
                                        }



                                // InstantiateTree starts the object at the batch's position, so
                                // this adds the slot's grid offset on top in world space.
                                ObjectTransform.position += ObjectPosition;

                                if (TerrainBatches.OffsetBatchesObjects)
                                {
                                    // One random value is used for both axes, so the jitter moves
                                    // along the batch's diagonal by at most a quarter of
                                    // BatchWidthHalf either way.
                                    float OffsetInsideBatch = Random.Range(-0.5f, 0.5f) * TerrainBatches.BatchWidthHalf * 0.5f;
                                    ObjectTransform.position += TerrainBatch.rotation * new Vector3(OffsetInsideBatch, 0, OffsetInsideBatch);
                                }

                                BatchAdditionalObjects[i].Add(ObjectTransform);
                            }

                        }
                    }

                    TerrainBatches.BatchesEntities.Add(TerrainBatch);

                    i++;
                }
            }

        // Runs only after every batch is filled, because placement clones these prefabs.
        Bushes.RemoveBushesPrefabs();
        Trees.RemoveTreesPrefabs();
        Stones.DestroyStonesPrefabs();

        // Assigned last, after every batch exists, so these lists line up with BatchesEntities.
        TerrainBatches.BatchObjectsOffsets = BatchObjectsOffsets;
        TerrainBatches.BatchAdditionalObjects = BatchAdditionalObjects;
    }

    public static void UpdateTerrain()
    {
        TerrainBatches.UpdateBatchesPositions();
    }
}
