/*
 * Creates the sky prefab scaled to the world diameter (18000 for radius 9000), raised by
 * worldRadius on Y and parented to the terrain so it follows the terrain rotation. InstantiateSky
 * needs TerrainObject.TerrainTransform to be set first.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{

    public static Light SunLight;

    public static Transform SunTransform;
    public static Transform SkyTransform;
    public static Transform SkyBoxTransform;

    public static void InstantiateSky()
    {
        SkyTransform = (Instantiate(Resources.Load("Prefabs/Sky")) as GameObject).transform;
        SkyTransform.localScale = new Vector3(1, 1, 1) * Settings.worldRadius * 2;
        SkyTransform.eulerAngles = new Vector3(0, 0, 0);
        SkyTransform.position = new Vector3(0, Settings.worldRadius, 0);
        SkyTransform.parent = TerrainObject.TerrainTransform;

        SunTransform = SkyTransform.FindChild("Sun");
        SunLight = SunTransform.light;

        SkyBoxTransform = SkyTransform.FindChild("Skybox");
        SkyBoxTransform.renderer.castShadows = false;
        SkyBoxTransform.renderer.receiveShadows = false;
        SkyBoxTransform.parent = SkyTransform;

    }

    public static float SkyRotationSpeed = 0.4f;
    public static void UpdateSky()
    {
        // Spins only the skybox about its local Y axis at 0.4 degrees per second, one full turn
        // every 900 seconds.
        SkyBoxTransform.localRotation *= Quaternion.Euler(new Vector3(0, Time.deltaTime * SkyRotationSpeed, 0));

    }
}
