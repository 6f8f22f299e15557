/*
 * Empty component marked to run in edit mode; no behavior defined.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VegetationGenerator : MonoBehaviour
{
}
