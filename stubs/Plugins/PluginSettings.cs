// Replacement for Plugin.Settings (Xam.Plugins.Settings): keeps the values in a small JSON file in
// the app's data folder, so a value written now is read after the next start.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "settings.json");

        static Dictionary<string, JToken> ReadAll()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JToken>();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            return ReadAll().TryGetValue(key, out JToken value) ? value.ToObject<T>() : defaultValue;
        }

        /// <summary>
        /// Any value JSON.NET can write is stored here, while Plugin.Settings accepts only its
        /// basic types.
        /// </summary>
        public bool AddOrUpdateValue<T>(string key, T value)
        {
            Dictionary<string, JToken> all = ReadAll();
            all[key] = JToken.FromObject(value);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
            return true;
        }
    }
}
