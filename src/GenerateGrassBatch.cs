using UnityEngine;
using TerrainEngine;
[ExecuteInEditMode]
public class GenerateGrassBatch : MonoBehaviour
{
}
