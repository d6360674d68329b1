// Stand-in for Android.Content (Mono.Android): Android does not run here. One device, one app: every
// context shares its package, resources and settings. Activities the app starts are handed to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Context : Java.Lang.Object
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        // Every activity the app starts (a browser, the dialer, the store, the calendar, home...).
        public static event Action<Intent> ActivityStarted;

        // The device's data folder: TORLAZA_HOME, else one in the temp folder.
        internal static string DataFolder => Environment.GetEnvironmentVariable("TORLAZA_HOME") ?? Path.Combine(Path.GetTempPath(), "TorlaZa");

        public Context ApplicationContext => Application.Context;

        public ContentResolver ContentResolver => ContentResolver.Device;

        public PackageManager PackageManager => PackageManager.Device;

        public string PackageName => PackageManager.Device.Own.PackageName;

        public ApplicationInfo ApplicationInfo => PackageManager.Device.Application;

        public Resources Resources => Resources.Device;

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => ActivityStarted?.Invoke(intent);

        public Permission CheckSelfPermission(string permission)
        {
            lock (granted)
                return granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        internal static void Grant(IEnumerable<string> permissions)
        {
            lock (granted)
                granted.UnionWith(permissions);
        }
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly List<string> categories = new List<string>();

        public Intent() { }

        public Intent(string action) => Action = action;

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public Net.Uri Data { get; private set; }

        public IList<string> Categories => categories;

        public ActivityFlags Flags { get; private set; }

        public string Package { get; private set; }

        // Null until an extra is put, as on Android.
        public Bundle Extras { get; private set; }

        // What the started activity answers, for those that answer here.
        internal Func<(Result, Intent)> Answer { get; set; }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent SetData(Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, long value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        internal Intent Put(string name, object value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public bool HasExtra(string name) => Extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => Extras?.GetString(name);
    }

    // The device's settings store.
    public class ContentResolver
    {
        internal static readonly ContentResolver Device = new ContentResolver();

        // Android keeps no font_scale until the user changes the font size.
        internal readonly Dictionary<string, string> SystemSettings = new Dictionary<string, string>
        {
            ["screen_brightness"] = "102"
        };

        // ANDROID_ID: 16 hex digits made on first use and kept in the device's data folder.
        internal string AndroidId
        {
            get
            {
                var folder = Context.DataFolder;
                var file = Path.Combine(folder, "android_id");
                lock (this)
                {
                    if (!File.Exists(file))
                    {
                        Directory.CreateDirectory(folder);
                        File.WriteAllText(file, Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant());
                    }
                    return File.ReadAllText(file).Trim();
                }
            }
        }
    }
}
