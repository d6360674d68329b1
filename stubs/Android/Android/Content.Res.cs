// Stand-in for Android.Content.Res (Mono.Android): the resources of this device, whose screen is
// 1080 x 2340 px at density 2.75 (440 dpi) with a 24 dp status bar.
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        internal static readonly Resources Device = new Resources();

        const int StatusBarHeight = 0x01050000;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2340, Density = 2.75f };

        public int GetIdentifier(string name, string defType, string defPackage) =>
            defPackage == "android" && defType == "dimen" && name == "status_bar_height" ? StatusBarHeight : 0;

        public int GetDimensionPixelSize(int id) =>
            id == StatusBarHeight ? (int)(24 * DisplayMetrics.Density) : throw new NotFoundException($"Resource ID #0x{id:x}");

        public string GetString(int id) => throw new NotFoundException($"String resource ID #0x{id:x}");

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
