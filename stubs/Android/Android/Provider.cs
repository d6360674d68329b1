// Stand-in for Android.Provider (Mono.Android): the device's settings, kept by its ContentResolver.
using System.Globalization;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name) =>
                name == AndroidId ? resolver.AndroidId : null;
        }

        public static class System
        {
            public const string FontScale = "font_scale";
            public const string ScreenBrightness = "screen_brightness";

            public static string GetString(ContentResolver resolver, string name)
            {
                lock (resolver.SystemSettings)
                    return resolver.SystemSettings.TryGetValue(name, out var value) ? value : null;
            }

            public static float GetFloat(ContentResolver resolver, string name) =>
                float.Parse(GetString(resolver, name) ?? throw new SettingNotFoundException(name), CultureInfo.InvariantCulture);

            /// <summary>
            /// Every write succeeds here; on Android writing system settings needs the
            /// WRITE_SETTINGS permission, and without it a SecurityException is thrown.
            /// </summary>
            public static bool PutFloat(ContentResolver resolver, string name, float value)
            {
                lock (resolver.SystemSettings)
                    resolver.SystemSettings[name] = value.ToString(CultureInfo.InvariantCulture);
                return true;
            }
        }

        public class SettingNotFoundException : Java.Lang.Exception
        {
            public SettingNotFoundException(string name) : base(name) { }
        }
    }

    public static class CalendarContract
    {
        public static class Events
        {
            public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.calendar/events");
        }
    }
}
