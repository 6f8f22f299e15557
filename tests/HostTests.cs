using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The example host (issue 7): input lines walk the game from the main menu through its scenes.</summary>
public class HostTests : EngineTest
{
    [Fact]
    public void InputLinesWalkTheMenusIntoRoundsAndBack()
    {
        FreshLaunch();
        string output = RunHost("Missions", "Location1", "Mission1", "wait 2", "stick 0 0.4", "wait 1", "stick 0 0", "HomeButton",
            "Maps", "Location2", "Yes", "Location2", "Night", "wait 2", "back", "HomeButton", "MoreFun", "Restore", "back", "back");

        Assert.Contains("[MainMenuScene]", output.Split("\n> ")[0]);
        Assert.Contains("[MissionSelectScene]", After(output, "Location1"));
        string round = After(output, "wait 2");
        Assert.StartsWith("[GamePlayScene]", round);
        Assert.Contains("Time: 01:08", round);
        Assert.Contains("0/2", round);
        Assert.Contains("Tree +10", After(output, "stick 0 0.4"));
        Assert.Contains("Score: 10", After(output, "stick 0 0.4"));
        Assert.StartsWith("[MainMenuScene]", After(output, "HomeButton"));
        Assert.Contains("Do you want to watch an Ad to unlock this location ?", After(output, "Location2"));
        Assert.StartsWith("[DayNightSelectionScene]", After(output, "Location2", 2));
        Assert.Contains("Time: 02:28", After(output, "wait 2", 2));
        Assert.StartsWith("[MoreFunScene]", After(output, "Restore"));
        Assert.StartsWith("[MainMenuScene]", After(output, "back", 2));
        Assert.StartsWith("[Quit]", After(output, "back", 3));
        Assert.Empty(UnityEngine.EngineLoop.Exceptions);
    }

    static string RunHost(params string[] lines)
    {
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        var written = new StringWriter();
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
            UnityEngine.Application.QuitRequested = false;
        }
        return written.ToString();
    }

    // What the host printed after the given input line (its nth use).
    static string After(string output, string line, int nth = 1)
    {
        string[] parts = output.Split("> " + line + "\n");
        string printed = parts[nth].Split("\n> ")[0];
        return printed.Substring(printed.IndexOf('[')).Trim();
    }
}
