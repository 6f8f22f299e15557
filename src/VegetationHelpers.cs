/*
 * Treats a branch mesh as rings of XSegmentsCount vertices stacked in YSegmentsCount + 1 rows, and
 * from that layout derives ring centres, segment lengths, directions and lookups by length along
 * the branch. GetBranchPositionAtK and GetBranchRotationAtK turn a fraction of the total length
 * into a segment number plus an offset inside that segment, using the length list.
 * SetBranchSegmentPositions collapses the rings onto new centres, and SetBranchThickness then
 * rebuilds each ring from a cross-section profile. CurveBranchMesh bends vertices about the mesh
 * origin. Every mesh method edits the vertex array in place and recalculates bounds and normals,
 * and the leaf helpers supply per-leaf counts, random scales and curvatures.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds only static helpers; nothing here uses the component's own state.
/// </summary>
public class VegetationHelpers : MonoBehaviour 
{
	/// <summary>
	/// Gives the fraction of height for a row: row 0 gives 0 and row YSegmentsCount gives 1, so row
	/// 2 of 4 gives 0.5.
	/// </summary>
	public static float GetYSegmentK(int YSegmentNumber, int YSegmentsCount)
	{
		return (float)(YSegmentNumber) / (float)(YSegmentsCount);
	}

	/// <summary>
	/// Returns YSegmentsCount lengths, where entry i is the distance between ring centres i and
	/// i+1; every lookup by length below walks this list.
	/// </summary>
	public static List<float> GetListOfBranchBaseSegmentsLengths(Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
        var BranchSegmentsLengths = new List<float>();
		var BranchBaseSegmentsPositions = GetListOfBranchBaseSegmentsPositions(m, XSegmentsCount, YSegmentsCount);
		
		for(int i = 1, n = YSegmentsCount + 1; i < n; i++)
		{
			Vector3 SegmentPosition = BranchBaseSegmentsPositions[i];
			float  PreviousSegmentDistance = (SegmentPosition - BranchBaseSegmentsPositions[i-1]).magnitude;
            BranchSegmentsLengths.Add(PreviousSegmentDistance);
		}
        return BranchSegmentsLengths;
	}

	public static float GetBranchBaseMeshSummaryLength(Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
		var BranchSegmentsLengths = GetListOfBranchBaseSegmentsLengths(m, XSegmentsCount, YSegmentsCount);
		float Sum = 0f;
		for(int i = 0; i < BranchSegmentsLengths.Count; i++)
		{
			Sum += BranchSegmentsLengths[i];
		}
		return Sum;
	}

	/// <summary>
	/// Finds the first segment whose running total reaches Length: with lengths 2, 3, 5 and Length
	/// 4 the totals are 2 then 5, so the result is segment 1. A Length beyond the total never
	/// breaks the loop and returns 0.
	/// </summary>
	public static int GetBranchBaseSegmentNumberUsingLength(float Length, Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
		int YSegmentNumber = 0;
		var BranchSegmentsLengths = GetListOfBranchBaseSegmentsLengths(m, XSegmentsCount, YSegmentsCount);

		float Sum = 0f;
		for(int i = 0; i < BranchSegmentsLengths.Count; i++)
		{
			Sum += BranchSegmentsLengths[i];
			if(Length - Sum <= 0f)
			{
				YSegmentNumber = i;
				break;
			}
		}

		return YSegmentNumber;
	}

	/// <summary>
	/// Sums the whole segments that end before Length: with lengths 2, 3, 5 and Length 4 only the
	/// first fits, giving 2, so the remaining 2 lies inside segment 1. A point exactly at a segment
	/// end stops before adding that segment, which agrees with the segment number chosen above.
	/// </summary>
	public static float GetBranchBaseSegmentsLengthBeforeSegmentK(float Length, Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
		var BranchSegmentsLengths = GetListOfBranchBaseSegmentsLengths(m, XSegmentsCount, YSegmentsCount);
		float Sum = 0f;

		for(int i = 0; i < BranchSegmentsLengths.Count; i++)
		{
			if(Length - (Sum + BranchSegmentsLengths[i]) <= 0f )
			{
				break;
			}
			Sum += BranchSegmentsLengths[i];
		}

		return Sum;
	}

	/// <summary>
	/// Reflects each U inside the strip that starts at UVData.z and has width UVData.x, since d = x
	/// + 2z - u: with z 0.25 and x 0.5, u 0.3 becomes 0.7 and the two edges of the strip swap. V is
	/// left unchanged.
	/// </summary>
	public static void MirrorLeafUVX(Mesh LeafMesh, Vector4 UVData)
	{
		var uv = LeafMesh.uv;
		for(int i = 0; i < uv.Length; i++)
		{
			float distanceK = UVData.z + UVData.x;
			float d = distanceK - (uv[i].x - UVData.z);
			uv[i] = new Vector2(d, uv[i].y);
		}
		LeafMesh.uv = uv;
	}

    /// <summary>
    /// Scales the per-side leaf count by the measured centre-line length over BranchBaseLength,
    /// then truncates: a base count of 10, a measured length of 3 and a base length of 2 give 15.
    /// </summary>
    public static int GetLeavesCountAtBranchSide(Mesh BranchBaseMesh, float BranchBaseLength, int LeavesCountAtBranchSideK, int BranchBaseXSegmentsCount, int BranchBaseYSegmentsCount)
    {
        float BranchSummaryLength = GetBranchBaseMeshSummaryLength(BranchBaseMesh, BranchBaseXSegmentsCount, BranchBaseYSegmentsCount);
        float LeavesNumberMultiplier = BranchSummaryLength/BranchBaseLength;

        return (int)(LeavesCountAtBranchSideK*LeavesNumberMultiplier);
    }

	/// <summary>
	/// Entry YSegmentNumber + 1 holds the rotation built from the direction of segment
	/// YSegmentNumber itself, because each ring's rotation faces along the step from the previous
	/// ring.
	/// </summary>
	public static Quaternion GetBranchRotationAtKUsingSegmentNumber(Mesh m, int XSegmentsCount, int YSegmentsCount, int YSegmentNumber, float SegmentK)
	{
		var BranchSegmentsRotations = GetListOfBranchBaseSegmentsRotations(m, XSegmentsCount, YSegmentsCount);
        int Ind = YSegmentNumber + 1;
		return BranchSegmentsRotations[Ind];
	}

	/// <summary>
	/// Each ring centre is the mean of its XSegmentsCount consecutive vertices, so the mesh must
	/// hold at least (YSegmentsCount + 1) * XSegmentsCount vertices in this row order.
	/// </summary>
	public static List<Vector3> GetListOfBranchBaseSegmentsPositions(Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
		var BranchSegmentsPositions = new List<Vector3>();
		var MeshVertices = m.vertices;

		for(int i = 0, n = YSegmentsCount + 1; i < n; i++)
		{
			Vector3 Position = Vector3.zero;
			int XSegmentStartInd = i*XSegmentsCount;
			for(int j = 0; j < XSegmentsCount; j++)
			{
				int VertexInd = XSegmentStartInd + j;
				Vector3 VertexPosition = MeshVertices[VertexInd];
				Position += VertexPosition;
			}
			
			Position = Position / (float)(XSegmentsCount);
			BranchSegmentsPositions.Add(Position);
		}

		return BranchSegmentsPositions;
	}

	/// <summary>
	/// Samples the detailed mesh at evenly spaced length fractions; YSegmentsCount 4 gives 0, 0.25,
	/// 0.5, 0.75 and 1, so the coarser rings sit at equal steps along the same centre line.
	/// </summary>
	public static List<Vector3> GetBranchBaseLodSegmentsPositionsUsingLod0(int YSegmentsCount, Mesh Lod0Mesh, int Lod0XSegmentsCount, int Lod0YSegmentsCount)
	{
        var Lod1BranchBaseSegmentsPositions = new List<Vector3>();
		for(int i = 0, n = YSegmentsCount + 1; i < n; i++)
		{
			float K = (float)(i) / (float)(YSegmentsCount);
			Vector3 SegmentPosition = GetBranchPositionAtK(Lod0Mesh, Lod0XSegmentsCount, Lod0YSegmentsCount, K);
			Lod1BranchBaseSegmentsPositions.Add(SegmentPosition);
		}

		return Lod1BranchBaseSegmentsPositions;
	}


	/// <summary>
	/// Every vertex of ring i is first moved onto SegmentsPositions[i], so the centres that
	/// SetBranchThickness reads back from the mesh equal the requested positions;
	/// SetBranchThickness then spreads the rings out again.
	/// </summary>
	public static void SetBranchSegmentPositions(Mesh m, int XSegmentsCount, int YSegmentsCount, List<Vector3> SegmentsPositions, List<Vector3> BaseSegmentPositions, float ThicknessK, bool ThicknessConcavity)
	{
		var BranchVertices = m.vertices;
		for(int i = 0, yc = YSegmentsCount + 1; i < yc; i++)
		{
			int XSegmentStartInd = i*XSegmentsCount;
			for(int j = 0; j < XSegmentsCount; j++)
			{
				int VertexInd = XSegmentStartInd + j;
				Vector3 SegmentPosition = SegmentsPositions[i];
				BranchVertices[VertexInd] = SegmentPosition;
			}
		}

		m.vertices = BranchVertices;
		m.RecalculateBounds();
		m.RecalculateNormals();

		SetBranchThickness(m, XSegmentsCount, YSegmentsCount, BaseSegmentPositions, ThicknessK, ThicknessConcavity);
	}

	/// <summary>
	/// Ring 0, and any ring whose centre equals the previous one, gets the fixed Euler(-90, 180,
	/// 0); every other ring maps its incoming direction onto -forward and then turns 180 degrees
	/// about Y.
	/// </summary>
	public static List<Quaternion> GetListOfBranchBaseSegmentsRotations(Mesh m, int XSegmentsCount, int YSegmentsCount)
	{
        var BranchSegmentsRotations = new List<Quaternion>();
		var BranchSegmentsPositions = GetListOfBranchBaseSegmentsPositions(m, XSegmentsCount, YSegmentsCount);
		Vector3 PreviousPosition = BranchSegmentsPositions[0];

		for(int i = 0, n = YSegmentsCount + 1; i < n; i++)
		{
			Vector3 Position = BranchSegmentsPositions[i];

			Quaternion NewRotation = Quaternion.Euler(-90f, 180f, 0f);
			if(i > 0 && Position != PreviousPosition)
			{
				NewRotation = Quaternion.Euler(0f, 180f, 0f) * Quaternion.FromToRotation((Position - PreviousPosition).normalized, -Vector3.forward);
			}

			PreviousPosition = Position;
			BranchSegmentsRotations.Add(NewRotation);
		}

        return BranchSegmentsRotations;
	}

	/// <summary>
	/// Interpolates linearly between ring centres YSegmentNumber and YSegmentNumber + 1; SegmentK 0
	/// gives the first centre and 1 gives the second.
	/// </summary>
	public static Vector3 GetBranchPositionAtKUsingSegmentNumber(Mesh m, int XSegmentsCount, int YSegmentsCount, int YSegmentNumber, float SegmentK)
	{
		var BranchSegmentsPositions = GetListOfBranchBaseSegmentsPositions(m, XSegmentsCount, YSegmentsCount);
        int Ind = YSegmentNumber + 1;
        Vector3 DistanceLocal = (BranchSegmentsPositions[Ind] - BranchSegmentsPositions[YSegmentNumber]) * SegmentK;
        return BranchSegmentsPositions[YSegmentNumber] + DistanceLocal;
	}

	/// <summary>
	/// Converts k into a length, then into a segment and a remainder inside it: lengths 2, 3, 5 and
	/// k 0.4 give length 4, segment 1 and remainder 2, so the point lies 2/3 of the way along
	/// segment 1.
	/// </summary>
	public static Vector3 GetBranchPositionAtK(Mesh m, int XSegmentsCount, int YSegmentsCount, float k)
	{
        var BranchSegmentsLengths = GetListOfBranchBaseSegmentsLengths(m, XSegmentsCount, YSegmentsCount);
		float Length = GetBranchBaseMeshSummaryLength(m, XSegmentsCount, YSegmentsCount);
        float LengthK = k * Length;

		int YSegmentNumber = GetBranchBaseSegmentNumberUsingLength(LengthK, m, XSegmentsCount, YSegmentsCount);
		float AddedSegmentsLength = GetBranchBaseSegmentsLengthBeforeSegmentK(LengthK, m, XSegmentsCount, YSegmentsCount);
        
		float AdditionalSegmentLength = LengthK - AddedSegmentsLength;

        // If the lookup lands on the last segment with no remainder, the point is moved to that
        // segment's far end instead of its start.
        int MaxSegmentNumber = YSegmentsCount - 1;
        if(YSegmentNumber == MaxSegmentNumber && Mathf.Approximately(AdditionalSegmentLength, 0f))
        {
            AdditionalSegmentLength = BranchSegmentsLengths[MaxSegmentNumber];
        }

        float PositionK = AdditionalSegmentLength / BranchSegmentsLengths[YSegmentNumber];
		return GetBranchPositionAtKUsingSegmentNumber(m, XSegmentsCount, YSegmentsCount, YSegmentNumber, PositionK);
	}

	/// <summary>
	/// Uses the same length-to-segment lookup as GetBranchPositionAtK and returns the stored
	/// rotation for the chosen segment.
	/// </summary>
	public static Quaternion GetBranchRotationAtK(Mesh m, int XSegmentsCount, int YSegmentsCount, float k)
	{
		var BranchSegmentsLengths = GetListOfBranchBaseSegmentsLengths(m, XSegmentsCount, YSegmentsCount);
		float Length = GetBranchBaseMeshSummaryLength(m, XSegmentsCount, YSegmentsCount);
		float LengthK = k * Length;

		int YSegmentNumber = GetBranchBaseSegmentNumberUsingLength(LengthK, m, XSegmentsCount, YSegmentsCount);
		float AddedSegmentsLength = GetBranchBaseSegmentsLengthBeforeSegmentK(LengthK, m, XSegmentsCount, YSegmentsCount);
        
		float AdditionalSegmentLength = LengthK - AddedSegmentsLength;

        int MaxSegmentNumber = XSegmentsCount - 1;
        if(YSegmentNumber == MaxSegmentNumber && Mathf.Approximately(AdditionalSegmentLength, 0f))
        {
            AdditionalSegmentLength = BranchSegmentsLengths[MaxSegmentNumber];
        }

		float PositionK = AdditionalSegmentLength / BranchSegmentsLengths[YSegmentNumber];
		return GetBranchRotationAtKUsingSegmentNumber(m, XSegmentsCount, YSegmentsCount, YSegmentNumber, PositionK);
	}

	/// <summary>
	/// Rows hold XSegmentsCount + 1 vertices for a leaf and XSegmentsCount for a branch, so the
	/// Leaf flag must match how the mesh was built or the row indexing shifts.
	/// </summary>
	public static void CurveBranchMesh(Mesh m, int XSegmentsCount, int YSegmentsCount, float BranchMeshLength, float DirectionK, bool Leaf, float AdditionalCurvatureK, float CurvatureYK)
	{
		var BranchVertices = m.vertices;

		// Leaves bend along Y and branches bend along Z.
		Vector3 DirectionVector = Leaf ? new Vector3(0f, DirectionK, 0f) : new Vector3(0f, 0f, DirectionK);

		int XLenght = XSegmentsCount + 1;
		int YLenght = YSegmentsCount + 1;
		int CurrentXLenght = (Leaf ? XLenght : XSegmentsCount);

		for(int i = 0; i < YLenght; i++)
		{
			float K = GetYSegmentK(i, YSegmentsCount);

			float CurvatureY = Helpers.Interpolation(K, CurvatureYK, 2) * BranchMeshLength;

			int StartXSegmentInd = i*CurrentXLenght;
			Vector3 RawDirectionCurvature = DirectionVector * CurvatureY;

			float AdditionalCurvatureLenght = BranchMeshLength * AdditionalCurvatureK;

			for(int j = 0; j < CurrentXLenght; j++)
			{
				int VertexInd = StartXSegmentInd + j;
				Vector3 AdditionalDirectionCurvature = Vector3.zero;

				// The XSegmentsCount > 1 guard keeps the XK divisor nonzero. AKX is -1 at both
				// edge columns and 0 in the middle, so three columns give -1, 0, -1 and the edges
				// are pushed against the bend direction, folding the leaf across its width.
				if(Leaf && XSegmentsCount > 1)
				{
					float XK = (float)(j) / (float)(CurrentXLenght - 1);
					float AKX = - (1f - ((XK >= 0.5f) ? 1f - (XK) : XK) * 2f);
					float AdditionalK = AKX * AdditionalCurvatureLenght;

					AdditionalDirectionCurvature = DirectionVector * AdditionalK;
				}

				// Adding the offset and then restoring the vertex's original distance from the
				// mesh origin turns each vertex about the origin instead of shearing it; a vertex
				// at the origin stays there.
				float Magnitude = BranchVertices[VertexInd].magnitude;
				BranchVertices[VertexInd] = Magnitude * (BranchVertices[VertexInd] + RawDirectionCurvature + AdditionalDirectionCurvature).normalized;
			}
		}

		m.vertices = BranchVertices;
		m.RecalculateBounds();
		m.RecalculateNormals();
	}

    /// <summary>
    /// BaseSegmentPositions is the cross-section profile, with one offset per ring vertex; each
    /// vertex becomes its ring centre plus that offset, turned by the ring rotation and scaled by
    /// KThickness. Centres and rotations are read before any vertex changes, so the rebuild never
    /// feeds back into itself.
    /// </summary>
    public static void SetBranchThickness(Mesh m, int XSegmentsCount, int YSegmentsCount, List<Vector3> BaseSegmentPositions, float ThicknessK, bool ThicknessConcavity)
	{
        var BranchSegmentsPositions = GetListOfBranchBaseSegmentsPositions(m, XSegmentsCount, YSegmentsCount);
        var BranchSegmentsRotations = GetListOfBranchBaseSegmentsRotations(m, XSegmentsCount, YSegmentsCount);

		var BranchVertices = m.vertices;

		int YLength = YSegmentsCount + 1;
		Quaternion R = Quaternion.Euler(-90f, 0f, 0f);
		
		// ThicknessConcavity only flips the value passed to Helpers.Interpolation, which changes
		// how KThickness varies along the rows.
		float xSign = ThicknessConcavity ? -1f : 1f;

		for(int i = 0; i < YLength; i++)
		{
			int StartXSegmentInd = i*XSegmentsCount;
			float K = (float)(i) / (float)(YSegmentsCount);
			Quaternion BranchRotation = R * BranchSegmentsRotations[i];

			for(int j = 0; j < XSegmentsCount; j++)
			{
				int VertexInd = StartXSegmentInd + j;
				float KThickness = 1f - Helpers.Interpolation(K, xSign, 2)*ThicknessK;

				BranchVertices[VertexInd] = BranchSegmentsPositions[i] + BranchRotation * BaseSegmentPositions[j] * KThickness;
			}
		}

		m.vertices = BranchVertices;
		m.RecalculateBounds();
		m.RecalculateNormals();
	}

	/// <summary>
	/// The given mesh is assigned as sharedMesh and then bent in place, so every user of that mesh
	/// sees the curve.
	/// </summary>
	public static GameObject GetBranchLeaf(string gName, Mesh BranchLeafMesh, float Length, float DirectionK, int XSegmentsCount, int YSegmentsCount, float AdditionalCurvatureK, float CurvatureYK)
	{
		var BranchLeaf = new GameObject(gName);
		var meshFilter = BranchLeaf.AddComponent<MeshFilter>();
		BranchLeaf.AddComponent<MeshRenderer>();
		meshFilter.sharedMesh = BranchLeafMesh;

		CurveBranchMesh(BranchLeafMesh, XSegmentsCount, YSegmentsCount, Length, DirectionK, true, AdditionalCurvatureK, CurvatureYK);
		return BranchLeaf;
	}

    /// <summary>
    /// Returns one random multiplier per leaf, spread evenly around 1: ScaleK 0.4 gives values
    /// between 0.8 and 1.2.
    /// </summary>
    public static List<float> GetBranchLeavesAdditionalScales(int LeavesCountAtBranchSide, float ScaleK)
    {
        List<float> ResultScalesModifiers = new List<float>();
        float DiffK = ScaleK*0.5f;
        float DiffKMinus = 1f - DiffK;
        float DiffKPlus = 1f + DiffK;
        for(int i = 0; i < LeavesCountAtBranchSide; i++)
        {
            float ScaleModifier = Random.Range(DiffKMinus, DiffKPlus);
			ResultScalesModifiers.Add(ScaleModifier);
        }
        return ResultScalesModifiers;
    }

    /// <summary>
    /// Returns one curvature value per segment, YSegmentsCount in all, each drawn by
    /// Helpers.GetRandomKInterpolatedEdged from the range between -BranchBaseCurvatureK and
    /// BranchBaseCurvatureK.
    /// </summary>
    public static List<float> GetBranchBaseCurvaturesK(float BranchBaseCurvatureK, int BranchBaseYSegmentsCount)
    {
        List<float> ResultCurvaturesK = new List<float>();
        for(int i = 1, n = BranchBaseYSegmentsCount + 1; i < n; i++)
        {
			float CurvatureK = Helpers.GetRandomKInterpolatedEdged(new Vector2(-BranchBaseCurvatureK, BranchBaseCurvatureK));
			ResultCurvaturesK.Add(CurvatureK);
        }
        return ResultCurvaturesK;
    }
}
