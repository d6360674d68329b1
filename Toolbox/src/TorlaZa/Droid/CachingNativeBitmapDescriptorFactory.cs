using System.Collections.Concurrent;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Android.Factories;

namespace TorlaZa.Droid
{
    /// <summary>
    /// 地圖標記圖示：同一顏色的標記共用一個原生圖示，不必每個Pin重新產生
    /// </summary>
    public sealed class CachingNativeBitmapDescriptorFactory : IBitmapDescriptorFactory
    {
        private readonly ConcurrentDictionary<Color, object> _cache = new ConcurrentDictionary<Color, object>();

        public object ToNative(BitmapDescriptor descriptor)
        {
            // A default marker is Google's pin tinted by hue, 0 to 360 degrees.
            return _cache.GetOrAdd(descriptor.Color, color => (float)(color.Hue * 360f % 360f));
        }
    }
}
