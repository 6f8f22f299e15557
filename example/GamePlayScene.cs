// The example host's GamePlayScene: what the round's scene file would hold (the HUD labels, the
// GameController and its bomb prefab, the goat with its model, ragdoll and camera, the terrain, the
// SoundManager, the mission data and a few named props of each kind).
using System.Linq;
using UnityEngine;

static partial class Scenes
{
    /// <summary>The joystick's speed per axis: turn rate (degrees a second) and forward speed.</summary>
    public static readonly Vector2 JoystickSpeed = new Vector2(90, 10);

    static void GamePlay()
    {
        Missions();

        SoundManager sounds = New<SoundManager>("SoundManager");
        foreach (string source in new[] { "backgroundSource", "musicSource", "effectsSource", "hitSource", "countDownSource", "effects2Source", "missionCompleteSource" })
            Set(sounds, source, sounds.gameObject.AddComponent<AudioSource>());
        sounds.backgroundMusics = Enumerable.Range(1, 4).Select(i => Sound("Music" + i)).ToArray();
        sounds.goatSounds = new[] { Sound("Goat") };
        sounds.explosionSounds = new[] { Sound("Explosion") };
        sounds.audienceSounds = new[] { Sound("Audience") };
        sounds.cheerSound = Sound("Cheer");

        GameObject terrain = New("Terrain");
        terrain.tag = "TerrainTag";
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(250, -0.5f, 250);
        ground.size = new Vector3(500, 1, 500);

        Transform hud = New("UI Root").transform;
        GameController game = New<GameController>("GameController");
        game.scoreLabel = Label("ScoreLabel", hud);
        game.timeLabel = Label("TimeLabel", hud);
        game.msgLabel = Label("MsgLabel", hud);
        game.bonusLabel = Label("BonusLabel", hud);
        game.cheerLabel = Label("CheerLabel", hud);
        game.cheerLabel.text = "New High Score!";
        game.loadingLabel = Label("LoadingLabel", hud);
        game.countingLabel = Label("CountingLabel", hud);
        game.coinsSprite = New("CoinsSprite", hud);
        game.explosionEffect = New("ExplosionEffect", game.transform);
        game.goatBomb = Prefab<GoatBombScript>("GoatBomb", bomb =>
        {
            bomb.gameObject.AddComponent<BoxCollider>();
            bomb.effect = New("BombExplosion", bomb.transform);
        }).gameObject;
        // EasyTouch's on-screen buttons and the NGUI buttons that TapHandler routes by name.
        New("JumpButton", hud);
        New("BombButton", hud);
        New<TapHandler>("HomeButton", hud);
        New<TapHandler>("RestartButton", hud);

        GameObject goatObject = New("Goat");
        goatObject.tag = "Player";
        goatObject.transform.position = new Vector3(100, 0.95f, 100);
        // Heavy enough that the jump's upward force lifts it about a metre before its fall.
        goatObject.AddComponent<Rigidbody>().mass = 40;
        goatObject.AddComponent<CapsuleCollider>();
        GoatController goat = goatObject.AddComponent<GoatController>();
        goat.model = New("Model", goatObject.transform);
        Animation clips = goat.model.AddComponent<Animation>();
        foreach (string clip in new[] { "attack", "idle", "run", "turnLeft", "turnRight", "explode", "angry", "howl", "walk" })
            clips.AddClip(new AnimationClip { name = clip, length = 1 }, clip);
        goat.ragdoll = New("Ragdoll", goatObject.transform);
        goat.ragdollBack = New("Back", goat.ragdoll.transform);
        goat.ragdollBack.AddComponent<Rigidbody>().useGravity = false;
        goat.ragdollBack.AddComponent<BoxCollider>();
        goat.ragdoll.SetActive(false);
        goat.lightEffect = New("LightEffect", goatObject.transform);
        goat.effects = new[] { "Tree", "Corn", "Streetlight", "Car", "Trash", "Mailbox" }.Select(e => New(e + "Effect", goatObject.transform)).ToArray();
        goat.coinLabel = Label("CoinLabel", hud);
        GameObject camera = New("Main Camera", goatObject.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScript>();
        camera.transform.localPosition = new Vector3(0, 3, -6);

        // Props ahead of the goat, scored by their names.
        Prop<ObjectScript>("Tree_01", 100, 106);
        Prop<ObjectScript>("Barrel_01", 100, 110);
        Prop<ObjectScript>("Tree_02", 100, 114);
        Prop<ObjectScript>("Streetlight_01", 104, 118);
        GameObject manObject = Prop<HumanScript>("Man_01", 96, 118);
        manObject.collider.isTrigger = true;
        Animation man = manObject.AddComponent<Animation>();
        man.clip = new AnimationClip { name = "idle", length = 1 };
        man.AddClip(man.clip, "idle");
        Prop<VehicleScript>("Car_01", 300, 300);
    }

    static UILabel Label(string name, Transform hud) { return New<UILabel>(name, hud); }

    static GameObject Prop<T>(string name, float x, float z) where T : MonoBehaviour
    {
        GameObject prop = New(name);
        prop.transform.position = new Vector3(x, 0.5f, z);
        prop.AddComponent<BoxCollider>();
        prop.AddComponent<Rigidbody>().useGravity = false;
        prop.AddComponent<T>();
        return prop;
    }
}
