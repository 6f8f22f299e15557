/*
 * Empty component that runs in edit mode and defines no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GenerateStones : MonoBehaviour {
}
