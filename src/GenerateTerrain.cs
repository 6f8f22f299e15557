/*
 * Empty edit-mode component; it declares no fields or methods.
 */
using UnityEngine;
[ExecuteInEditMode]
public class GenerateTerrain : MonoBehaviour
{
}
