// Stand-in for Unity Remote Config's Unity.RemoteConfig (the service is not here): FetchConfigs
// answers on the next frame from RemoteConfig/remote-config.json under the program's folder (the build
// copies it there from stubs/RemoteConfig/),
// fills appConfig with its keys and raises FetchCompleted with origin Remote; without that file (offline)
// the config is empty and the origin is Default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Unity.RemoteConfig
{
    public enum ConfigOrigin { Default, Cached, Remote }

    public struct ConfigResponse
    {
        public ConfigOrigin requestOrigin;
    }

    public class RuntimeConfig
    {
        internal Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        public string[] GetKeys() { return values.Keys.ToArray(); }

        public string GetString(string key, string defaultValue = "")
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            JsonElement v;
            int i;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out i) ? i : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) ? v.GetBoolean() : defaultValue;
        }
    }

    public static class ConfigManager
    {
        public static event Action<ConfigResponse> FetchCompleted;
        public static RuntimeConfig appConfig { get; } = new RuntimeConfig();

        public static void FetchConfigs<TUser, TApp>(TUser userAttributes, TApp appAttributes) where TUser : struct where TApp : struct
        {
            UnityEngine.NextFrame.Run(() =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "remote-config.json");
                var response = new ConfigResponse { requestOrigin = ConfigOrigin.Default };
                appConfig.values = new Dictionary<string, JsonElement>();
                if (File.Exists(path))
                {
                    appConfig.values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
                    response.requestOrigin = ConfigOrigin.Remote;
                }
                FetchCompleted?.Invoke(response);
            });
        }
    }
}
