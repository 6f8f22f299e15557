/*
 * Keeps a fixed pool of batch transforms tiled in a roughly circular patch on a spherical world
 * around the point Main.ct. On the first layout, grid slots inside the circle are placed by
 * walking across the sphere from a start point. Their offsets and rotations are stored in ap and
 * ar, relative to that point's frame. Each time the batch nearest Main.ct changes, batches farther
 * than k from it are moved onto slots rebuilt around the new nearest batch. Moved batches get a
 * random object yaw and reset creatures, and vegetation near the location base is turned off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Batches
{    
    public float BatchesSphereRadius;
    /// <summary>
    /// Requested grid size; InitValues turns it into the odd BatchesRowCount.
    /// </summary>
    public int BatchesRowCountK;

    public float BatchWidth;
    public float BatchWidthHalf;
    public int BatchesRowCount;
    public float BatchesRowCountHalf;

    /// <summary>
    /// k is the circle radius in world units and kSqr its square; sk is the same radius in grid
    /// cells; pkSqr is the squared distance handed to the slot occupancy test.
    /// </summary>
    public float k;
    public float kSqr;
    public float sk;
    public float skSqr;
    public float pkSqr;

    public int BatchObjectsRowCount;
    public float BatchObjectsRowCountHalf;
    public int BatchObjectsCount;
    public float BatchObjectWidth;    

    public Vector3 ObjectsOffset;
    
    public List<Transform> BatchesEntities = new List<Transform>();
    /// <summary>
    /// Grid coordinates of the centre cell, set by InitValues.
    /// </summary>
    public Vector2 CentralBatch;    
    /// <summary>
    /// Nearest is the index in BatchesEntities of the batch closest to Main.ct, or -1 before one is
    /// found; LastBatchNearest is the value for which a relayout last ran.
    /// </summary>
    public int LastBatchNearest=-1;
    public int Nearest=-1;
    /// <summary>
    /// Filled in grid order but holds only queued slots, so these indices pair with TempBatches by
    /// order, not by grid cell.
    /// </summary>
    public List<Vector3> BatchesToPositions = new List<Vector3>();
    public List<Quaternion> BatchesToRotations = new List<Quaternion>();    
    public List<int> TempBatches = new List<int>();
    /// <summary>
    /// Snapshot of BatchesEntities positions with the same indices, refreshed by
    /// UpdateBatchesPositionsList.
    /// </summary>
    public List<Vector3> gp = new List<Vector3>();
    /// <summary>
    /// Slot offsets from the first layout, expressed in the frame of LookRotation of the start
    /// point's direction and indexed by oc.
    /// </summary>
    List<Vector3> ap=new List<Vector3>();
    /// <summary>
    /// Rotations in the same frame, appended only when a slot is queued.
    /// </summary>
    List<Quaternion> ar=new List<Quaternion>();
    public List<Vector3> BatchObjectsOffsets = new List<Vector3>();
    /// <summary>
    /// Indexed by batch; it may be shorter than BatchesEntities, so its length is checked before
    /// use.
    /// </summary>
    public List<List<Transform>> BatchAdditionalObjects = new List<List<Transform>>();
    
    public bool BatchesObjectsNearLocationBaseTurnedOff=true;
    public bool RotateBatchesObjects=true;
    public bool OffsetBatchesObjects=true;

    public void InitValues()
    {
        BatchWidth = BatchObjectWidth * BatchObjectsRowCount;
        BatchWidthHalf = BatchWidth * 0.5f;
        ObjectsOffset = new Vector3(BatchWidthHalf, 0, BatchWidthHalf);
        BatchObjectsRowCountHalf = BatchObjectsRowCount * 0.5f;
        // Forces an odd count so that a centre cell exists: 4 and 5 both give 5, and 6 gives 7.
        BatchesRowCount = BatchesRowCountK - BatchesRowCountK % 2 + 1;
        BatchesRowCountHalf = BatchesRowCount * 0.5f;        
        BatchObjectsCount = BatchObjectsRowCount * BatchObjectsRowCount;
        // Example: with 5 rows, sk = 2 and CentralBatch = (2,2); with BatchObjectsRowCount 4 and
        // BatchObjectWidth 10, BatchWidth is 40, so k is 80.
        sk = (BatchesRowCount-1) * 0.5f;
        skSqr = sk * sk;
        CentralBatch = new Vector2(sk, sk);
        k = sk* BatchWidth;
        kSqr = k * k;
        // pkSqr is the square of half a batch width scaled by Main.DiagonalK.
        float tk = BatchWidthHalf * Main.DiagonalK;
        pkSqr = tk * tk;
    }    
    
    public void UpdateBatchesPositionsAndRotationsData(Vector3 p)
    {
        BatchesToPositions.Clear();
        BatchesToRotations.Clear();
        // oc counts in-circle slots in the same row-major order as GetBatchesCount, so it indexes
        // the template lists across calls.
        int oc=0;
        for (int tzn = 0; tzn < BatchesRowCount; tzn++)
        {
            for (int txn = 0; txn < BatchesRowCount; txn++)
            {
                if (IsPositionNumberInsideBatchCircle(txn, tzn))                
                {
                    Vector3 r;
                    Vector2 o = GetBatchCentralOffset(txn, tzn);
                    // On the first layout, walk from p across the sphere and store the offset in
                    // p's frame. Later layouts rotate that stored offset into the frame of the
                    // nearest batch's direction, so the pattern follows it without walking again.
                    if (Nearest == -1)
                    {
                        r = BatchesHelpers.GetBatchPosition(p, BatchWidth, (int)(o.x), (int)(o.y));
                        ap.Add(Quaternion.Inverse(Quaternion.LookRotation(p.normalized)) * (r - p));
                    }
                    else r = BatchesEntities[Nearest].position + Quaternion.LookRotation(BatchesEntities[Nearest].position.normalized) * ap[oc];

                    // A slot is queued only when PositionNearPosition returns -1 for it against gp
                    // with threshold pkSqr.
                    if (Helpers.PositionNearPosition(gp, r, pkSqr)==-1)
                    {
                        // Projected onto the sphere of radius Settings.worldRadius, because the
                        // walk in GetBatchPosition leaves the surface.
                        BatchesToPositions.Add(r.normalized*Settings.worldRadius);
                        Quaternion a;
                        if (Nearest == -1)
                        {
                            // The terrain rotation is sampled at the unprojected point and stored
                            // relative to p's frame for later reuse.
                            a = TerrainHit.GetRotationOnTerrain(r);
                            ar.Add(Quaternion.Inverse(Quaternion.LookRotation(p.normalized)) * a);
                        }
                        else a = Quaternion.LookRotation(BatchesEntities[Nearest].position.normalized) * ar[oc];                        
                        BatchesToRotations.Add(a);
                    }
                    oc++;                    
                }                
            }
        }
    }

    /// <summary>
    /// Must run before the nearest-batch search and UpdateTempBatchesList, both of which read gp.
    /// </summary>
    public void UpdateBatchesPositionsList()
    {
        gp.Clear();
        for (int i = 0; i < BatchesEntities.Count; i++)
        {
            gp.Add(BatchesEntities[i].position);
        }
    }

    /// <summary>
    /// Precondition: Nearest must be a valid index, since gp[Nearest] is read. Batches more than k
    /// from the nearest lie outside the circle and become the ones to move; the nearest itself, at
    /// distance 0, never qualifies.
    /// </summary>
    public void UpdateTempBatchesList()
    {             
        TempBatches.Clear();
        for (int i = 0; i < gp.Count; i++)
        {
            if ((gp[Nearest]-gp[i]).sqrMagnitude > kSqr)
            {
                TempBatches.Add(i);
            }
        }
    }

    /// <summary>
    /// With 5 rows this returns 13: the centre, 4 cells at distance 1, 4 diagonal cells and 4 cells
    /// at distance 2.
    /// </summary>
    public int GetBatchesCount()
    {
        int c = 0;        
        for (int tzn = 0; tzn < BatchesRowCount; tzn++)
        {
            for (int txn = 0; txn < BatchesRowCount; txn++)
            {
                if (IsPositionNumberInsideBatchCircle(txn, tzn))
                {
                    c++;                    
                }
            }
        }
        return c;
    }

    public Vector2 GetBatchCentralOffset(int txn, int tzn)
    {        
        return new Vector2(txn, tzn) - CentralBatch;
    }
    
    public bool IsPositionNumberInsideBatchCircle(int txn, int tzn)
    {        
        bool c = false;
        Vector2 offset = GetBatchCentralOffset(txn, tzn);
        float osm = offset.sqrMagnitude;
        // Rim cells count as inside, and Approximately absorbs float error at equality. With sk =
        // 2, offset (2,0) gives 4 and is inside, while (2,1) gives 5 and is outside.
        if (osm <= skSqr || Mathf.Approximately(osm,skSqr)) c = true;
        return c;
    }

    public int GetOneBatchObjectsCount()
    {
        return BatchObjectsRowCount * BatchObjectsRowCount;
    }

    public void SetBatchesPositionsAndRotations()
    {
        // Skipped until a relayout has already been recorded, so the first change of Nearest only
        // builds data. Queued slots are paired with far batches in order, stopping at the shorter
        // list, and any extra far batches stay put.
        if (LastBatchNearest != -1)
        {
            for (int j = 0, i = 0; i < BatchesToPositions.Count && j < TempBatches.Count; j++, i++)
            {
                int n = TempBatches[j];
                BatchesEntities[n].position = BatchesToPositions[i];
                BatchesEntities[n].rotation = BatchesToRotations[i];
                if (RotateBatchesObjects) RotateBatchObjectsOnTerrain(n);
                ResetCreaturesStates(n);
            }
            if (BatchesObjectsNearLocationBaseTurnedOff)                
                SetBatchesObjectsNearPointTurnedOff(Main.LocationBasePosition, Main.LocationBaseVegetationOffsetSqr);
        }
    }

    public void RotateBatchObjectsOnTerrain(int BatchNumber)
    {

        Transform b = BatchesEntities[BatchNumber];
        int am = b.childCount;
        for (int i = 0;i<am && i<BatchObjectsCount; i++)
        {
            Transform t= b.GetChild(i);
            // Multiplies a random yaw onto the current local rotation for the first
            // BatchObjectsCount children, so the turns accumulate over relocations.
            t.localRotation *= Quaternion.Euler(new Vector3(0, Random.Range(0f, 360f), 0));
        }
        if (BatchAdditionalObjects.Count>BatchNumber)
        for (int i = 0; i < BatchAdditionalObjects[BatchNumber].Count; i++)
        {
            Transform t=BatchAdditionalObjects[BatchNumber][i];
            t.localRotation *= Quaternion.Euler(new Vector3(0, Random.Range(0f, 360f), 0));                
        }

    }

    /// <summary>
    /// Initial placement: call this while Nearest is -1, so that ap and ar are built from p.
    /// </summary>
    public void InitBatchesPositions(Vector3 p)
    {
        UpdateBatchesPositionsAndRotationsData(p);
        SetBaseBatchesPositionsAndRotations(p);
    }

    public void SetBaseBatchesPositionsAndRotations(Vector3 NearestBatchPosition)
    {        
        // Assigns slots to entities by index; entities beyond the number of queued slots keep
        // their positions.
        for (int i = 0; i < BatchesEntities.Count && i < BatchesToPositions.Count; i++)
        {
            BatchesEntities[i].position = BatchesToPositions[i];
            BatchesEntities[i].rotation = BatchesToRotations[i];
            if (RotateBatchesObjects) RotateBatchObjectsOnTerrain(i);
        }
        if (BatchesObjectsNearLocationBaseTurnedOff)
            SetBatchesObjectsNearPointTurnedOff(Main.LocationBasePosition, Main.LocationBaseVegetationOffsetSqr);
    }

    public void UpdateBatchesDynamically(Vector3 NearestBatchPosition)
    {        
        // Order matters: TempBatches reads gp and Nearest, and the new slot data must exist before
        // SetBatchesPositionsAndRotations assigns it.
        UpdateTempBatchesList();
        UpdateBatchesPositionsAndRotationsData(NearestBatchPosition);        
        SetBatchesPositionsAndRotations();
    }
    
    public void ResetCreaturesStates(int bn)
    {
        // This overload of GetComponentsInChildren leaves out components on inactive objects, so
        // those keep their state.
        CreatureUpdate[] c = BatchesEntities[bn].GetComponentsInChildren<CreatureUpdate>();
        for (int i = 0; i < c.Length; i++)
        {
            c[i].Died = false;
            c[i].currentDamage = 0;
            c[i].SpottedEnemy = false;
        }
    }

    public void SetBatchesObjectsNearPointTurnedOff(Vector3 p, float dSqr)
    {
        // The point is honoured only when it lies within k of the nearest batch, or when no
        // nearest batch is known; otherwise every object is activated.
        bool npa = Nearest != -1 ? ((p - BatchesEntities[Nearest].position).sqrMagnitude <= kSqr) : true;
        for (int b = 0; b < BatchesEntities.Count; b++)
        {
            Transform batch = BatchesEntities[b];
            int oc = batch.childCount;
            for (int i = 0; i < BatchObjectsCount; i++)
            {
                // Only the first BatchObjectsCount children are treated as batch objects. An
                // object stays active when it is farther than the square root of dSqr from p, and
                // SetActive is called only when the state changes.
                for (int j = 0; j < oc && j < BatchObjectsCount; j++)
                {
                    Transform t = batch.GetChild(j);
                    bool a = true;
                    if (npa)
                        a = (p - t.position).sqrMagnitude > dSqr;                    
                    GameObject g = t.gameObject;
                    if (g.activeSelf != a)
                    {
                        g.SetActive(a);
                    }
                }                
            }
            if (BatchAdditionalObjects.Count > b)
                for (int j = 0; j < BatchAdditionalObjects[b].Count; j++)
                {
                    Transform t = BatchAdditionalObjects[b][j];
                    bool a = true;
                    if (npa)
                        a = (p - t.position).sqrMagnitude > dSqr;                    
                    GameObject g = t.gameObject;
                    if (g.activeSelf != a)
                    {
                        g.SetActive(a);
                    }
                }
        }
        
    }

    public void UpdateBatchesPositions()
    {
        UpdateBatchesPositionsList();
        Nearest = Helpers.FindNearestPositionFromList(gp, Main.ct.position);        
        // Relayout runs only when the nearest index changes, for example when Main.ct crosses into
        // a neighbouring batch. LastBatchNearest is set afterwards, and that is the value
        // SetBatchesPositionsAndRotations checks.
        if (Nearest != -1 && LastBatchNearest != Nearest)
        {
            UpdateBatchesDynamically(BatchesEntities[Nearest].position);
            LastBatchNearest = Nearest;
        }
    }    
}
