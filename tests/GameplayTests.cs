/*
 * Drives rounds of GamePlayScene as a player would and checks what shows in the UILabels under "UI
 * Root". Each test sets the KTUtils mode, location and mission and loads the scene through
 * StartRound. It then feeds the stick through MovingJoystick.Send and keys through Press, and
 * advances time with Frames. Positions and timings are asserted against the props the host's scene
 * places in front of the goat.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A round of GamePlayScene, built by the host's scene: a Tree at z 106, a Barrel at
/// 110, a Tree at 114 and a Man at (96, 118) ahead of the goat at (100, 100).</summary>
public class GameplayTests : EngineTest
{
    /// <summary>
    /// Passed unchanged with every joystick message these tests send.
    /// </summary>
    static readonly Vector2 StickSpeed = Scenes.JoystickSpeed;

    public GameplayTests()
    {
        // xUnit builds a new instance for each test, and EngineTest's constructor runs before this
        // body, so the player and PlayerPrefs are already reset when KTUtils and the scenes are
        // set up.
        KTUtils.Reset();
        Scenes.Setup();
    }

    // ---- the jobs ----

    [Fact]
    public void GoalTextShowsWhileLoadingThenTheClockCountsDownFromTheMissionTime()
    {
        StartRound(missions: true, environment: 1, mission: 1);
        Frames(0.5f);
        // Mission 1's goal is two trees: the Trees at z 106 and 114.
        Assert.Equal("Loading...\n Find 2 Trees to Unlock\n Next Mission", Label("LoadingLabel").text);
        // 01:10 is the mission's 70 seconds.
        Assert.Equal("Time: 01:10", Label("TimeLabel").text);
        Frames(6.4f); // the phone's loading delay holds the clock
        Assert.True(Label("LoadingLabel").gameObject.activeSelf);
        Assert.Equal("Time: 01:10", Label("TimeLabel").text);
        // At 9.5 s in total the label is gone and the clock reads 01:07, so the count started
        // somewhere between 6.9 s and 9.5 s.
        Frames(2.6f);
        Assert.False(Label("LoadingLabel").gameObject.activeSelf);
        Assert.Equal("Time: 01:07", Label("TimeLabel").text);
    }

    [Fact]
    public void GoatWalksRunsStopsAndJumpsBackOntoTheGround()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        GoatController goat = GoatController.SharedController();
        Frames(7.5f);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);

        float z = goat.transform.position.z;
        // A 0.4 stick walks about 6 units per second, so the goat moves 5.5 to 6.5 units in one
        // second.
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(1f);
        Assert.Equal(GoatController.GoatState.kGoatStateWalking, goat.State);
        Assert.InRange(goat.transform.position.z - z, 5.5f, 6.5f);

        z = goat.transform.position.z;
        // The full stick runs about 15 units per second.
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 1f), StickSpeed);
        Frames(1f);
        Assert.Equal(GoatController.GoatState.kGoatStateRunning, goat.State);
        Assert.InRange(goat.transform.position.z - z, 14f, 16f);

        // Let go, the ground's friction stops it.
        MovingJoystick.Send("On_JoystickMoveEnd", Vector2.zero, StickSpeed);
        // The state turns Idle as soon as the stick is released, but the body still slides; after
        // 3 s it is checked to stay put over one more second.
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);
        Frames(3f);
        z = goat.transform.position.z;
        Frames(1f);
        Assert.Equal(z, goat.transform.position.z);

        float y = goat.transform.position.y;
        // Press holds the key down for a single frame.
        Press(KeyCode.UpArrow);
        Frames(0.3f);
        Assert.Equal(GoatController.GoatState.kGoatStateJumpingUp, goat.State);
        Assert.True(goat.transform.position.y > y + 0.5f);
        // Half a second up, then down until it lands on the terrain, and there it stays.
        Frames(0.5f);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);
        Frames(2f);
        // Compared to 3 decimal places.
        Assert.Equal(y, goat.transform.position.y, 3);

        // A blast throws it up for 1.5 s; back on the ground it lies two seconds and gets up again.
        GameController.SharedController().PlayExplosion(new GameObject("Dynamite"));
        Assert.Equal(GoatController.GoatState.kGoatStateExploding, goat.State);
        Frames(1.6f);
        // Sets the goat just above the ground with no speed, so the landing does not depend on
        // where the blast threw it.
        goat.transform.position = new Vector3(100f, y + 0.5f, z);
        goat.rigidbody.velocity = Vector3.zero;
        Frames(0.5f);
        Assert.Equal(GoatController.GoatState.kGoatStateDeath, goat.State);
        Frames(2f);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);

        // EasyTouch's jump button does the same.
        Object.FindObjectOfType<GameController>().SendMessage("On_ButtonDown", "JumpButton");
        Assert.Equal(GoatController.GoatState.kGoatStateJumpingUp, goat.State);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HittingNamedPropsScoresWithThePlusLabel()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        Frames(7.5f);
        UILabel bonus = Label("BonusLabel");

        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(1f);
        Assert.True(bonus.gameObject.activeSelf);
        // At 6 units per second from z 100, the goat reaches the Tree at 106 within the first
        // second.
        Assert.Equal("Tree +10", bonus.text);
        Assert.Equal("Score: 10", Label("ScoreLabel").text);
        Frames(0.7f);
        // 0.7 s later it is near z 110, the Barrel, which adds 1 to make 11.
        Assert.Equal("Barrel +1", bonus.text);
        Assert.Equal("Score: 11", Label("ScoreLabel").text);

        // The man is a trigger: walking into him scores.
        GoatController.SharedController().transform.position = new Vector3(96f, 1f, 116f);
        Frames(0.5f);
        Assert.Equal("Man +15", bonus.text);
        Assert.Equal("Score: 26", Label("ScoreLabel").text);
        MovingJoystick.Send("On_JoystickMoveEnd", Vector2.zero, StickSpeed);
        Frames(1.2f);
        Assert.False(bonus.gameObject.activeSelf);
    }

    [Fact]
    public void BombsAreLimitedToFiveAndExplodeAfterTheirCountdown()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        // Its start position is kept so the barrel can be put back after every blast.
        GameObject barrel = GameObject.Find("Barrel_01");
        Vector3 stand = barrel.transform.position;
        Frames(0.5f);
        UILabel counting = Label("CountingLabel");

        for (int i = 0; i < 5; i++)
        {
            Press(KeyCode.B);
            Assert.Equal("5", counting.text);
            // A second press while a bomb is counting down still leaves only one bomb.
            Press(KeyCode.B);
            GoatBombScript bomb = Assert.Single(Object.FindObjectsOfType<GoatBombScript>());
            Frames(1.5f);
            Assert.Equal("4", counting.text);
            // At 5.1 s after the press the count is blank and the blast is showing, yet the barrel
            // is only pushed along +z some time in the next 1.2 s.
            Frames(3.6f);
            Assert.Equal("", counting.text);
            Assert.True(bomb.effect.activeSelf);
            Assert.Equal(0f, barrel.rigidbody.velocity.z);
            Frames(1.2f);
            Assert.True(barrel.rigidbody.velocity.z > 0f);
            Frames(0.5f);
            Assert.Empty(Object.FindObjectsOfType<GoatBombScript>());
            Assert.True(bomb.effect.activeSelf); // the blast outlives its bomb by a second
            Frames(2f);
            Assert.True(bomb.effect == null);
            // Puts the barrel back and stops it, so each of the five passes starts the same.
            barrel.rigidbody.velocity = Vector3.zero;
            barrel.transform.position = stand;
        }

        // A sixth bomb is refused with a message that clears within 1.1 s.
        Press(KeyCode.B);
        Assert.Equal("Sorry, you only get\n 5 per round", counting.text);
        Assert.Empty(Object.FindObjectsOfType<GoatBombScript>());
        Frames(1.1f);
        Assert.Equal("", counting.text);
    }

    [Fact]
    public void MissionTargetsCountAndCompletingOneUnlocksTheNextMissionThenTheNextLocation()
    {
        StartRound(missions: true, environment: 1, mission: 1);
        Frames(7.5f);
        UILabel coins = Label("CoinLabel");
        Assert.Equal("0/2", coins.text);
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        // Walking at 0.4 reaches the first Tree (z 106) after about a second and the second Tree
        // (z 114) after about 1.5 s more.
        Frames(1f);
        Assert.Equal("1/2", coins.text);
        Assert.False(KTUtils.IsMissionUnlocked(false, 2, 1));
        Frames(1.5f);
        Assert.Equal("2/2", coins.text);
        Assert.Equal("Mission Complete", Label("CheerLabel").text);
        Assert.True(Label("CheerLabel").gameObject.activeSelf);
        Assert.True(KTUtils.IsMissionUnlocked(false, 2, 1));
        Assert.False(KTUtils.IsMissionUnlocked(false, 3, 1));

        SceneManager.Load("MissionSelectScene");
        Frames(0.1f);
        // Mission buttons are children of "Missions" in mission order, so mission 1 is child 0.
        Assert.True(MissionButton(1).transform.Find("Tick").gameObject.activeSelf);
        Assert.False(MissionButton(2).transform.Find("Tick").gameObject.activeSelf);

        // The 8th mission (four trains) unlocks the next location instead.
        KTUtils.MissionNumber = 8;
        SceneManager.Load("GamePlayScene");
        // Checked before the trains exist, so the unlock comes from this round.
        Assert.False(KTUtils.IsEnvironmentUnlocked(2, true));
        // Trains at x 130, 160, 190 and 220, made after the scene is loaded.
        for (int i = 0; i < 4; i++) Train(130f + 30f * i);
        Frames(7.5f);
        Assert.Equal("4/4", Label("CoinLabel").text);
        Assert.True(KTUtils.IsEnvironmentUnlocked(2, true));
        // Completing mission 8 does not unlock a mission 9.
        Assert.False(KTUtils.IsMissionUnlocked(false, 9, 1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AtTimeOutTheGoatBecomesARagdollAndANewHighScoreIsCheered()
    {
        StartRound(missions: true, environment: 1, mission: 1);
        Frames(7.5f);
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(1f);
        MovingJoystick.Send("On_JoystickMoveEnd", Vector2.zero, StickSpeed);
        // 7.5 + 1 + 68 = 76.5 s in, the 70 s clock has not yet run out; one second later it has.
        Frames(68f);
        Assert.Equal("Score: 10", Label("ScoreLabel").text);
        Assert.False(Label("MsgLabel").gameObject.activeSelf);

        Frames(1f);
        GoatController goat = GoatController.SharedController();
        Assert.Equal("Dinosour is Tired, Please Restart", Label("MsgLabel").text);
        Assert.True(Label("MsgLabel").gameObject.activeSelf);
        Assert.Equal(GoatController.GoatState.kGoatStateDeath, goat.State);
        Assert.True(goat.ragdoll.activeSelf);
        Assert.False(goat.model.activeSelf);
        Assert.Null(goat.GetComponent<Rigidbody>());
        Assert.Null(Camera.main.transform.parent);
        Assert.True(Label("CheerLabel").gameObject.activeSelf);
        Assert.Equal("New High Score!", Label("CheerLabel").text);
        Assert.Equal(10, KTUtils.GetHighScore());
        Assert.Equal(10, KTUtils.GetEnvironmentHighestScore(1));

        // A lower score next round is no new best, and the best stays.
        SceneManager.Load("GamePlayScene");
        Frames(78f);
        Assert.True(Label("MsgLabel").gameObject.activeSelf);
        Assert.False(Label("CheerLabel").gameObject.activeSelf);
        Assert.Equal(10, KTUtils.GetEnvironmentHighestScore(1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A train on the goat's line, driving at it along -X.
    static void Train(float x)
    {
        // The name is "Train_0" followed by x, for example "Train_0130".
        var train = new GameObject("Train_0" + x);
        train.transform.position = new Vector3(x, 1f, 100f);
        train.AddComponent<BoxCollider>();
        // Without gravity the train stays at y 1 on the goat's line.
        train.AddComponent<Rigidbody>().useGravity = false;
        train.AddComponent<VehicleScript>();
    }

    // ---- driving the round ----

    static void StartRound(bool missions, int environment, int mission)
    {
        KTUtils.IsMissonsGame = missions;
        KTUtils.EnvironmentNumber = environment;
        KTUtils.MissionNumber = mission;
        SceneManager.Load("GamePlayScene");
    }

    static UILabel Label(string name) { return GameObject.Find("UI Root").transform.Find(name).GetComponent<UILabel>(); }

    static Button MissionButton(int mission)
    {
        return Object.FindObjectOfType<MissionSelectMenu>().transform.Find("Missions").GetChild(mission - 1).GetComponent<Button>();
    }

    static void Press(KeyCode key)
    {
        Input.PressKey(key);
        // One frame of 1/30 s lets the scripts see the key go down.
        Frames(1f / 30f);
    }
}
