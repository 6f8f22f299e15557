/*
 * Tests of the hunting game, each driven by Play, which resets the engine loop and the game's
 * statics and registers its assets in Resources. Play then builds the player, camera and weapon
 * hierarchy and the named scene objects, adds Main and runs one frame. Each test then feeds
 * Input.touches through Touch, Tap or Walk, advances time with Frames and asserts on the game's
 * static state. Assets and the first FreshStatics snapshot are taken once and kept in statics for
 * every later test. Dispose puts back the gravity and layer names that Play and the game change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The hunting game around Main: its helpers, levels, batches, damage, weapons and bullets.</summary>
public class HuntingTests : EngineTest, IDisposable
{
    // The game turns the physics gravity toward the planet's centre, and the scene names its layers;
    // other tests expect both as they were.
    readonly Vector3 gravity = Physics.gravity;
    /// <summary>
    /// Cloned, so Play's later writes into LayerMask.layerNames leave this saved copy as it was.
    /// </summary>
    readonly string[] layerNames = (string[])LayerMask.layerNames.Clone();

    /// <summary>
    /// Hides the base Dispose with new; it restores the global engine settings first and then lets
    /// the base class do its own teardown.
    /// </summary>
    public new void Dispose()
    {
        Physics.gravity = gravity;
        // Copies back into the live array rather than replacing it, because Play also writes into
        // that same array in place.
        Array.Copy(layerNames, LayerMask.layerNames, layerNames.Length);
        base.Dispose();
    }

    // ---- the scene as its file would hold it ----

    // The game keeps its state in statics; each test starts them as a fresh run of the program would.
    static readonly string[] StaticTypes = ("Main Interface InterfaceHelpers Creatures TerrainObject Trees Bushes Stones Grass Sky Birds CharacterMovement CharacterLook " +
        "CharacterDamage CharacterDamageArrow CharacterDamageIndicator TouchJoystick TouchControllerVisualArrows Music Ads Layers Settings RedScreen FadeScreen " +
        "Invisibility CinematicCamera CameraControl CameraShake").Split(' ');

    /// <summary>
    /// Maps each static, non-constant field of the listed types to the value it held when first
    /// read; it stays null until the first FreshStatics call.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// Restores every field in the snapshot: reference values get a new instance of the same type
    /// made by its parameterless constructor, while nulls, strings and value types are set back as
    /// they are.
    /// </summary>
    static void FreshStatics()
    {
        // The snapshot is taken only on the first call, so whatever the statics held then is what
        // every later test starts from.
        if (initialStatics == null)
            initialStatics = StaticTypes.Select(n => typeof(Main).Assembly.GetType(n))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
        // Their starting values are empty lists and batches, made anew; the rest are plain values.
        foreach (var (f, v) in initialStatics)
            f.SetValue(null, v == null || v is string || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType()));
    }

    /// <summary>
    /// Unity's bool conversion on parent leaves a null parent out, so the object stays at the scene
    /// root; with worldPositionStays false, a child keeps an identity local transform.
    /// </summary>
    static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    // Finds or makes each object along the path; new ones are spread a little so bones give a creature a body.
    static Transform Path(Transform t, string path)
    {
        // Each segment between slashes is one level down, so "Lod_0/Bone01/Bone12" reaches three
        // levels below t.
        foreach (string n in path.Split('/'))
        {
            // A name without a slash is looked up among the direct children of t only.
            Transform c = t.Find(n);
            if (c == null)
            {
                c = new GameObject(n).transform;
                // Offsets by how many children t already has. The first child gets x 0, the second
                // (count 1, odd) gets x -1 and the third (count 2, even) gets x 1, all at y 0.3
                // and z 0.1. SetParent with false keeps this as the local position.
                c.localPosition = new Vector3(t.childCount == 0 ? 0 : t.childCount % 2 == 0 ? 1 : -1, 0.3f, 0.1f);
                c.SetParent(t, false);
            }
            // Descends, so the next segment is looked up under the child just found or made.
            t = c;
        }
        return t;
    }

    /// <summary>
    /// bulletPrefab also tells Assets whether registration has already run.
    /// </summary>
    static GameObject bulletPrefab, grenadePrefab;

    // The project's assets the code loads from Resources (blank stand-ins for the art).
    static void Assets()
    {
        // Resources keeps its entries across tests, so registration runs once per process.
        if (bulletPrefab) return;
        foreach (string m in "PauseButton ContinueButton AimButton FireButton ReloadButton ChangeWeaponButton CreaturesKilled LevelNumberBackground CreaturesKilledTextBackground Arrow Arrow2 Indicator RedScreen FadeScreen".Split(' '))
            Resources.Add("Materials/Interface/" + m, new Material(Shader.Find("Interface")));
        // 22050 samples of one channel at 44100 Hz make each clip half a second long.
        Resources.Add("Sounds/InvisibilityFadeIn", AudioClip.Create("In", 22050, 1, 44100, false));
        Resources.Add("Sounds/InvisibilityFadeOut", AudioClip.Create("Out", 22050, 1, 44100, false));
        // Each AddPrefab entry is a factory that builds a fresh object, so every load of the path
        // gets the object as defined here.
        Resources.AddPrefab("Prefabs/Text", () =>
        {
            var g = new GameObject("Text");
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Text"));
            g.AddComponent<TextMesh>();
            Mesh quad = Helpers.InstantiatePlaneMesh(1, 1, 1, 1, false);
            Helpers.RotateMesh(quad, Quaternion.Euler(-90, 0, 180));
            g.AddComponent<MeshFilter>().sharedMesh = quad;
            return g;
        });
        Resources.AddPrefab("Prefabs/Controls", () =>
        {
            var g = new GameObject("Controls");
            // Two joysticks split the viewport in halves. Movement covers x 0 to 0.5 and rotation
            // covers x 0.5 to 1, both at full height. Walk's touch at x 0.25 therefore falls on
            // the movement joystick.
            foreach (var (n, x) in new[] { ("CharacterMovement", 0f), ("CharacterRotation", 0.5f) })
            {
                var j = Go(n, g.transform).AddComponent<TouchJoystick>();
                j.rangeMin = new Vector2(x, 0);
                j.rangeMax = new Vector2(x + 0.5f, 1);
                j.Size = 0.2f;
            }
            return g;
        });
        Resources.AddPrefab("Prefabs/Sky", () =>
        {
            var g = new GameObject("Sky");
            Go("Sun", g.transform).AddComponent<Light>();
            Go("Skybox", g.transform).AddComponent<MeshRenderer>();
            return g;
        });
        Resources.AddPrefab("Prefabs/Particles/Pollen", () => new GameObject("Pollen"));
        Resources.AddPrefab("Prefabs/Particles/Birds", () => new GameObject("Birds"));

        // Shared path prefixes. Each creature's bones string is a list of such paths separated by
        // ';', and each path is made under Lod_0 by Creature.
        string a = "Bone01/Bone38/Bone02/", c = "Main/group17/joint12/", s = c + "joint13/joint14/joint15/", t = "joint1/joint2/joint3/joint4/";
        // ank is used for both the Ankylosaurus and the Stegosaurus.
        string ank = "nurbsCircle1/bezier8/bezier9/bezier7/bezier6/bezier5/bezier4/bezier3;joint1/joint16/joint25;joint1/joint16/joint8;joint1/joint16/joint17/joint18/joint12;joint1/joint16/joint17/joint18/joint29";
        string carn = $"{s}joint16/joint17/joint18;{s}joint7;{s}joint30;{c}joint32/joint1;{c}joint32/joint31";
        string r = "CATRigRibcage001/", rs = r + "CATRigSpineCATRigSpine1/CATRigSpine2/CATRigSpine3 1/CATRigSpine4 1/CATRigSpine5 1/CATRigRibcage002/";
        string v = "Root/skeleton:pelvis/", vs = v + "skeleton:spine1/skeleton:spine2/skeleton:neck1/";
        Creature("Allosaurus", Creatures.CreatureTypes.Allosaurus, "allosaurus", $"{a}Bone03/Bone34/Bone04/Bone30;{a}Bone16;{a}Bone26;Bone01/Bone12;Bone01/Bone21");
        // The Carnotaurus, Spinosaurus and Tyrannosaurus share one bone layout and get no model,
        // so none of the three gets a MeshRenderer.
        Creature("Carnotaurus", Creatures.CreatureTypes.Carnotaurus, null, carn);
        Creature("Spinosaurus", Creatures.CreatureTypes.Spinosaurus, null, carn);
        Creature("Tyrannosaurus", Creatures.CreatureTypes.Tyrannosaurus, null, carn);
        Creature("Ankylosaurus", Creatures.CreatureTypes.Ankylosaurus, "Ankylosaurus", ank);
        Creature("Triceratops", Creatures.CreatureTypes.Triceratops, null, $"{t}joint27/joint5;{t}joint24/joint29;{t}joint24/joint18;joint1/joint23/joint25/joint28;joint1/joint23/joint13/joint14");
        Creature("Stegosaurus", Creatures.CreatureTypes.Stegosaurus, "stegosaurus_retopo_body", ank);
        Creature("Parasaurolophus", Creatures.CreatureTypes.Parasaurolophus, "parasaurolophus_exp4", $"{t}joint32/joint5/joint6/joint7/joint8/joint9;{t}joint31/joint30;{t}joint31/joint26;joint1/joint25/joint19;joint1/joint25/joint24");
        Creature("Apatosaurus", Creatures.CreatureTypes.Apatosaurus, null, $"{rs}CATRigSpineCATRigSpine1 2/CATRigSpine2 2/CATRigSpine3 2/CATRigSpine4 2/CATRigSpine5 2/CATRigSpine6 1/CATRigSpine7 1/CATRigSpine8 1;{r}CATRigLLeg1;{r}CATRigRLeg1;{rs}CATRigLLeg1 1;{rs}CATRigRLeg1 1");
        Creature("Velociraptor", Creatures.CreatureTypes.Velociraptor, null, $"{vs}skeleton:neck2/skeleton:neck3/skeleton:head;{vs}skeleton:Larm;{vs}skeleton:Rarm;{v}skeleton:Lleg1/skeleton:Lleg2;{v}skeleton:Rleg1/skeleton:Rleg2");

        // Layer 12 is "Bullet" once Play writes its layer names from index 8 (Character 8, Terrain
        // 9, Interface 10, Weapon 11, Bullet 12, Creature 13).
        bulletPrefab = Resources.AddPrefab("Tests/Bullet", () => new GameObject("Bullet", typeof(Bullet)) { layer = 12 });
        // A grenade is a bare Rigidbody; the grenade test counts the "Grenade(Clone)" copies to
        // know how many were launched.
        grenadePrefab = Resources.AddPrefab("Tests/Grenade", () => new GameObject("Grenade", typeof(Rigidbody)));
        Resources.AddPrefab("Prefabs/Particles/Fire/SmallFire", () => new GameObject("SmallFire"));
    }

    // A creature prefab: the bones Creatures and CreatureUpdate walk under Lod_0, and its textured models.
    static void Creature(string name, Creatures.CreatureTypes type, string model, string bones)
    {
        Resources.AddPrefab("Prefabs/Creatures/" + name, () =>
        {
            // Layer 13 is "Creature" in the names Play writes.
            var g = new GameObject(name) { layer = 13 };
            // Kinematic, so physics moves the creature only through its transform.
            g.AddComponent<Rigidbody>().isKinematic = true;
            g.AddComponent<CapsuleCollider>();
            var u = g.AddComponent<CreatureUpdate>();
            u.CreatureType = type;
            u.AttacksIfNear = true;
            u.SmallDistance = 3;
            // Every bone path is created under Lod_0, which is where the game's creature code
            // walks them.
            foreach (string b in bones.Split(';')) Path(g.transform, "Lod_0/" + b);
            // Lod_1 always exists, even for creatures with no model.
            Path(g.transform, "Lod_1");
            // Only creatures given a model name get MeshRenderers, on the Lod_0 model, a
            // "<name>Lod0" object under Lod_1, and Lod_2.
            if (model != null)
                foreach (string m in new[] { "Lod_0/" + model, "Lod_1/" + name + "Lod0", "Lod_2" }) Path(g.transform, m).gameObject.AddComponent<MeshRenderer>();
            return g;
        });
    }

    /// <summary>
    /// Builds one weapon under parent with fixed stats that the weapon tests rely on: damage 8, 0.1
    /// s between shots, a 1 s reload, 5 bullets per clip and clips set to 3. It uses clips and
    /// aiming, and its projectile is the bullet prefab.
    /// </summary>
    static WeaponScript Weapon(Transform parent, string name)
    {
        GameObject go = Go(name, parent);
        var w = go.AddComponent<WeaponScript>();
        w.firePoint = Go("FirePoint", go.transform).transform;
        w.projectile = bulletPrefab.transform;
        w.damage = 8;
        w.fireRate = 0.1f;
        w.reloadTime = 1;
        w.UsesClips = w.UsesAim = true;
        w.bulletsPerClip = 5;
        w.clips = 3;
        w.Aim = new WeaponScript.AimVariables();
        w.ShotGun = new WeaponScript.shotGun();
        w.grenadeLauncher = new WeaponScript.GrenadeLauncher();
        w.machineGun = new WeaponScript.MachineGun { NoAimErrorAngle = 0 };
        w.cameraShakeParameters = new WeaponScript.CameraShakeParameters();
        // The Animation is read back from the model object that holds WeaponAnimation, and the
        // clips below are added to it.
        var anim = Go("Model", go.transform).AddComponent<WeaponAnimation>().GetComponent<Animation>();
        // Five named clips of 0.3 s each; the tests check that "Reload" and "TakeIn" are playing
        // at the right moments.
        foreach (string clip in "TakeIn TakeOut Fire Reload ReloadMiddle".Split(' ')) anim.AddClip(new AnimationClip { length = 0.3f }, clip);
        return w;
    }

    /// <summary>Builds the hunting scene (with saved kills and hints already seen, as given, and each weapon armed as given) and adds Main, whose Awake builds the world.</summary>
    static void Play(int kills = -1, bool hintsShown = true, Action<WeaponScript> arm = null)
    {
        // Resetting the loop comes first so nothing from an earlier test runs during the rebuild.
        EngineLoop.Reset();
        FreshStatics();
        Assets();
        // An empty touch array, so no finger from an earlier test is still down.
        Input.touches = new Touch[0];
        string[] layers = "Character Terrain Interface Weapon Bullet Creature Wood Grass Bush Rocks Stone Metal".Split(' ');
        // Fills layer indices 8 through 19 with the names the game's layers use.
        Array.Copy(layers, 0, LayerMask.layerNames, 8, layers.Length);
        // A negative kills value leaves the saved count as the PlayerPrefs already hold it.
        if (kills >= 0) PlayerPrefs.SetInt(Main.CreaturesKilledKey, kills);
        if (hintsShown) PlayerPrefs.SetInt(TouchControllerVisualArrows.WasShownKey, 1);

        var player = Go("FPSCharacter");
        player.layer = 8;
        player.AddComponent<SphereCollider>();
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<CharacterCollisionUpdate>();
        player.AddComponent<TouchBendingPlayerListener>();
        // Builds the chain FPSCharacter/LookY/LookX/MainCamera, with the weapon camera and its
        // Weapons object below it.
        GameObject cam = Go("MainCamera", Go("LookX", Go("LookY", player.transform).transform).transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject weaponCamera = Go("WeaponCamera", cam.transform);
        weaponCamera.AddComponent<Camera>().enabled = false;
        GameObject weapons = Go("Weapons", weaponCamera.transform);
        // Components added to an inactive object don't get Awake until it is activated. Keeping
        // Weapons inactive lets the list and arm finish configuring every weapon before the weapon
        // scripts start.
        weapons.SetActive(false);
        var wm = weapons.AddComponent<WeaponManager>();
        // -1 means no weapon has been taken up yet.
        wm.index = -1;
        // A weapon for each level: reaching a level takes up the weapon of that number.
        wm.allWeapons = Enumerable.Range(0, Settings.LevelsCount).Select(i => Weapon(weapons.transform, "Weapon" + i)).ToList();
        // arm runs on every weapon before activation, so the changes are in place when the weapons
        // start.
        if (arm != null) wm.allWeapons.ForEach(arm);
        weapons.SetActive(true);
        cam.AddComponent<CameraShake>();

        foreach (string n in "LocationBase Terrain Grass AcaciaCanopy".Split(' ')) Go(n);
        // LocationBase sits on +Y at the world radius, on the surface of the spherical world.
        GameObject.Find("LocationBase").transform.position = new Vector3(0, Settings.worldRadius, 0);
        Go("Helicopter").AddComponent<Rigidbody>();
        Transform stones = Go("Stones").transform;
        Go("Stone1", stones);
        Go("Stone2", stones);
        // The bush's bending collision starts disabled; the bush test enables it on one active
        // clone.
        Go("Lod_0", Go("Bush").transform).AddComponent<TouchBendingCollision>().enabled = false;
        Path(Go("GrassBatch").transform, "Lod_0/BranchBase").gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Grass"));
        Go("CharacterPositionPivot", Go("CharacterPositionPivotBase").transform);
        // Main is added last, after every object its Awake uses already exists.
        Go("Main").AddComponent<Main>();
        // Runs one frame of 1/30 s so Main's first update has run before the test continues.
        Frames(1 / 30f);
    }

    // A finger put down at one viewport point, held at another for the given time, then lifted.
    static void Touch(Vector2 from, Vector2 to, float seconds)
    {
        // Viewport coordinates are scaled to pixels; on a 1280 by 720 screen (0.25, 0.5) becomes
        // (320, 360).
        Input.touches = new[] { new Touch { fingerId = 1, position = new Vector2(from.x * Screen.width, from.y * Screen.height), phase = TouchPhase.Began } };
        Frames(1 / 30f);
        Input.touches = new[] { new Touch { fingerId = 1, position = new Vector2(to.x * Screen.width, to.y * Screen.height), phase = TouchPhase.Moved } };
        // The finger stays at the second point for the given time, and then the touch list is
        // emptied to lift it.
        Frames(seconds);
        Input.touches = new Touch[0];
        // The extra 0.1 s after lifting lets the game handle the release before the caller
        // asserts.
        Frames(0.1f);
    }

    /// <summary>
    /// Puts the finger down and lifts it at the button's own position.
    /// </summary>
    static void Tap(InterfaceHelpers.InterfaceButton b) { Touch(b.bPosition, b.bPosition, 0); }

    /// <summary>
    /// Starts in the movement joystick's half and drags up by a tenth of the screen height.
    /// </summary>
    static void Walk(float seconds) { Touch(new Vector2(0.25f, 0.5f), new Vector2(0.25f, 0.6f), seconds); }

    // ---- Main ----

    [Fact]
    public void Levels_FollowTheKillsSavedInPlayerPrefs()
    {
        // The levels' maximum kills: level 0 is reached at 2, level 1 at 6 and level 2 at 12.
        Assert.Equal(new[] { 2, 6, 12 }, new[] { 0, 1, 2 }.Select(Main.GetLevelMaxCreatureKills));
        Assert.Equal(240, Main.GetLevelMaxCreatureKills(Settings.LevelsCount - 1));

        // 240 saved kills equal the last level's maximum, and the game starts over at level 0 with
        // no kills.
        Play(kills: 240);
        Assert.Equal(0, Main.CreaturesKilled);
        Assert.Equal(0, Main.Level);

        // 5 saved kills lie between 2 and 6, which is level 1, shown to the player as "2".
        Play(kills: 5);
        Assert.Equal(1, Main.Level);
        // The interface planes, turned as their camera looks (+Z), show it their front, pictures left to right.
        Mesh plane = Interface.InterfacePlaneMesh;
        Assert.All(plane.normals, n => Assert.True(n.z < 0));
        Vector3[] v = plane.vertices;
        Vector2[] uv = plane.uv;
        // corner gives the index of the vertex whose uv is (u, 0), so the comparison tests a
        // bottom-left corner against a bottom-right one.
        Func<float, int> corner = u => Enumerable.Range(0, uv.Length).First(i => uv[i].x == u && uv[i].y == 0);
        Assert.True(v[corner(1)].x > v[corner(0)].x);
        Assert.Equal("2", Interface.LevelNumberTextPlane.tMesh.text);
        Tap(Interface.PauseContinueButton);
        // The sixth kill reaches level 1's maximum of 6, which saves the count and moves the game
        // to level 2.
        Main.CreaturesKilled++;
        Frames(0.1f);
        Assert.Equal(6, PlayerPrefs.GetInt(Main.CreaturesKilledKey));
        Assert.Equal(2, Main.Level);
        Assert.Equal("3", Interface.LevelNumberTextPlane.tMesh.text);
        Assert.Equal("0|6", Interface.CreaturesKilledTextPlane.tMesh.text);
        // The pause screen shows once the wait after a new level has passed.
        Frames(Settings.AfterLevelReceivedWaitTimePeriod + 0.1f);
        Assert.Equal(Interface.Screens.Pause, Interface.CurrentScreen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- Batches ----

    [Fact]
    public void Batches_StayAroundThePlayer_ThoseLeftBehindMovingAhead()
    {
        Play();
        Batches grass = Grass.GrassBatches;
        // The grass set is made of 29 batches.
        Assert.Equal(29, grass.BatchesEntities.Count);
        // Each batch sits on the sphere of the world radius, checked to one decimal place.
        Assert.All(grass.BatchesEntities, b => Assert.Equal(Settings.worldRadius, b.position.magnitude, 1));
        Assert.Contains(grass.BatchesEntities, b => (b.position - Main.t.position).magnitude < 1);
        Vector3 start = Main.ct.position;
        // The terrain batches are filled with stones of every variant the scene holds, in turn.
        Assert.Contains(TerrainObject.TerrainBatches.BatchesEntities.SelectMany(b => b.Cast<Transform>()), o => o.name == "Stone2(Clone)");

        Tap(Interface.PauseContinueButton);
        // 1.5 s after Continue before walking.
        Frames(1.5f);
        Walk(10);
        float walked = (Main.ct.position - start).magnitude;
        // Walking 10 s must cross more than four batch widths so some batches are left behind and
        // must move.
        Assert.True(walked > 4 * grass.BatchWidth, "walked " + walked);
        Assert.All(grass.BatchesEntities, b => Assert.True((b.position - Main.ct.position).magnitude < grass.k + 2 * grass.BatchWidth));
        var positions = grass.BatchesEntities.Select(b => b.position).ToList();
        // Each batch is within half a batch width only of itself, so no two batches have moved
        // onto the same place.
        Assert.All(positions, p => Assert.Single(positions, q => (p - q).magnitude < grass.BatchWidthHalf));
        Assert.Empty(EngineLoop.Exceptions);

        // Batches set out from another point of the world lie on the ground where they are moved to.
        var set = new Batches { BatchesRowCountK = 3, BatchObjectWidth = 10, BatchObjectsRowCount = 1 };
        set.InitValues();
        // One object per batch, as many as GetBatchesCount gives for these values.
        set.BatchesEntities = Enumerable.Range(0, set.GetBatchesCount()).Select(i => Go("Batch").transform).ToList();
        // (1,1,1) normalised times the radius puts the player on the surface away from every axis.
        Main.ct.position = Vector3.one.normalized * Settings.worldRadius;
        set.InitBatchesPositions(Main.ct.position);
        set.UpdateBatchesPositions();
        // Moves the player onto the first batch and updates again, which makes the set move toward
        // that new point.
        Main.ct.position = set.BatchesEntities[0].position;
        set.UpdateBatchesPositions();
        // Every batch's up direction is within one degree of the line from the world centre
        // through its position.
        Assert.All(set.BatchesEntities, b => Assert.InRange(Vector3.Angle(b.rotation * Vector3.up, b.position), 0, 1));
    }

    // ---- prefabs, plants and textures ----

    [Fact]
    public void Trees_AndBushes_LoadedAgainAfterTheTerrainIsBuilt_CloneTheNewPrefabs()
    {
        Play();
        Go("AcaciaCanopy");
        Go("Lod_0", Go("Bush").transform);
        // Reloaded after the new AcaciaCanopy and Bush objects exist; the clone names below show
        // which objects the loaders took.
        Trees.LoadTreesData();
        Bushes.LoadBushesData();
        Transform p = Go("Batch").transform;
        Assert.Equal("AcaciaCanopy(Clone)", Trees.InstantiateTree(p).name);
        Assert.Equal("Bush(Clone)", Bushes.InstantiateBush(p).name);
    }

    [Fact]
    public void Bush_WalkedThrough_SlowsThePlayer()
    {
        Play();
        Tap(Interface.PauseContinueButton);
        Frames(1.5f);
        // A bush the player comes near, its bending turned on as BushUpdate does, while the player walks.
        TerrainObject.TerrainBatches.BatchesEntities.SelectMany(b => b.Cast<Transform>()).First(o => o.name == "Bush(Clone)" && o.gameObject.activeInHierarchy)
            .Find("Lod_0").GetComponent<TouchBendingCollision>().enabled = true;
        bool slowed = false;
        // ORs the flag at the end of every frame, so a single slowed frame at any time during the
        // walk is enough.
        Action watch = () => slowed |= CharacterMovement.BushSpeedFactor;
        EngineLoop.EndFrame += watch;
        Walk(0.5f);
        EngineLoop.EndFrame -= watch;
        Assert.True(slowed);
    }

    [Fact]
    public void ScaleColors_OfALargeImage_ReadsTheSourcePixelOfEachTargetPixel()
    {
        var c = new Color32[3000 * 3000];
        // The red channel holds each pixel's column, so the value read back shows which source
        // column was sampled.
        for (int i = 0; i < c.Length; i++) c[i].r = (byte)(i % 3000);
        // Two thirds of the size: target column 1 of the last row reads source column 1 of row 2998.
        Assert.Equal(1, TextureHelpers.ScaleColors(c, 3000, 3000, 2000, 2000)[1999 * 2000 + 1].r);
    }

    // ---- CharacterDamage ----

    [Fact]
    public void Damage_RisesNearACreature_AndRecoversOnlyWhileWalking()
    {
        Play();
        Tap(Interface.PauseContinueButton);
        Frames(1.5f);
        CreatureUpdate creature = Creatures.CreatureUpdateObject[0];
        // The creature is placed on the player so the player takes damage at once.
        creature.transform.position = Main.t.position;
        Frames(2);
        Assert.True(CharacterDamage.CharacterGettingDamage);
        // Two seconds beside the creature give between 1.6 and 2 damage.
        Assert.InRange(CharacterDamage.CharacterCurrentDamage, 1.6f, 2f);
        Assert.True(RedScreen.RedValue > 0);

        // The negated position is the opposite point of the spherical world, far from the player.
        creature.transform.position = -Main.t.position;
        Frames(0.5f);
        float hurt = CharacterDamage.CharacterCurrentDamage;
        Frames(1);
        Assert.False(CharacterDamage.CharacterGettingDamage);
        // Standing still for a second leaves the damage where it was.
        Assert.Equal(hurt, CharacterDamage.CharacterCurrentDamage);
        Walk(3);
        // Three seconds of walking take back between 0.25 and 0.35 of the damage.
        Assert.InRange(hurt - CharacterDamage.CharacterCurrentDamage, 0.25f, 0.35f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void Damage_AtTheMaximum_BlacksOutThenRevivesPaused()
    {
        Play();
        // Set after Play, because Play's FreshStatics would restore Settings to its starting
        // values; the next test gets the default back the same way.
        Settings.CharacterMaxDamage = 1;
        Tap(Interface.PauseContinueButton);
        Frames(1.5f);
        Creatures.CreatureUpdateObject[0].transform.position = Main.t.position;
        Frames(1.5f);
        Assert.True(CharacterDamage.CharacterDied);
        // The fade's target is fully black while the character is down.
        Assert.Equal(1f, FadeScreen.FadeNextValue);
        Frames(CharacterDamage.CharacterDiedTimePeriod + 0.3f);
        Assert.False(CharacterDamage.CharacterDied);
        // After reviving, the damage is near zero again.
        Assert.InRange(CharacterDamage.CharacterCurrentDamage, 0f, 0.3f);
        Assert.Equal(Interface.Screens.Pause, Interface.CurrentScreen);
        Frames(CharacterDamage.CharacterWakedTimePeriod);
        // Once the waking period has passed, the fade has cleared.
        Assert.Equal(0f, FadeScreen.FadeValue);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // ---- weapons ----

    [Fact]
    public void Weapon_FiresEmptiesItsClipReloadsAndSwitches()
    {
        // Plays with 2 saved kills; the switch later in the test takes up weapon 1.
        Play(kills: 2);
        Frames(0.6f);
        WeaponScript rifle = Main.wm.allWeapons[0], carbine = Main.wm.allWeapons[1];
        Assert.True(rifle.gameObject.activeSelf);
        Assert.False(carbine.gameObject.activeSelf);
        Tap(Interface.PauseContinueButton);
        Frames(1);

        // Holding fire for 0.2 s at one shot per 0.1 s fires part of the 5-bullet clip without
        // emptying it.
        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 0.2f);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Bullet>());
        Assert.True(CameraShake.FireK > 0);
        Assert.False(rifle.isReload);
        // Firing longer empties the clip, which starts the reload and its "Reload" clip.
        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 0.5f);
        Assert.True(rifle.isReload);
        Assert.True(rifle.GetComponentInChildren<Animation>().IsPlaying("Reload"));
        Frames(rifle.reloadTime);
        Assert.False(rifle.isReload);
        // The reload took the three spare bullets; once they are fired the rifle stays empty.
        Assert.Equal(0, rifle.clips);
        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 0.5f);
        // With nothing left to load, further firing starts no reload.
        Assert.False(rifle.isReload);

        Tap(Interface.ChangeWeaponButton);
        Frames(0.6f);
        // Main.wsn follows the switch, and the chosen weapon number is saved in PlayerPrefs.
        Assert.Equal(1, Main.wsn);
        Assert.True(carbine.gameObject.activeSelf);
        Assert.False(rifle.gameObject.activeSelf);
        Assert.True(carbine.GetComponentInChildren<Animation>().IsPlaying("TakeIn"));
        Assert.Equal(1, PlayerPrefs.GetInt(Main.WeaponNumberKey));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void GrenadeLauncher_LaunchesUntilItsAmmoIsSpent()
    {
        // Every weapon becomes a grenade launcher with 2 grenades and no clips or aim.
        Play(arm: w =>
        {
            w.GunType = WeaponScript.gunType.GRENADE_LAUNCHER;
            w.UsesClips = w.UsesAim = false;
            w.grenadeLauncher.ammoCount = 2;
            w.projectile = grenadePrefab.transform;
            // A handle that moves back and forth as it reloads, with no sound of its own.
            w.Reloader = Go("Handle", w.transform).transform;
            w.ReloaderPositionAmplitude = 0.1f;
        });
        Frames(0.6f);
        Tap(Interface.PauseContinueButton);
        Frames(1);

        // Held down, it launches one grenade, reloads for a second, launches the last one, then stops.
        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 3);
        // Two launches for an ammo count of 2, and no more while fire stays held.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Grenade(Clone)"));
        Assert.Equal(0, Main.wm.allWeapons[0].grenadeLauncher.ammoCount);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void Explosion_SetsItsFireOnTheSurfaceItHits()
    {
        Play();
        // A default 1 by 1 by 1 box at (100, 0, 0) has its top face at y 0.5, below the blast at y
        // 2.
        var rock = Go("Rock");
        rock.AddComponent<BoxCollider>();
        rock.transform.position = new Vector3(100, 0, 0);
        var blast = Go("Blast");
        blast.transform.position = new Vector3(100, 2, 0.5f);
        blast.AddComponent<Explosion>();
        Frames(0.1f);
        Transform fire = blast.transform.Find("Fire");
        // The fire lands on that top face at y 0.5, its up direction within one degree of the
        // face's normal.
        Assert.Equal(0.5f, fire.position.y, 3);
        Assert.InRange(Vector3.Angle(fire.up, Vector3.up), 0, 1);
    }

    [Fact]
    public void Bullets_HittingACreature_DamageItUntilItDies()
    {
        Play();
        Frames(0.6f);
        Tap(Interface.PauseContinueButton);
        Frames(1.5f);
        CreatureUpdate creature = Creatures.CreatureUpdateObject[0];
        // The creature is 12 ahead, facing the player, its body across the line of fire.
        Collider body = creature.GetComponent<Collider>();
        // A point 12 ahead of the camera, along its forward direction.
        Vector3 aim = Main.ct.position + Main.ct.forward * 12;
        // Faces the player, with the creature's up along the aim point's direction from the world
        // centre.
        creature.transform.rotation = Quaternion.LookRotation(Main.t.position - aim, aim);
        // Shifts the creature so its collider's centre lands on the aim point.
        creature.transform.position += aim - body.bounds.center;

        // A bullet hits once, even when its hit comes first of two fixed steps in one frame.
        var shot = (GameObject)UnityEngine.Object.Instantiate(bulletPrefab, body.bounds.center - Vector3.forward * 3, Quaternion.identity);
        shot.GetComponent<Bullet>().damage = 1;
        // A single engine tick of 0.04 s.
        EngineLoop.Tick(0.04f);
        Assert.Equal(1f, creature.currentDamage);
        // The == here is Unity's comparison, which is true once the bullet has been destroyed
        // after its hit.
        Assert.True(shot == null);

        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 0.15f);
        Frames(0.2f);
        // A short burst hurts the creature without killing it.
        Assert.True(creature.currentDamage > 0);
        Assert.False(creature.Died);
        Touch(Interface.FireButton.bPosition, Interface.FireButton.bPosition, 0.3f);
        Frames(0.2f);
        // The kill is counted at once and saved in PlayerPrefs.
        Assert.True(creature.Died);
        Assert.Equal(1, Main.CreaturesKilled);
        Assert.Equal(1, PlayerPrefs.GetInt(Main.CreaturesKilledKey));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
