/// <summary>
/// Keeps a static flag, set by Authenticate, that chooses which of two leaderboard IDs
/// LeaderboardId returns.
/// </summary>
public static class GameServices {

    private const string freeLeaderboardId = "dino.simulator.highscore";
    private const string proLeaderboardId = "dino.simulator.highscore.pro";

    private static bool isProVersion;
    private static string LeaderboardId
    {
        // Returns the pro ID when Authenticate last received true, and the free ID otherwise,
        // including before any call.
        get
        {
            return (!isProVersion ? freeLeaderboardId : proLeaderboardId);
        }
    }

    public static void Authenticate(bool isProVersion)
    {
        GameServices.isProVersion = isProVersion;
    }

    public static void ShowLeaderboards()
    {
    }

    public static void ShowAchievements()
    {
    }

    public static void SubmitScore(int score)
    {
    }

    public static void SubmitAchievement(int percantage, string achId)
    {
    }
}
