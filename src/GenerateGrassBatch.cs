/*
 * Empty component marked to run in edit mode, with no behavior.
 */
using UnityEngine;
[ExecuteInEditMode]
public class GenerateGrassBatch : MonoBehaviour
{
}
