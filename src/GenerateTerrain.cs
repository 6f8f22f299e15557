using UnityEngine;
using TerrainEngine;
[ExecuteInEditMode]
public class GenerateTerrain : MonoBehaviour
{
}

// The terrain generator's namespace: the editor helpers and Main still name it in a using line,
// though nothing of it is kept.
namespace TerrainEngine { }
