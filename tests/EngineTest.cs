using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of the tests: a fresh player (no objects, time zero) and PlayerPrefs in a folder of its own.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>The app's static start-once guards back to a fresh launch (PlayerPrefs stay).</summary>
    protected static void FreshLaunch()
    {
        foreach (Type type in new[] { typeof(Initializor), typeof(RemoteConfigManager), typeof(IAPController) })
            SetStatic(type, "isInitialized", false);
        SetStatic(typeof(RateNativeDialog), "hasCheckedForPrompt", false);
        SetStatic(typeof(Purchaser), "m_StoreController", null);
        SetStatic(typeof(Purchaser), "m_StoreExtensionProvider", null);
        typeof(RemoteConfigManager).GetProperty("PrivacyPolicyURL").SetValue(null, null);
    }

    static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    /// <summary>Runs frames of 1/30 s for the given time.</summary>
    protected static void Frames(float seconds) { EngineLoop.Run(seconds); }
}
