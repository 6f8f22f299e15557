// Stand-in for the Heyzap Unity SDK (not here): HZVideoAd.fetch makes the tag's video available on
// the next frame; show plays it at once as a completed view (the scripts listen to no callback) and
// it must be fetched again. HeyzapAds.start does nothing here.
using System.Collections.Generic;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    public static void start(string publisherId, int flags) { }
}

public static class HZVideoAd
{
    static readonly HashSet<string> available = new HashSet<string>();

    public static void fetch(string tag) { UnityEngine.NextFrame.Run(() => available.Add(tag)); }
    public static bool isAvailable(string tag) { return available.Contains(tag); }
    public static void show(string tag) { available.Remove(tag); }
}
