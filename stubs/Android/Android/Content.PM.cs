// Stand-in for Android.Content.PM (Mono.Android): Android does not run here. The installed app is
// described by the AndroidManifest.xml beside it, as Android reads it from the APK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    public class ApplicationInfo
    {
        public int LabelRes { get; internal set; }
        public Java.Lang.ICharSequence NonLocalizedLabel { get; internal set; }
    }

    public class PackageManager
    {
        internal static readonly PackageManager Device = new PackageManager();

        PackageManager()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            var manifest = File.Exists(file) ? XDocument.Load(file).Root : null;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            Own = new PackageInfo
            {
                PackageName = (string)manifest?.Attribute("package") ?? Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant(),
                VersionCode = (int?)manifest?.Attribute(android + "versionCode") ?? 1,
                VersionName = (string)manifest?.Attribute(android + "versionName") ?? "1.0"
            };
            Application = new ApplicationInfo
            {
                NonLocalizedLabel = new Java.Lang.String((string)manifest?.Element("application")?.Attribute(android + "label") ?? Own.PackageName)
            };
        }

        // Other apps on the device (LINE, JKOPAY, Umaji...): none unless the host installs them.
        public static ISet<string> InstalledPackages { get; } = new HashSet<string>();

        internal PackageInfo Own { get; }

        internal ApplicationInfo Application { get; }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == Own.PackageName)
                return Own;
            if (InstalledPackages.Contains(packageName))
                return new PackageInfo { PackageName = packageName };
            throw new NameNotFoundException(packageName);
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}
