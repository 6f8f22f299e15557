/*
 * Runs the Example host in this process, with Console input replaced by the given lines and its
 * output captured. The tests then cut that output into the parts that follow each echoed "> line"
 * prompt. Launches can be repeated in one test: the engine and the app's static guards are reset
 * before each launch, while the host's save folder carries PlayerPrefs from one launch to the
 * next.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The example host: input lines become taps, keys, the stick and waits.</summary>
public class HostTests : EngineTest
{
    // The host keeps its PlayerPrefs in its own folder: each test starts with none.
    public HostTests()
    {
        string save = Path.Combine(AppContext.BaseDirectory, "save");
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }

    [Fact]
    public void InputLinesTapButtonsByNameOrPictureAndDriveTheRound()
    {
        string output = RunHost("Maps", "Location1", "Day", "wait 8", "stick 0 0.4", "wait 1", "stick 0 0", "key B", "Foo",
            "key Foo", "wait", "stick 1", "HomeButton", "MoreFun", "Promo 2", "back", "back");

        // The part before the first prompt is what the first scene printed on launch.
        Assert.Contains("buttons: MoreFun, Missions, Maps, RemoveAds", output.Split("\n> ")[0]);
        Assert.Contains("buttons: Back, Day, Night", After(output, "Location1"));
        Assert.StartsWith("[GamePlayScene]", After(output, "wait 8"));
        Assert.Contains("Tree +10", After(output, "stick 0 0.4"));
        Assert.Contains("  4\n", After(output, "key B")); // the bomb has counted one second
        Assert.Contains("(no active button Foo)", After(output, "Foo", 1, false));
        foreach (string bad in new[] { "key Foo", "wait", "stick 1" })
            Assert.Contains("(cannot read " + bad + ")", After(output, bad, 1, false));
        Assert.StartsWith("[MainMenuScene]", After(output, "HomeButton"));
        Assert.Contains("[OpenURL] " + KTUtils.GetAndroidBaseURL + "com.example.promo.two", After(output, "Promo 2", 1, false));
        Assert.StartsWith("[MainMenuScene]", After(output, "back"));
        Assert.StartsWith("[Quit]", After(output, "back", 2, false));
        Assert.Empty(UnityEngine.EngineLoop.Exceptions);
    }

    [Fact]
    public void AnOpenAlertTakesTheTapsUntilItIsAnswered()
    {
        // Two earlier launches in the same save folder make the next one the third.
        RunHost();
        RunHost();
        string output = RunHost("Missions", "Rate", "Maps", "Location2", "Back", "No");

        // The third launch asks for a rating.
        Assert.EndsWith("buttons: Later, Rate", output.Split("\n> ")[0].Trim());
        Assert.Contains("(no active button Missions)", After(output, "Missions", 1, false));
        Assert.Contains("[OpenURL] " + KTUtils.GetRateURL, After(output, "Rate", 1, false));
        Assert.EndsWith("buttons: Yes, No", After(output, "Location2"));
        Assert.Contains("(no active button Back)", After(output, "Back", 1, false));
        Assert.EndsWith("buttons: Back, Location1, Location2", After(output, "No"));
    }

    static string RunHost(params string[] lines)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        var written = new StringWriter();
        // Each launch starts from a fresh engine and fresh static guards, but the save folder is
        // kept, as a real relaunch would.
        EngineLoop.Reset();
        FreshLaunch();
        try
        {
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(written);
            System.Reflection.Assembly.Load("Example").EntryPoint.Invoke(null, new object[0]);
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
            // Cleared so that a quit in one launch does not end the next.
            UnityEngine.Application.QuitRequested = false;
        }
        return written.ToString();
    }

    // What the host printed after the given input line (its nth use), from its scene line on.
    static string After(string output, string line, int nth = 1, bool fromScene = true)
    {
        // With line "back" and nth 2, this is the text after the second "> back" up to the next
        // prompt; fromScene then drops anything before the scene name in brackets.
        string printed = output.Split("> " + line + "\n")[nth].Split("\n> ")[0];
        return (fromScene ? printed.Substring(printed.IndexOf('[')) : printed).Trim();
    }
}
