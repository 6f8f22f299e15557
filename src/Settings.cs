/*
 * Global static tuning values read by other classes; worldRadius is the sphere radius that
 * TerrainHit and Sky build on.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

    public static float CharacterMaxDamage = 30f;
    public static bool CharacterGettingEnergyInWalk = true;

    public static float BaseMusicVolume = 1f;

    public static float worldRadius = 9000;


    public static float TerrainWidth = 600;

    public static float LodDistance = 30;

    /// <summary>
    /// With Main's level formula, 15 levels need 240 total kills to finish.
    /// </summary>
    public static int LevelsCount = 15;

    public static float AfterLevelReceivedWaitTimePeriod = 3;

    public static string CopyrightText = "© 2014 Eldenex Syrolia. Dinosaur Era: African Arena";
}
