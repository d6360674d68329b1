// Stand-in for Plugin.Settings (Xam.Plugins.Settings): values live in the Xamarin.Essentials stand-in's
// preferences file.
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);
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
        public string GetValueOrDefault(string key, string defaultValue) => Preferences.Get(key, defaultValue);

        public bool GetValueOrDefault(string key, bool defaultValue) => Preferences.Get(key, defaultValue);

        public bool AddOrUpdateValue(string key, string value)
        {
            Preferences.Set(key, value);
            return true;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            Preferences.Set(key, value);
            return true;
        }
    }
}
