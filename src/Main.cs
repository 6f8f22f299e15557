/*
 * Acts as the game's central static hub. Awake restores saved progress from PlayerPrefs, caches
 * the camera, the FPSCharacter object and its components, and loads particle prefabs. It then
 * creates terrain, sky, grass and the other subsystems in a set order before placing the character
 * on the spherical world. Update runs the per-frame subsystem updates in a fixed order and turns
 * the kill count into a level number, switching weapons and saving progress as it changes. Other
 * scripts read its static fields, such as Main.t, Main.SmallFirePrefab and
 * Main.BulletsAndProjectilesRaycastLayers, which Awake fills.
 */
using UnityEngine;
using System;

public class Main : MonoBehaviour
{

    public static float LodsUpdateTimePeriod = 0.5f;
    /// <summary>
    /// These three are computed once during static initialization from Settings.LodDistance (30
    /// gives 15, 60 and 900), so later changes to Settings.LodDistance do not reach them.
    /// </summary>
    public static float LodDistanceHalf = Settings.LodDistance * 0.5f;
    public static float LodDistanceDouble = Settings.LodDistance * 2f;
    public static float LodDistanceSqr = Settings.LodDistance * Settings.LodDistance;

    public static float WindDistance = Settings.LodDistance;

    public static float BaseWindForce = 0.0375f;
    public static float WindForce = BaseWindForce;

    public static bool GameEnded = false;
    public static bool InitialPauseScreen = false;

    /// <summary>
    /// -1 means no level has been assigned yet; UpdateLevelNumber treats that as its first run and
    /// restores the saved weapon instead of switching to the level's weapon.
    /// </summary>
    public static int Level = -1;

    public static string CreaturesKilledKey = "CreaturesKilled";
    public static string WeaponNumberKey = "WeaponNumber";

    public static string GameEndedKey = "GameEnded";

    /// <summary>
    /// t is the FPSCharacter transform and ct the main camera transform, both cached in Awake.
    /// </summary>
    public static Transform t, ct;

    public static int CreaturesFirstLevel = 2;
    public static int CreaturesPerLevelAdd = 2;

    /// <summary>
    /// Starts at -1, so the first comparison in Update against any real kill count, including 0,
    /// differs.
    /// </summary>
    public static int LastCreaturesKilled = -1;
    public static int wsn;
    public static float SoundEffectsVolume = 1f;

    public static float GameEndFadeTime = 5f;
    public static float ExplosionWaveK = 6.25f;

    public static float AimTimePeriod = 0.1f;

    public static float CharacterHeight = 1.9f;
    public static float CharacterCollideRadius = 1.25f;
    public static WeaponManager wm;

    public static Transform WeaponCamera;

    public static CharacterCollisionUpdate cCharacterCollisionUpdate;

    public static Transform CharacterPositionPivotBase, CharacterPositionPivot;

    /// <summary>
    /// Moves t out of any collider within 5 units whose bounds contain its position. It is placed
    /// on the sphere surface, h above it, in the direction of that collider's bounds max corner
    /// (center plus extents). Each later collider is tested against the already moved position.
    /// </summary>
    public static void PlaceTransformOutOfColliders(Transform t, float h)
    {
        Collider[] cs = Physics.OverlapSphere(t.position, 5f);

        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].bounds.Contains(t.position))
            {
                t.position = TerrainHit.GetPositionOnTerrain(cs[i].bounds.center + cs[i].bounds.extents, h);
            }
        }

    }

    public static float LodsUpdateTime;

    /// <summary>
    /// Uses the camera position, not the character's, as the reference for terrain, grass and
    /// creature batches, so ct must already be cached.
    /// </summary>
    public static void InitAllBatchesPositions()
    {

        Vector3 p = ct.position;

        TerrainObject.TerrainBatches.InitBatchesPositions(p);
        Grass.GrassBatches.InitBatchesPositions(p);
        Creatures.CreaturesBatches.InitBatchesPositions(p);
    }

    /// <summary>
    /// Acts only on frames where Interface.CurrentScreen differs from LastScreen, then records the
    /// new screen so the body runs once per change.
    /// </summary>
    public static void UpdatePauseEffect()
    {
        if (Interface.LastScreen != Interface.CurrentScreen)
        {
            // True only when the previous screen value was Interface.Screens.Count; Update then
            // skips ads on that pause screen.
            InitialPauseScreen = (Interface.LastScreen == Interface.Screens.Count);

            Interface.LastScreen = Interface.CurrentScreen;

            bool pauseScreen = (Interface.CurrentScreen == Interface.Screens.Pause);

            Invisibility.SetCharacterInvisible(pauseScreen, true);

            if (pauseScreen)
            {
                Interface.PauseContinueButton.tPlane.tPlane.renderer.sharedMaterial = Interface.ContinueButtonMaterial;
                // Stops the current weapon firing when the pause screen opens.
                wm.allWeapons[wsn].fire = false;
            }
            else
            {
                Interface.PauseContinueButton.tPlane.tPlane.renderer.sharedMaterial = Interface.PauseButtonMaterial;

                Ads.AdShown = false;
                Ads.AdTime = 0;
            }
            // Unused assets are released on every screen change, not only on pause.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Order matters here: prefs are read and wm is found before UpdateLevelNumber calls
    /// SwitchWeapon, ct is cached before InitAllBatchesPositions, and the terrain exists before the
    /// sky parents itself to TerrainObject.TerrainTransform.
    /// </summary>
    void Awake()
    {
        Layers.LoadLayersData();

        if (PlayerPrefs.HasKey(GameEndedKey))
        {
            GameEnded = PlayerPrefs.GetInt(GameEndedKey) == 1 ? true : false;
        }
        else
        {
            GameEnded = false;
        }

        if (PlayerPrefs.HasKey(CreaturesKilledKey))
        {
            int kills = PlayerPrefs.GetInt(CreaturesKilledKey);
            // A saved count at or above the final level's total (240 with 15 levels) resets to 0,
            // so the kill count starts over from the first level.
            if (kills >= GetLevelMaxCreatureKills(Settings.LevelsCount - 1))
            {
                CreaturesKilled = 0;
            }
            else
            {
                CreaturesKilled = kills;
            }
        }
        else
        {
            CreaturesKilled = 0;
        }

        if (PlayerPrefs.HasKey(WeaponNumberKey))
        {
            WeaponNumber = PlayerPrefs.GetInt(WeaponNumberKey);
        }
        else
        {
            WeaponNumber = 0;
        }

        Ads.InstantiateAds();

        ct = Camera.main.transform;
        t = GameObject.Find("FPSCharacter").transform;

        LocationBase = GameObject.Find("LocationBase").transform;
        LocationBasePosition = LocationBase.position;

        // The sphere collider is sized to CharacterCollideRadius and lifted by the same amount, so
        // its bottom sits at the transform origin (radius 1.25, center y 1.25).
        SphereCollider charC = t.GetComponent<SphereCollider>();
        charC.radius = CharacterCollideRadius;
        charC.center = new Vector3(0, CharacterCollideRadius, 0);

        cCharacterCollisionUpdate = t.GetComponent<CharacterCollisionUpdate>();

        wm = t.GetComponentInChildren<WeaponManager>();

        CharacterTouchBendingPlayerListener = t.GetComponent<TouchBendingPlayerListener>();

        TerrainObject.LoadTerrainMaterial();

        CharacterLook.Init();
        CharacterMovement.Init();

        Interface.InstantiateInterface();

        BigExplosionPrefab = Resources.Load("Prefabs/Particles/Explosions/BigExplosion") as GameObject;
        ShootExplosionPrefab = Resources.Load("Prefabs/Particles/Explosions/ShootExplosion") as GameObject;
        ShootSmokeExplosionPrefab = Resources.Load("Prefabs/Particles/Explosions/ShootSmokeExplosion") as GameObject;

        VerySmallFirePrefab = Resources.Load("Prefabs/Particles/Fire/VerySmallFire") as GameObject;
        SmallFirePrefab = Resources.Load("Prefabs/Particles/Fire/SmallFire") as GameObject;
        MiddleFirePrefab = Resources.Load("Prefabs/Particles/Fire/MiddleFire") as GameObject;
        BigFirePrefab = Resources.Load("Prefabs/Particles/Fire/BigFire") as GameObject;

        BirdsPrefab = Resources.Load("Prefabs/Particles/Birds") as GameObject;

        // Bit mask of every layer except bullet, weapon and character, so Projectile raycasts pass
        // through those.
        BulletsAndProjectilesRaycastLayers = ~(1 << Layers.BulletLayer | 1 << Layers.WeaponLayer | 1 << Layers.CharacterLayer);

        UpdateLevelNumber();

        DirtImpact = Resources.Load("Prefabs/Particles/ImpactsParticles/DirtImpact") as GameObject;
        StoneImpact = Resources.Load("Prefabs/Particles/ImpactsParticles/StoneImpact") as GameObject;
        WoodImpact = Resources.Load("Prefabs/Particles/ImpactsParticles/WoodImpact") as GameObject;
        MetalImpact = Resources.Load("Prefabs/Particles/ImpactsParticles/MetalImpact") as GameObject;


        RedScreen.InstantiateRedScreen();
        FadeScreen.InstantiateFadeScreen();
        CharacterDamageArrow.InstantiateCharacterDamageArrow();
        CharacterDamageIndicator.InstantiateIndicator();

        // Square root of 2 (about 1.414) and the point halfway between 1 and it (about 1.207).
        DiagonalK = Mathf.Sqrt(2);
        DiagonalHalfK = 1 + (DiagonalK - 1) * 0.5f;

        Shader.SetGlobalFloat("WindDistance", WindDistance);
        Wind.UpdateWindForceOnObjects();
        Trees.LoadTreesData();

        Bushes.LoadBushesData();
        Creatures.InstantiateCreatures();

        TerrainObject.InstantiateTerrain();

        Shader.SetGlobalFloat("WorldRadius", Settings.worldRadius);
        WeaponCamera = ct.GetChild(0);
        // The pollen particle object is parented to the weapon camera, the main camera's first
        // child, so it moves with the view.
        Transform pollenTransform = (Instantiate(Resources.Load("Prefabs/Particles/Pollen") as GameObject)as GameObject).transform;
        pollenTransform.position = WeaponCamera.position;
        pollenTransform.rotation = WeaponCamera.rotation;
        pollenTransform.parent = WeaponCamera;

        Sky.InstantiateSky();
        Grass.InstantiateGrass();

        Music.MusicLoad();
        Invisibility.LoadData();

        CameraControl.SetupCamera();

        // Puts the character on the sphere along +Z, at (0, 0, 9000) for the default radius; the
        // same placement is repeated at the end of Awake after batch and camera setup.
        t.position = TerrainHit.GetPositionOnTerrain(new Vector3(0, 0, 1), 0);
        t.eulerAngles = new Vector3(90, 0, 0);

        CharacterPositionPivotBase = GameObject.Find("CharacterPositionPivotBase").transform;
        CharacterPositionPivot = CharacterPositionPivotBase.FindChild("CharacterPositionPivot");
        CharacterPositionPivotBase.eulerAngles = new Vector3(90, 0, 0);
        // The pivot is placed at the same surface point as the character.
        CharacterPositionPivot.position = new Vector3(0, 0, Settings.worldRadius);

        InitAllBatchesPositions();
        CinematicCamera.Init();
        Resources.UnloadUnusedAssets();

        t.position = TerrainHit.GetPositionOnTerrain(new Vector3(0, 0, 1), 0);

    }
    /// <summary>
    /// Returns the cumulative kills needed to finish levels 0 through l: the sum of 2 + 2i, which
    /// equals (l + 1)(l + 2). So l = 0 gives 2, l = 2 gives 12, l = 14 gives 240, and l = -1 gives
    /// 0 because the loop does not run.
    /// </summary>
    public static int GetLevelMaxCreatureKills(int l)
    {
        int r = 0;

        for (int i = 0; i < l + 1; i++)
        {
            int cpl = CreaturesFirstLevel + CreaturesPerLevelAdd * i;
            r += cpl;

        }

        return r;

    }
    /// <summary>
    /// Scans down from the top for the highest level whose cumulative total the kill count has
    /// reached, and takes the level one past it. For example, 7 kills passes level 1's total of 6,
    /// giving level 2, while 1 kill passes none and stays at 0. An ended game is pinned to the last
    /// level.
    /// </summary>
    public static void UpdateLevelNumber()
    {


        int nl = 0;

        if (!GameEnded)
        {
            int tcreatureskilled = CreaturesKilled;

            for (int i = Settings.LevelsCount - 1; i >= 0; i--)
            {
                int clMKC = GetLevelMaxCreatureKills(i);
                if (tcreatureskilled >= clMKC)
                {
                    nl = i + 1;
                    break;
                }
            }
        }
        else
        {
            nl = Settings.LevelsCount - 1;
        }
        // The clamp is needed because reaching the last level's total yields LevelsCount, one past
        // the last index.
        nl = Mathf.Clamp(nl, 0, Settings.LevelsCount - 1);
        if (Level != nl)
        {

            bool first = (Level == -1);

            Level = nl;

            string levelstring = (Level + 1).ToString();
            // Only the digit count matters: levels 1 to 9 use a multiplier of 1, levels 10 to 15
            // use 1.6.
            float lengthmult = levelstring.Length > 1 ? 1.6f : 1;
            Interface.LevelNumberTextPlane.tSize = Interface.LevelNumberSize * lengthmult * 0.5f;
            Interface.LevelNumberTextPlane.tMesh.text = levelstring;

            if (first)
            {



                // Weapon index i belongs to level i: the saved weapon is capped to Level here, and
                // later level-ups switch straight to weapon Level.
                WeaponNumber = Mathf.Clamp(WeaponNumber, 0, Level);
                wm.SwitchWeapon(WeaponNumber);
            }
            else if (nl != 0)
            {
                wm.SwitchWeapon(Level);
            }
            // The post-level pause is queued only for real level-ups, not for the initial
            // assignment, level 0 or the last level; the last level's wait is queued in Update
            // when the game ends.
            if (!first && nl != 0 && nl != Settings.LevelsCount - 1)
            {
                AfterLevelReceivedWaitActive = true;
            }
        }
    }
    /// <summary>
    /// These two form a timer. Once active, Update counts up, and after
    /// Settings.AfterLevelReceivedWaitTimePeriod (3 s) it stops firing, clears character damage and
    /// opens the pause screen.
    /// </summary>
    public static bool AfterLevelReceivedWaitActive = false;
    public static float AfterLevelReceivedWaitTime = 0;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        Interface.UpdateResolutionAspect();
        CharacterMovement.UpdateInputData();

        CharacterLook.UpdateCharacterLook();

        UpdatePauseEffect();
        Interface.UpdateInterface();

        CharacterDamageArrow.UpdateCharacterDamageArrow();
        CharacterDamageIndicator.UpdateIndicator();

        Music.UpdateMusicVolume();

        if (AfterLevelReceivedWaitActive)
        {
            AfterLevelReceivedWaitTime += Time.deltaTime;

            if (AfterLevelReceivedWaitTime > Settings.AfterLevelReceivedWaitTimePeriod)
            {
                AfterLevelReceivedWaitTime = 0;
                AfterLevelReceivedWaitActive = false;

                wm.allWeapons[wsn].fire = false;

                CharacterDamage.CharacterCurrentDamage = 0;

                Interface.CurrentScreen = Interface.Screens.Pause;
            }
        }
        GravityForce.UpdateGravity();

        // Kill tracking runs only during play and stops once the game has ended.
        if ((Interface.CurrentScreen == Interface.Screens.Play) && (!GameEnded))
        {
            if (Helpers.LastNotEqualCurrent(ref LastCreaturesKilled, CreaturesKilled))
            {
                PlayerPrefs.SetInt(CreaturesKilledKey, CreaturesKilled);

                UpdateLevelNumber();

                // The counter shows progress inside the current level. For Level 2 with 7 kills, p
                // = 6 and c = 12, so the text reads 1|6. For Level 0, GetLevelMaxCreatureKills(-1)
                // is already 0, giving kills|2.
                int p = GetLevelMaxCreatureKills(Level - 1);
                int pm = Level > 0 ? p : 0;
                int c = GetLevelMaxCreatureKills(Level);

                Interface.CreaturesKilledTextPlane.tMesh.text = (CreaturesKilled - pm).ToString() + "|" + (c - p);

                // Reaching the last level's total ends the game. The flag is saved, so Awake
                // restores it and UpdateLevelNumber keeps the last level.
                if ((Level == Settings.LevelsCount - 1) && (CreaturesKilled >= c))
                {
                    GameEnded = true;
                    PlayerPrefs.SetInt(GameEndedKey, GameEnded ? 1 : 0);

                    AfterLevelReceivedWaitActive = true;

                    wm.allWeapons[wsn].fire = false;
                }
            }


        }

        // The terrain copies the pivot base rotation each frame; the sky is parented to the
        // terrain, so it turns with it.
        TerrainObject.TerrainTransform.rotation = CharacterPositionPivotBase.rotation;

        Sky.UpdateSky();

        Helpers.TimerUpdated(ref LodsUpdateTime, LodsUpdateTimePeriod);

        TerrainObject.UpdateTerrain();
        Creatures.UpdateCreatures();

        Grass.UpdateGrass();

        CharacterDamage.UpdateCharacterGettingDamage();
        RedScreen.UpdateRedScreen();

        FadeScreen.UpdateFadeScreen();

        Invisibility.UpdateInvisibility();

        // Ads update only on the pause screen, and not on one flagged by InitialPauseScreen.
        if ((Interface.CurrentScreen == Interface.Screens.Pause) && (!InitialPauseScreen))
        {
            Ads.UpdateAds();
        }
    }

    public static float LocationBaseVegetationOffset = 20f;
    /// <summary>
    /// Computed at type initialization as 20 squared, 400.
    /// </summary>
    public static float LocationBaseVegetationOffsetSqr = LocationBaseVegetationOffset * LocationBaseVegetationOffset;

    public static Transform LocationBase;
    public static Vector3 LocationBasePosition;
    public static TouchBendingPlayerListener CharacterTouchBendingPlayerListener;

    public static int WeaponNumber;

    public static GameObject BigExplosionPrefab;
    public static GameObject ShootExplosionPrefab;
    public static GameObject ShootSmokeExplosionPrefab;

    public static GameObject VerySmallFirePrefab;
    public static GameObject SmallFirePrefab;
    public static GameObject MiddleFirePrefab;
    public static GameObject BigFirePrefab;

    public static GameObject DirtImpact;
    public static GameObject StoneImpact;
    public static GameObject WoodImpact;
    public static GameObject MetalImpact;

    public static GameObject BirdsPrefab;

    public static int CreaturesKilled;

    public static float DiagonalK, DiagonalHalfK;

    public static LayerMask BulletsAndProjectilesRaycastLayers;

    /// <summary>
    /// Character movement runs on the physics step, while its input is gathered in Update through
    /// CharacterMovement.UpdateInputData.
    /// </summary>
    private void FixedUpdate()
    {
        CharacterMovement.UpdateCharacterMovement();
    }
}
