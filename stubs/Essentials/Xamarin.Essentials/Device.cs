// Stand-in for Xamarin.Essentials DeviceInfo and Geolocation: the values an Android phone would report.
// The location comes from the TORLAZA_LOCATION setting ("latitude,longitude"); without it there is no fix.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;

        DeviceIdiom(string name) => this.name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other) => name == other.name;

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed here, unlike Xamarin.Essentials, which reports Virtual on an emulator.
        /// </summary>
        public static DeviceType DeviceType => DeviceType.Physical;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public enum GeolocationAccuracy
    {
        Medium = 3
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The request's accuracy is ignored here, unlike Xamarin.Essentials, which passes it on to
        /// the platform location request.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var parts = Environment.GetEnvironmentVariable("TORLAZA_LOCATION")?.Split(',');
            if (parts?.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                return Task.FromResult(new Location(latitude, longitude));
            return Task.FromResult<Location>(null);
        }
    }
}
