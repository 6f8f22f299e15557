/*
 * Empty edit-mode component; it declares no fields or methods at all.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleScaler : MonoBehaviour {



}
