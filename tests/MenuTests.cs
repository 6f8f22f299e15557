/*
 * Tests of the menu scenes, which Scenes.Setup registers by name for SceneManager.Load to build.
 * Each test starts from a fresh launch with no opened URLs and no quit request. It then loads a
 * scene, presses buttons through Press, advances time with Frames and checks the active scene name
 * and the statics of KTUtils, AdsManager and RemoteConfigManager. Launch restarts the app while
 * keeping PlayerPrefs, which lets tests count launches. Other tests build a single component by
 * hand, configure it while its object is inactive or set private fields through Scenes.Set, then
 * watch it over time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using IXTADOR.SceneSwitching;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The menu scenes and the services they start, built by the host's scenes.</summary>
public class MenuTests : EngineTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this setup runs before every test.
    /// </summary>
    public MenuTests()
    {
        FreshLaunch();
        Application.OpenedURLs.Clear();
        Application.QuitRequested = false;
        Scenes.Setup();
    }

    // ---- the jobs ----

    [Fact]
    public void MainMenuShowsHighScoreAndStartsTheServices()
    {
        // Saved before the menu loads, because the label is filled in when the scene starts.
        KTUtils.SetHighScore(42);
        SceneManager.Load("MainMenuScene");
        Frames(0.3f);
        Assert.Equal("High Score: 42", Find<Text>("HighScore").text);
        Assert.Equal("https://example.com/privacy-policy", RemoteConfigManager.PrivacyPolicyURL);
        Assert.True(AdsManager.IsRewardedVideoAvailable());

        // Offline on a launch the fetch brings no keys: the defaults fill in and the ads still start.
        string config = Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "remote-config.json");
        // The config file is moved aside so the fetch finds nothing; finally moves it back even if
        // Launch throws.
        File.Move(config, config + ".off");
        try { Launch(); Frames(0.2f); }
        finally { File.Move(config + ".off", config); }
        // The value seen without the file, which differs from the one the file supplies.
        Assert.Equal("https://privacy-policy.example/home", RemoteConfigManager.PrivacyPolicyURL);
        Assert.True(AdsManager.IsRewardedVideoAvailable());
    }

    [Fact]
    public void MenuButtonsAndTheBackKeyRoute()
    {
        SceneManager.Load("MainMenuScene");
        Frames(0.1f);
        // Tap asserts that the press was taken and then runs 0.1 s for the scene change.
        Tap("Missions");
        Assert.Equal("EnvironmentSelectScene", ActiveScene());
        Assert.True(KTUtils.IsMissonsGame);
        Assert.False(LocationHighScoreShown()); // missions mode shows no high scores
        Back();
        Assert.Equal("MainMenuScene", ActiveScene());
        Tap("Maps");
        Assert.Equal("EnvironmentSelectScene", ActiveScene());
        Assert.False(KTUtils.IsMissonsGame);
        Assert.True(LocationHighScoreShown());
        Back();
        Tap("MoreFun");
        Assert.Equal("MoreFunScene", ActiveScene());
        Back();
        Assert.Equal("MainMenuScene", ActiveScene());
        Assert.False(Application.QuitRequested);
        // Escape at the main menu asks the application to quit.
        Back();
        Assert.True(Application.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RemoveAdsAndRestoreShowLoadingUntilTheStoreAnswersUnpaid()
    {
        SceneManager.Load("MainMenuScene");
        Frames(0.2f);
        // The loading panel appears as soon as the press is made and is gone 0.1 s later.
        Find<Button>("RemoveAds").Press();
        Assert.NotNull(Object.FindObjectOfType<KTLoadingPanel>());
        Frames(0.1f);
        Assert.Null(Object.FindObjectOfType<KTLoadingPanel>());

        Tap("MoreFun");
        Find<Button>("Restore").Press(); // Google Play has no restore: it fails, and the panel goes, at once
        Assert.Null(Object.FindObjectOfType<KTLoadingPanel>());
        // No purchase went through, so ads are still on.
        Assert.False(AdsManager.AreAdsRemoved());
    }

    [Fact]
    public void LockedLocationOffersARewardedAdAndAWatchedAdUnlocksIt()
    {
        SceneManager.Load("MainMenuScene");
        Frames(0.3f);
        Tap("Maps");
        // The second button found; its lock starts out shown.
        EnvironmentButton second = Object.FindObjectsOfType<EnvironmentButton>()[1];
        GameObject lockImage = second.transform.Find("Lock").gameObject;
        Assert.True(lockImage.activeSelf);
        // Press returns true even though the location is locked; the press opens the alert.
        Assert.True(second.GetComponent<Button>().Press());
        Assert.Equal("Do you want to watch an Ad to unlock this location ?", AlertMessage());
        Tap("Yes");
        Assert.Null(AlertMessage());
        // Watching the ad unlocks location 2 and hides its lock at once.
        Assert.True(KTUtils.IsEnvironmentUnlocked(2, false));
        Assert.False(lockImage.activeSelf);
        second.GetComponent<Button>().Press();
        Frames(0.1f);
        Assert.Equal("DayNightSelectionScene", ActiveScene());
        // Pressing the now open button stores its number and moves on to the day and night choice.
        Assert.Equal(2, KTUtils.EnvironmentNumber);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void DayNightAndMissionChoicesLoadGamePlayBehindTheLoadingBar()
    {
        KTUtils.IsMissonsGame = false;
        SceneManager.Load("DayNightSelectionScene");
        Frames(0.1f);
        // The second choice is night.
        Object.FindObjectsOfType<DayNightButton>()[1].GetComponent<Button>().Press();
        Assert.True(KTUtils.IsNightTime);
        AssertGamePlayLoadsBehindTheBar();

        KTUtils.IsMissonsGame = true;
        KTUtils.IsNightTime = false;
        KTUtils.EnvironmentNumber = 1;
        SceneManager.Load("MissionSelectScene");
        Frames(0.1f);
        MissionSelectButton[] missions = Object.FindObjectsOfType<MissionSelectButton>();
        // The sixth mission's target reads "4".
        Assert.Equal("4", missions[5].transform.Find("Target").GetComponent<Text>().text);
        missions[1].GetComponent<Button>().Press(); // mission 2 is still locked
        Assert.Null(Object.FindObjectOfType<LoadingCanvas>());
        missions[0].Init(null, 1, 1, 2); // set up again: one tap still loads the round once
        missions[0].GetComponent<Button>().Press();
        // Exactly one loading canvas, even after the extra Init.
        Assert.Single(Object.FindObjectsOfType<LoadingCanvas>());
        Assert.Equal(1, KTUtils.MissionNumber);
        AssertGamePlayLoadsBehindTheBar();
    }

    [Fact]
    public void PromoPrivacyPolicyAndReviewLinksOpen()
    {
        SceneManager.Load("MainMenuScene");
        Frames(0.2f);
        Tap("MoreFun");
        Object.FindObjectOfType<PromoButton>().GetComponent<Button>().Press();
        Find<Button>("PrivacyPolicy").Press();
        Find<Button>("WriteReview").Press();
        // The URLs are listed in the order the three buttons were pressed.
        Assert.Equal(new[] { KTUtils.GetAndroidBaseURL + "com.example.promo.one", "https://example.com/privacy-policy", KTUtils.GetRateURL }, Application.OpenedURLs);
    }

    [Fact]
    public void RatePromptAppearsOnItsLaunchCountsAndAcceptingOpensTheStoreOnce()
    {
        // The scene asks on launches 3 and 6 and every 10th launch, until the player rates.
        Assert.Null(Launch());
        Assert.Null(Launch());
        Assert.Equal("Enjoying the game?\nPlease rate it in the store.", Launch());
        Find<Button>("Later").Press();
        Assert.Null(Launch());
        Assert.Null(Launch());
        Assert.NotNull(Launch());
        Find<Button>("Rate").Press();
        for (int launch = 7; launch <= 10; launch++) Assert.Null(Launch());
        // Accepting opened the store link exactly once.
        Assert.Equal(new[] { KTUtils.GetRateURL }, Application.OpenedURLs);
    }

    [Fact]
    public void CheatTapSequenceOpensThePasswordPopupThatChecksThePassword()
    {
        int fired = 0;
        var errors = new List<string>();
        var go = new GameObject("Cheats");
        // The object stays inactive while configured, so the components start with their fields
        // already set.
        go.SetActive(false);
        var unlocker = go.AddComponent<CheatUnlocker>();
        // The sequence is two taps at the bottom left, then one at the top right.
        unlocker.unlockSeq = new[] { new TapControl { side = ScreenSide.BottomLeft, tapCount = 2 }, new TapControl { side = ScreenSide.TopRight, tapCount = 1 } };
        var target = new UnityEvent();
        target.AddListener(() => fired++);
        go.AddComponent<AllInOneCheats>().cheatsData = new[] { new CheatData { password = "goat", targetMethod = target } };
        go.SetActive(true);
        unlocker.OnCheatFailed += errors.Add;

        // On 1280 by 720, with y counted up from the bottom, (60, 60) is bottom left and (1240,
        // 700) top right.
        Screen.width = 1280;
        Screen.height = 720;
        TapScreen(60, 60);
        TapScreen(1240, 700); // too soon: the first step wants two taps
        Assert.Equal(new[] { "Wrong Sequence. Try again." }, errors);
        Assert.Null(Object.FindObjectOfType<InputField>());
        TapScreen(60, 60);
        TapScreen(60, 60);
        TapScreen(1240, 700);
        InputField password = Object.FindObjectOfType<InputField>();
        password.text = "kid";
        Find<Button>("OkButton").Press();
        Assert.Equal("Wrong Password.", errors.Last());
        // A wrong password reports an error and leaves the target method uncalled.
        Assert.Equal(0, fired);
        password.text = "goat";
        Find<Button>("OkButton").Press();
        Assert.Equal(1, fired);
        // The right password calls the target once and closes the popup.
        Assert.Null(Object.FindObjectOfType<InputField>());
    }

    [Fact]
    public void SceneSwitchingCanvasFadesInLoadsActivatesAndFadesOut()
    {
        SceneManager.Load("MoreFunScene");
        bool done = false;
        var canvas = new GameObject("SceneSwitchingCanvas", typeof(Canvas)).AddComponent<SceneSwitchingCanvas>();
        var background = new GameObject("Background");
        background.transform.SetParent(canvas.transform, false);
        canvas.backgroundImage = background.AddComponent<AnimatingImage>();
        Animator animator = canvas.backgroundImage.GetComponent<Animator>();
        canvas.Fade("GamePlayScene", () => done = true);
        // The fade-in starts at once.
        Assert.True(animator.GetBool("FadeIn"));
        Frames(1f);
        Assert.Equal("MoreFunScene", ActiveScene()); // loading waits for the fade-in
        canvas.backgroundImage.SendMessage("OnFadeInComplete"); // the fade-in clip's event
        Frames(0.6f);
        Assert.Equal("GamePlayScene", ActiveScene());
        Assert.False(animator.GetBool("FadeOut"));
        Frames(0.3f);
        // The fade-out starts only some time after the new scene is active.
        Assert.True(animator.GetBool("FadeOut"));
        canvas.backgroundImage.SendMessage("OnFadeOutComplete"); // the fade-out clip's event
        Frames(0.1f);
        Assert.True(done);
        // Unity's == is true once the canvas has been destroyed.
        Assert.True(canvas == null);
    }

    [Fact]
    public void InfoTextShowsUntilHiddenForATimeOrBlinking()
    {
        var info = new GameObject("Info").AddComponent<InfoText>();
        info.ShowTempMessage("Soon gone");
        info.ShowMessage("Stays"); // a new message cancels the pending hide
        Frames(3f);
        Assert.True(info.gameObject.activeSelf);
        Assert.Equal("Stays", info.GetComponent<Text>().text);
        info.ShowTempMessage("Soon gone", 2);
        Frames(1.9f);
        Assert.True(info.gameObject.activeSelf);
        Frames(0.2f);
        Assert.False(info.gameObject.activeSelf);
        info.ShowBlinkingMessage("Blink", 0.5f, 4);
        var shown = new List<bool>();
        for (int i = 0; i < 5; i++) { Frames(0.5f); shown.Add(info.gameObject.activeSelf); }
        // Sampled every 0.5 s for 2.5 s; only the second sample finds the message shown.
        Assert.Equal(new[] { false, true, false, false, false }, shown);
    }

    [Fact]
    public void PulsateScalesWithinItsRangeAndRestoresWhenDisabled()
    {
        var go = new GameObject("Pulse");
        // Inactive while the private fields are set, so Pulsate starts with them.
        go.SetActive(false);
        var pulse = go.AddComponent<Pulsate>();
        Scenes.Set(pulse, "pulseRange", 0.2f);
        Scenes.Set(pulse, "playAtLaunch", true);
        go.SetActive(true);
        // Starts at 1 minus the range.
        Assert.Equal(0.8f, go.transform.localScale.x, 3);
        Frames(0.5f);
        // From 0.8 to 1.2 in 0.5 s is 0.8 per second; then 0.5 s back down to 0.8 and 0.3 s up
        // gives 0.8 + 0.24 = 1.04.
        Assert.Equal(1.2f, go.transform.localScale.x, 2);
        Frames(0.8f);
        Assert.Equal(1.04f, go.transform.localScale.x, 2); // back down to 0.8, then 0.3 s of the way up again
        go.SetActive(false);
        // Disabling puts the scale back to one.
        Assert.Equal(Vector3.one, go.transform.localScale);
    }

    [Fact]
    public void DayNightAndPlatformObjectsShowOnlyWhereTheyFit()
    {
        KTUtils.IsNightTime = true;
        GameObject day = new GameObject("Sun"), night = new GameObject("Moon");
        var hideShow = new GameObject("TimeObjects").AddComponent<TimeSpecificHideShow>();
        Scenes.Set(hideShow, "dayObjects", new[] { day });
        Scenes.Set(hideShow, "nightObjects", new[] { night });
        // The enum is private and nested, so it is fetched by reflection and parsed from its
        // member name.
        Type platformType = typeof(PlatformSpecific).GetNestedType("PlatformType", BindingFlags.NonPublic);
        GameObject Marked(string platform)
        {
            var marked = new GameObject(platform).AddComponent<PlatformSpecific>();
            Scenes.Set(marked, "showPlatform", Enum.Parse(platformType, platform));
            return marked.gameObject;
        }
        GameObject ios = Marked("kIOS"), android = Marked("kAndroid");
        Frames(0.1f);
        Assert.False(day.activeSelf);
        Assert.True(night.activeSelf);
        Assert.False(ios.activeSelf);
        Assert.True(android.activeSelf);

        // The new objects are made while the platform reads as iPhone, and the earlier objects
        // keep their state.
        Application.platform = RuntimePlatform.IPhonePlayer;
        ios = Marked("kIOS");
        android = Marked("kAndroid");
        Frames(0.1f);
        // The platform is set back before the asserts, so the objects keep what they decided when
        // they started.
        Application.platform = RuntimePlatform.Android;
        Assert.True(ios.activeSelf);
        Assert.False(android.activeSelf);
    }

    // ---- driving the player ----

    // A fresh app run: the services' once-per-run guards and the store's state start over.
    // Quits and starts the app again at the main menu (PlayerPrefs stay); returns the open alert's message.
    string Launch()
    {
        // Resets the loop and launch state but not PlayerPrefs, so saved counts carry over between
        // launches.
        EngineLoop.Reset();
        FreshLaunch();
        SceneManager.Load("MainMenuScene");
        Frames(0.1f);
        // Null when no text named "Message" is shown.
        return AlertMessage();
    }

    static string ActiveScene() { return SceneManager.GetActiveScene().name; }

    static bool LocationHighScoreShown()
    {
        // Whether the first environment button's HighScore child is shown.
        return Object.FindObjectsOfType<EnvironmentButton>()[0].transform.Find("HighScore").gameObject.activeSelf;
    }

    static T Find<T>(string name) where T : Component
    {
        // Single throws unless exactly one component of that type has the name.
        return Object.FindObjectsOfType<T>().Single(c => c.name == name);
    }

    static string AlertMessage()
    {
        return Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == "Message")?.text;
    }

    static void Tap(string button)
    {
        Assert.True(Find<Button>(button).Press());
        Frames(0.1f);
    }

    static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Frames(0.1f);
    }

    static void TapScreen(float x, float y)
    {
        // Pressed for one frame of 1/30 s, then released at the same point.
        Input.PressMouse(0, new Vector3(x, y, 0));
        Frames(1f / 30f);
        Input.ReleaseMouse(0, new Vector3(x, y, 0));
    }

    static void AssertGamePlayLoadsBehindTheBar()
    {
        // The bar is looked up before time runs, while the loading canvas exists.
        Image bar = Object.FindObjectOfType<LoadingCanvas>().transform.Find("ProgressBar").GetComponent<Image>();
        Frames(1f);
        Assert.NotEqual("GamePlayScene", ActiveScene());
        // After 1 s the scene is still loading and the bar is part filled.
        Assert.InRange(bar.fillAmount, 0.1f, 0.9f);
        Frames(4f);
        Assert.Equal("GamePlayScene", ActiveScene());
        // After a further 4 s the game scene is active and the bar is full.
        Assert.Equal(1f, bar.fillAmount);
    }
}
