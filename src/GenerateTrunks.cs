/*
 * Empty component flagged to run in edit mode, holding no logic.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GenerateTrunks : MonoBehaviour {
}
