using UnityEngine;
using TerrainEngine;
[ExecuteInEditMode]
public class GenerateTerrain : MonoBehaviour
{
}
