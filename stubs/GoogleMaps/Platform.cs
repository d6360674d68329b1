// Stand-in for the Android part of Xamarin.Forms.GoogleMaps: the platform config and Init. No native
// map is drawn here, so no Google Play services marker stands behind a descriptor.
using Android.App;
using Android.OS;
using Xamarin.Forms.GoogleMaps.Android;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        internal static PlatformConfig Config { get; private set; }

        public static void Init(Activity activity, Bundle bundle, PlatformConfig config = null)
        {
            Config = config ?? new PlatformConfig();
        }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    using Xamarin.Forms.GoogleMaps.Android.Factories;

    public sealed class PlatformConfig
    {
        public IBitmapDescriptorFactory BitmapDescriptorFactory { get; set; }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android.Factories
{
    public interface IBitmapDescriptorFactory
    {
        object ToNative(BitmapDescriptor descriptor);
    }
}
