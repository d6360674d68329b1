// Stand-in for Android.Manifest, Android.Runtime, Android.Util, Android.Text and Android.Accounts
// (Mono.Android): Android does not run here.
using System;

namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; internal set; }
        public int HeightPixels { get; internal set; }
        public float Density { get; internal set; }
    }

    // Logcat is the console's error stream here.
    public static class Log
    {
        public static int Error(string tag, string msg)
        {
            Console.Error.WriteLine($"E/{tag}: {msg}");
            // Always 0 here; Android's Log.e returns the number of bytes written.
            return 0;
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        TextFlagNoSuggestions = 0x80000
    }
}

namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public string Type { get; }
    }
}
