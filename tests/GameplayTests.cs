using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>A round of GamePlayScene (issue 3): GameController and GoatController built as the scene holds them.</summary>
public class GameplayTests : EngineTest
{
    static readonly Vector2 StickSpeed = new Vector2(90f, 10f);

    public GameplayTests()
    {
        KTUtils.Reset();
        SceneManager.SceneBuilder = BuildScene;
        Resources.AddPrefab("LoadingCanvas", () => new GameObject("LoadingCanvas", typeof(LoadingCanvas)));
    }

    // ---- the jobs ----

    [Fact]
    public void ClockCountsDownFromTheMissionTimeAsMinutesAndSeconds()
    {
        StartRound(missions: true, environment: 1, mission: 1);
        Frames(0.5f);
        Assert.Equal("Loading...\n Find 2 Trees to Unlock\n Next Mission", Label("LoadingLabel").text);
        Assert.Equal("Time: 02:04", Label("TimeLabel").text);
        Frames(2f);
        Assert.Equal("Time: 02:02", Label("TimeLabel").text);
        Frames(3f);
        Assert.Equal("Time: 01:59", Label("TimeLabel").text);
    }

    [Fact]
    public void GoatWalksRunsAndJumpsByJoystickAndKeys()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        GoatController goat = GoatController.SharedController();
        Frames(1.2f);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);

        float z = goat.transform.position.z;
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(1f);
        Assert.Equal(GoatController.GoatState.kGoatStateWalking, goat.State);
        Assert.InRange(goat.transform.position.z - z, 5.5f, 6.5f);

        z = goat.transform.position.z;
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 1f), StickSpeed);
        Frames(1f);
        Assert.Equal(GoatController.GoatState.kGoatStateRunning, goat.State);
        Assert.InRange(goat.transform.position.z - z, 14f, 16f);

        MovingJoystick.Send("On_JoystickMoveEnd", Vector2.zero, StickSpeed);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);

        float y = goat.transform.position.y;
        Press(KeyCode.UpArrow);
        Frames(0.3f);
        Assert.Equal(GoatController.GoatState.kGoatStateJumpingUp, goat.State);
        Assert.True(goat.transform.position.y > y + 0.5f);
        // Half a second up, then down until it lands on the terrain.
        Frames(0.5f);
        Assert.Equal(GoatController.GoatState.kGoatStateIdle, goat.State);
        Assert.True(goat.transform.position.y <= y);

        // EasyTouch's jump button does the same.
        Object.FindObjectOfType<GameController>().SendMessage("On_ButtonDown", "JumpButton");
        Assert.Equal(GoatController.GoatState.kGoatStateJumpingUp, goat.State);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void HittingNamedPropsScoresWithThePlusLabel()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        Prop<ObjectScript>("Tree_01", 100f, 103f);
        Prop<ObjectScript>("Barrel_02", 100f, 107f);
        Frames(1.2f);
        UILabel bonus = Label("BonusLabel");

        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(0.5f);
        Assert.True(bonus.gameObject.activeSelf);
        Assert.Equal("Tree +10", bonus.text);
        Assert.Equal("Score: 10", Label("ScoreLabel").text);
        Frames(1.2f);
        Assert.Equal("Barrel +1", bonus.text);
        Assert.Equal("Score: 11", Label("ScoreLabel").text);
        Frames(1.2f);
        Assert.False(bonus.gameObject.activeSelf);
    }

    [Fact]
    public void BombsAreLimitedToFiveAndExplodeAfterTheirCountdown()
    {
        StartRound(missions: false, environment: 1, mission: 0);
        GameObject barrel = Prop<ObjectScript>("Barrel_01", 100f, 103f);
        Frames(0.5f);
        UILabel counting = Label("CountingLabel");

        for (int i = 0; i < 5; i++)
        {
            Press(KeyCode.B);
            Assert.Equal("5", counting.text);
            Press(KeyCode.B);
            GoatBombScript bomb = Assert.Single(Object.FindObjectsOfType<GoatBombScript>());
            Frames(1.5f);
            Assert.Equal("4", counting.text);
            Frames(3.6f);
            Assert.Equal("", counting.text);
            Assert.True(bomb.effect.activeSelf);
            Assert.Equal(0f, barrel.rigidbody.velocity.z);
            Frames(1.2f);
            Assert.True(barrel.rigidbody.velocity.z > 0f);
            Frames(0.5f);
            Assert.Empty(Object.FindObjectsOfType<GoatBombScript>());
            Frames(2f);
            barrel.rigidbody.velocity = Vector3.zero;
            barrel.transform.position = new Vector3(100f, 0.5f, 103f);
        }

        Press(KeyCode.B);
        Assert.Equal("Sorry, you only get\n 5 per round", counting.text);
        Assert.Empty(Object.FindObjectsOfType<GoatBombScript>());
        Frames(1.1f);
        Assert.Equal("", counting.text);
    }

    [Fact]
    public void MissionTargetsCountAndCompletingOneUnlocksTheNextMissionThenTheNextLocation()
    {
        KTUtils.IsMissonsGame = true;
        KTUtils.EnvironmentNumber = 1;
        SceneManager.Load("MissionSelectScene");
        Frames(0.1f);
        Assert.False(MissionButton(1).transform.Find("Tick").gameObject.activeSelf);
        Assert.True(MissionButton(1).Press());
        Frames(5f);
        Assert.Equal("GamePlayScene", SceneManager.GetActiveScene().name);

        UILabel coins = Label("CoinLabel");
        Assert.Equal("0/2", coins.text);
        Prop<ObjectScript>("Tree_01", 100f, 100.5f);
        Prop<ObjectScript>("Barrel_01", 100f, 103f);
        Prop<ObjectScript>("Tree_02", 100f, 105f);
        Frames(1.2f);
        Assert.Equal("1/2", coins.text);
        Assert.False(KTUtils.IsMissionUnlocked(false, 2, 1));
        MovingJoystick.Send("On_JoystickMove", new Vector2(0f, 0.4f), StickSpeed);
        Frames(1f);
        Assert.Equal("2/2", coins.text);
        Assert.Equal("Mission Complete", Label("CheerLabel").text);
        Assert.True(Label("CheerLabel").gameObject.activeSelf);
        Assert.True(KTUtils.IsMissionUnlocked(false, 2, 1));
        Assert.False(KTUtils.IsMissionUnlocked(false, 3, 1));

        SceneManager.Load("MissionSelectScene");
        Frames(0.1f);
        Assert.True(MissionButton(1).transform.Find("Tick").gameObject.activeSelf);
        Assert.False(MissionButton(2).transform.Find("Tick").gameObject.activeSelf);

        // The 8th mission (trains) unlocks the next location instead.
        KTUtils.MissionNumber = 8;
        SceneManager.Load("GamePlayScene");
        Assert.False(KTUtils.IsEnvironmentUnlocked(2, true));
        Prop<VehicleScript>("Train_01", 130f, 100f);
        Frames(1.5f);
        Assert.Equal("1/1", Label("CoinLabel").text);
        Assert.True(KTUtils.IsEnvironmentUnlocked(2, true));
        Assert.False(KTUtils.IsMissionUnlocked(false, 9, 1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AtTimeOutTheGoatBecomesARagdollAndANewHighScoreIsKept()
    {
        StartRound(missions: true, environment: 1, mission: 2);
        Prop<ObjectScript>("Pipe_01", 100f, 100.5f);
        Frames(2.9f);
        Assert.Equal("Score: 5", Label("ScoreLabel").text);
        Assert.False(Label("MsgLabel").gameObject.activeSelf);

        Frames(0.2f);
        GoatController goat = GoatController.SharedController();
        Assert.Equal("Dinosour is Tired, Please Restart", Label("MsgLabel").text);
        Assert.True(Label("MsgLabel").gameObject.activeSelf);
        Assert.Equal(GoatController.GoatState.kGoatStateDeath, goat.State);
        Assert.True(goat.ragdoll.activeSelf);
        Assert.False(goat.model.activeSelf);
        Assert.Null(goat.GetComponent<Rigidbody>());
        Assert.Null(Camera.main.transform.parent);
        Assert.True(Label("CheerLabel").gameObject.activeSelf);
        Assert.Equal(5, KTUtils.GetHighScore());
        Assert.Equal(5, KTUtils.GetEnvironmentHighestScore(1));

        // A lower score next round is no new best, and the best stays.
        SceneManager.Load("GamePlayScene");
        Frames(3.1f);
        Assert.True(Label("MsgLabel").gameObject.activeSelf);
        Assert.False(Label("CheerLabel").gameObject.activeSelf);
        Assert.Equal(5, KTUtils.GetEnvironmentHighestScore(1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- the scenes, as the host builds them ----

    static MissionsData.EnvironmentMissions[] Missions()
    {
        var city = new MissionInfo[8];
        for (int i = 0; i < city.Length; i++) city[i] = new MissionInfo { targetHitCount = 1, missionTime = 120f };
        city[0] = new MissionInfo { targetHitCount = 2, missionTime = 125f };
        city[1] = new MissionInfo { targetHitCount = 3, missionTime = 3f };
        return new[] { new MissionsData.EnvironmentMissions { missions = city } };
    }

    void BuildScene(string scene)
    {
        var data = new GameObject("MissionsData").AddComponent<MissionsData>();
        Set(data, "environments", Missions());
        if (scene == "MissionSelectScene")
        {
            var canvas = new GameObject("Canvas", typeof(Canvas));
            var menu = canvas.AddComponent<MissionSelectMenu>();
            var parent = new GameObject("Missions");
            parent.transform.SetParent(canvas.transform, false);
            Set(menu, "missionsData", data);
            Set(menu, "buttonsParentTransform", parent.transform);
            Set(menu, "missionSelectButtonPrefab", Resources.AddPrefab("MissionSelectButton", () =>
            {
                var go = new GameObject("MissionSelectButton");
                var button = go.AddComponent<MissionSelectButton>();
                Set(button, "tickImage", Child(go, "Tick").AddComponent<Image>());
                Set(button, "iconImage", Child(go, "Icon").AddComponent<Image>());
                Set(button, "counterText", Child(go, "Counter").AddComponent<Text>());
                return go;
            }).GetComponent<MissionSelectButton>());
            return;
        }
        if (scene != "GamePlayScene") return;

        // Objects whose Awake reads their serialized fields are filled while inactive, as a scene file loads them.
        var waking = new List<GameObject>();

        GameObject sound = new GameObject("SoundManager");
        sound.SetActive(false);
        waking.Add(sound);
        var sounds = sound.AddComponent<SoundManager>();
        foreach (string source in new[] { "backgroundSource", "musicSource", "effectsSource", "hitSource", "countDownSource", "effects2Source", "missionCompleteSource" })
            Set(sounds, source, sound.AddComponent<AudioSource>());
        sounds.backgroundMusics = new AudioClip[4];
        sounds.goatSounds = sounds.explosionSounds = sounds.audienceSounds = new AudioClip[1];

        GameObject terrain = new GameObject("Terrain");
        terrain.tag = "TerrainTag";
        var ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(250f, -0.5f, 250f);
        ground.size = new Vector3(500f, 1f, 500f);

        GameObject hud = new GameObject("UI Root");
        var game = new GameObject("GameController").AddComponent<GameController>();
        game.scoreLabel = HudLabel(hud, "ScoreLabel");
        game.timeLabel = HudLabel(hud, "TimeLabel");
        game.msgLabel = HudLabel(hud, "MsgLabel");
        game.bonusLabel = HudLabel(hud, "BonusLabel");
        game.cheerLabel = HudLabel(hud, "CheerLabel");
        game.loadingLabel = HudLabel(hud, "LoadingLabel");
        game.countingLabel = HudLabel(hud, "CountingLabel");
        game.coinsSprite = Child(hud, "CoinsSprite");
        game.explosionEffect = new GameObject("ExplosionEffect");
        game.goatBomb = Resources.AddPrefab("GoatBomb", () =>
        {
            var bomb = new GameObject("GoatBomb", typeof(BoxCollider));
            bomb.AddComponent<GoatBombScript>().effect = Child(bomb, "BombExplosion");
            return bomb;
        });

        GameObject goatObject = new GameObject("Goat");
        goatObject.SetActive(false);
        waking.Add(goatObject);
        goatObject.tag = "Player";
        goatObject.transform.position = new Vector3(100f, 0.95f, 100f);
        // No collision response here, so the ground's hold is the goat's lack of gravity.
        goatObject.AddComponent<Rigidbody>().useGravity = false;
        goatObject.AddComponent<CapsuleCollider>();
        var goat = goatObject.AddComponent<GoatController>();
        goat.model = Child(goatObject, "Model");
        var clips = goat.model.AddComponent<Animation>();
        foreach (string clip in new[] { "attack", "idle", "run", "turnLeft", "turnRight", "explode", "angry", "howl", "walk" })
            clips.AddClip(new AnimationClip { length = 1f }, clip);
        goat.ragdoll = Child(goatObject, "Ragdoll");
        goat.ragdollBack = Child(goat.ragdoll, "Back");
        goat.ragdollBack.AddComponent<Rigidbody>();
        goat.ragdollBack.AddComponent<BoxCollider>();
        goat.ragdoll.SetActive(false);
        goat.lightEffect = Child(goatObject, "LightEffect");
        goat.effects = Enumerable.Range(0, 6).Select(i => Child(goatObject, "Effect" + i)).ToArray();
        goat.coinLabel = HudLabel(hud, "CoinLabel");
        GameObject camera = Child(goatObject, "Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScript>();
        camera.transform.localPosition = new Vector3(0f, 3f, -6f);

        foreach (GameObject go in waking) go.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static UILabel HudLabel(GameObject hud, string name) { return Child(hud, name).AddComponent<UILabel>(); }

    // A named prop standing on the ground (no collision response here, so it has no gravity either).
    static GameObject Prop<T>(string name, float x, float z) where T : MonoBehaviour
    {
        var prop = new GameObject(name);
        prop.transform.position = new Vector3(x, 0.5f, z);
        prop.AddComponent<BoxCollider>();
        prop.AddComponent<Rigidbody>().useGravity = false;
        prop.AddComponent<T>();
        return prop;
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
        Frames(1f / 30f);
        Input.ReleaseKey(key);
    }
}
