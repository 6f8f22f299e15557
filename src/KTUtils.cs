/*
 * Keeps game progress in PlayerPrefs: mission and environment unlocks, the overall and
 * per-environment high scores, and per-kind hit counts. It also holds in-memory state for the
 * current round and the store identifiers. Unlocks are checked by key presence only, and every
 * PlayerPrefs write is followed by PlayerPrefs.Save.
 */
using UnityEngine;

public static class KTUtils
{
    public const bool isProVersion = false;

    private const string androidFreePackageName = "com.dino.simulator.free";
    private const string iOSFreeBundleId = "com.dinosaur.simulator";
    private const string iOSFreeAppleId = "YOUR_APPLE_APP_ID";

    public const string androidProPackageName = "com.dino.simulator.pro";
    private const string iOSProBundleId = "com.dinosaur.simulator.pro";
    public const string iOSProAppleId = "YOUR_APPLE_APP_ID";

    private const string missions1Key = "Mlksal!";
    private const string missions2Key = "Mp2oepqwdo";

    private const string highestScoreKey = "HighestScore";
    private const string environmentUnlockedKey = "EnvironmentUnlocked_";
    private const string hitCountKey = "HitCount_";

    public static bool IsMissionUnlocked(bool isNight, int missionNumber, int environmentNumber)
    {
        // Mission 1 is always open. Other missions need the key written by UnlockMission; for
        // example, a day mission 3 in environment 2 checks missions1Key + "_3_2", while a night
        // mission uses missions2Key.
        if (missionNumber == 1)
            return true;

        string missionsKey = missions1Key;
        if (isNight)
            missionsKey = missions2Key;

        string key = missionsKey + "_" + missionNumber + "_" + environmentNumber;

        if (PlayerPrefs.HasKey(key))
            return true;
        else
            return false;
    }

    public static void UnlockMission(bool isNight, int missionNumber, int environmentNumber)
    {
        string missionsKey = missions1Key;
        if (isNight)
            missionsKey = missions2Key;

        // The stored value is never read; only the key's existence marks the mission as unlocked.
        PlayerPrefs.SetInt(missionsKey + "_" + missionNumber + "_" + environmentNumber, 10);
        PlayerPrefs.Save();
    }

    public static int GetHighScore()
    {
        return PlayerPrefs.GetInt(highestScoreKey, 0);
    }

    public static void SetHighScore(int score)
    {
        // Only raises the stored score: an equal or lower score leaves it unchanged, and a missing
        // key reads as 0.
        if (score > GetHighScore())
        {
            PlayerPrefs.SetInt(highestScoreKey, score);
            PlayerPrefs.Save();
        }
    }

    public static int GetEnvironmentHighestScore(int environmentNumber)
    {
        // Each environment has its own key, highestScoreKey followed by the number, so environment
        // 2 uses "HighestScore2".
        return PlayerPrefs.GetInt(highestScoreKey + environmentNumber, 0);
    }

    public static void SetEnvironmentHighestScore(int environmentNumber, int score)
    {
        if (score > GetEnvironmentHighestScore(environmentNumber))
        {
            PlayerPrefs.SetInt(highestScoreKey + environmentNumber, score);
            PlayerPrefs.Save();
        }
    }

    private static string GetEnvironmentUnlockKey(int environmentNumber, bool isMissionsGame)
    {
        // For example, environment 4 in missions mode gives "EnvironmentUnlocked_4_Missions";
        // missions and normal modes unlock separately.
        return environmentUnlockedKey + environmentNumber + (isMissionsGame ? "_Missions" : "_Normal");
    }

    public static bool IsEnvironmentUnlocked(int environmentNumber, bool isMissionsGame)
    {
        // Environment 1 is always open in both modes; any other environment is unlocked only if
        // its key exists.
        if (environmentNumber == 1)
            return true;
        else
            return PlayerPrefs.HasKey(GetEnvironmentUnlockKey(environmentNumber, isMissionsGame));
    }

    public static void UnlockEnvironment(int environmentNumber, bool isMissionsGame)
    {
        PlayerPrefs.SetInt(GetEnvironmentUnlockKey(environmentNumber, isMissionsGame), 1212);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Counts, over all rounds, the props of one kind the player has hit.
    /// </summary>
    public static void IncreaseHitCount(string kind)
    {
        // Reads the count, defaulting to 0 when absent, adds one and writes it back under
        // hitCountKey + kind.
        PlayerPrefs.SetInt(hitCountKey + kind, PlayerPrefs.GetInt(hitCountKey + kind, 0) + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Forgets the choices of the last round, so the menus start over.
    /// </summary>
    public static void Reset()
    {
        // These properties live only in memory and are never saved to PlayerPrefs.
        IsMissonsGame = false;
        IsNightTime = false;
        EnvironmentNumber = 0;
        MissionNumber = 0;
    }

    /// <summary>
    /// Major version of the device's iOS (from e.g. "iOS 7.1" or "iPhone OS 6.0"); 0 elsewhere.
    /// </summary>
    public static int iOSVersion
    {
        get
        {
            string os = SystemInfo.operatingSystem;
            int version = 0;
            if (os.StartsWith("iOS ") || os.StartsWith("iPhone OS "))
                int.TryParse(os.Substring(os.LastIndexOf(' ') + 1).Split('.')[0], out version);
            return version;
        }
    }

    public static bool IsMissonsGame
    {
        get;
        set;
    }

    public static bool IsNightTime
    {
        get;
        set;
    }

    public static int EnvironmentNumber
    {
        get;
        set;
    }

    public static int MissionNumber
    {
        get;
        set;
    }

    public static string BundleId
    {
        get
        {
            // Always returns the free Android package name, whatever isProVersion holds.
            return androidFreePackageName;
        }
    }
    public static string GetAndroidBaseURL
    {
        get
        {
            return "http://play.google.com/store/apps/details?id=";
        }
    }

    public static string GetRateURL
    {
        get
        {
            // Appends BundleId to the Android store base address to form the rating link.
            return GetAndroidBaseURL + BundleId;
        }
    }

    public static string AppleId
    {
        get
        {
            return iOSFreeAppleId;
        }
    }
}
