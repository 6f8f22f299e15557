using UnityEngine;
using TerrainEngine;

[ExecuteInEditMode]
public class VegetationGenerator : MonoBehaviour
{
}
