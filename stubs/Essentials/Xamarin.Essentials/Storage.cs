// Stand-in for Xamarin.Essentials FileSystem, Preferences and SecureStorage: each store is a JSON file
// in the data folder (TORLAZA_HOME, else a folder in the temp dir), written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory =>
            Environment.GetEnvironmentVariable("TORLAZA_HOME") is string home && home.Length > 0
                ? home
                : Path.Combine(Path.GetTempPath(), "TorlaZa");
    }

    static class Store
    {
        static readonly object gate = new object();

        static string PathOf(string name) => Path.Combine(FileSystem.AppDataDirectory, name + ".json");

        static Dictionary<string, string> Read(string name)
        {
            var path = PathOf(name);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public static string Get(string name, string key)
        {
            lock (gate)
                return Read(name).TryGetValue(key, out var value) ? value : null;
        }

        public static bool Change(string name, string key, string value)
        {
            lock (gate)
            {
                var values = Read(name);
                var had = values.ContainsKey(key);
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(PathOf(name), JsonSerializer.Serialize(values));
                return had;
            }
        }
    }

    public static class Preferences
    {
        const string Name = "preferences";

        public static string Get(string key, string defaultValue) => Store.Get(Name, key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            bool.TryParse(Store.Get(Name, key), out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Store.Change(Name, key, value);

        public static void Set(string key, bool value) => Store.Change(Name, key, value.ToString());
    }

    /// <summary>
    /// Values are written as plain JSON text in the data folder, unlike Xamarin.Essentials, whose
    /// SecureStorage encrypts them with a key kept in the Android keystore.
    /// </summary>
    public static class SecureStorage
    {
        const string Name = "securestorage";

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.Get(Name, key));

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Store.Change(Name, key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Change(Name, key, null);
    }
}
