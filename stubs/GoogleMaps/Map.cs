// Stand-in for Xamarin.Forms.GoogleMaps.Map: there is no native map, so moving the camera takes effect
// at once and the map keeps its camera, region and pins as the model the host shows.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        public static readonly BindableProperty SelectedPinProperty =
            BindableProperty.Create(nameof(SelectedPin), typeof(Pin), typeof(Map), default(Pin), BindingMode.TwoWay);

        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty InitialCameraUpdateProperty =
            BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map), default(CameraUpdate),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // The camera moves as soon as the property is set, and VisibleRegion keeps its
                    // previous value; the GoogleMaps map applies the initial update when its
                    // native map is ready.
                    if (newValue is CameraUpdate update)
                        ((Map)bindable).CameraPosition = new CameraPosition(update.Position);
                });

        static readonly BindablePropertyKey CameraPositionPropertyKey =
            BindableProperty.CreateReadOnly(nameof(CameraPosition), typeof(CameraPosition), typeof(Map), default(CameraPosition));

        public static readonly BindableProperty CameraPositionProperty = CameraPositionPropertyKey.BindableProperty;

        static readonly BindablePropertyKey VisibleRegionPropertyKey =
            BindableProperty.CreateReadOnly(nameof(VisibleRegion), typeof(MapSpan), typeof(Map), default(MapSpan));

        public static readonly BindableProperty VisibleRegionProperty = VisibleRegionPropertyKey.BindableProperty;

        readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

        public IList<Pin> Pins => pins;

        public Pin SelectedPin
        {
            get => (Pin)GetValue(SelectedPinProperty);
            set => SetValue(SelectedPinProperty, value);
        }

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public CameraUpdate InitialCameraUpdate
        {
            get => (CameraUpdate)GetValue(InitialCameraUpdateProperty);
            set => SetValue(InitialCameraUpdateProperty, value);
        }

        public CameraPosition CameraPosition
        {
            get => (CameraPosition)GetValue(CameraPositionProperty);
            private set => SetValue(CameraPositionPropertyKey, value);
        }

        public MapSpan VisibleRegion
        {
            get => (MapSpan)GetValue(VisibleRegionProperty);
            private set => SetValue(VisibleRegionPropertyKey, value);
        }

        public UiSettings UiSettings { get; } = new UiSettings();

        /// <summary>
        /// Only the span's centre reaches the camera: the zoom that GoogleMaps derives from the
        /// span's size is not kept, since this stub's CameraPosition has no zoom.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
            CameraPosition = new CameraPosition(mapSpan.Center);
        }
    }

    public sealed class UiSettings
    {
        public bool MapToolbarEnabled { get; set; }

        public bool CompassEnabled { get; set; }
    }

    public sealed class CameraPosition
    {
        public CameraPosition(Position target)
        {
            Target = target;
        }

        public Position Target { get; }
    }

    public sealed class CameraUpdate
    {
        internal CameraUpdate(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }
}

namespace Xamarin.Forms.GoogleMaps.Helpers
{
    using System;
    using System.Globalization;

    // Reads "latitude, longitude" as a camera update to that position.
    public class CameraUpdateConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = value?.Split(',');
            if (parts == null || parts.Length != 2)
                throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(CameraUpdate)}");

            return new CameraUpdate(new Position(
                double.Parse(parts[0], CultureInfo.InvariantCulture),
                double.Parse(parts[1], CultureInfo.InvariantCulture)));
        }
    }
}
