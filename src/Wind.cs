/*
 * Copies Main.WindForce into the global shader float "WindForce", shared by every shader reading
 * it.
 */
using UnityEngine;

public class Wind : MonoBehaviour 
{
    public static void UpdateWindForceOnObjects()
	{
		// Shaders keep the last value set, so call again after Main.WindForce changes.
		Shader.SetGlobalFloat ("WindForce", Main.WindForce);
	}
}
