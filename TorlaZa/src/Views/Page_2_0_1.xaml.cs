/*
 * Code-behind for an order map page where the user picks a point in one of four ways: the device
 * location, an address search, a tapped station option or a station action sheet. Each route hands
 * off to the view model. It either calls SearchPinStation with a position, or goes through
 * SetPinOnMap, which reverse-geocodes the position, calls SetPointData and replaces the pin for
 * the view model's current MapPointType. Every handler catches and discards exceptions, so a
 * failing step silently ends the rest of that handler.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using PRISALIN.Support;
using Toolbox.Controls;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Order\\Page_2_0_1.xaml")]
    public partial class Page_2_0_1 : PageBase
    {
        #region Property
        /// <summary>
        /// Yields null whenever BindingContext is missing or is not a Page_2_0_1_ViewModel, so
        /// handlers using it fall into their empty catch in that case.
        /// </summary>
        private Page_2_0_1_ViewModel viewModel =>
            BindingContext == null ? null : BindingContext as Page_2_0_1_ViewModel;

        /// <summary>
        /// Holds whichever pin SetPinOnMap placed last, whatever its point type, not only the
        /// starting point.
        /// </summary>
        private Pin pinStaitingPosint { get; set; }
        private Pin pinDestination { get; set; }

        private Geocoder geocoder = new Geocoder();

        #endregion

        #region Method

        public Page_2_0_1()
        {
            try
            {
                InitializeComponent();
                // Runs on every appearance, so returning to this page re-centres the map and
                // re-requests the starting point.
                Appearing += PageAppearing;
                map.UiSettings.MapToolbarEnabled = true;
                map.UiSettings.CompassEnabled = false;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            try
            {
                // A handler is added each time the context changes to a matching view model.
                // Inside it, this.viewModel reads the current context rather than the captured
                // one.
                if (BindingContext is Page_2_0_1_ViewModel viewModel)
                {
                    viewModel.PropertyChanged += (s, e) =>
                    {
                        // Property names are matched as literal strings, so they must equal the
                        // view model's property names exactly. An entry gets focus only when its
                        // flag turns true while the position tab is shown.
                        if (e.PropertyName == "StartPointEntryVisible" && this.viewModel.PositionTabVisible &&
                            this.viewModel.StartPointEntryVisible)
                            entryStartPoint.Focus();
                        else if (e.PropertyName == "DestinatioEntryVisible" && this.viewModel.PositionTabVisible &&
                                 this.viewModel.DestinatioEntryVisible) entryDestination.Focus();
                    };
                }
            }
            catch (Exception)
            {
            }
        }

        private async void PageAppearing(object sender, EventArgs e)
        {
            try
            {
                var position = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                if (position != null)
                {
                    if (BindingContext is Page_2_0_1_ViewModel viewModel)
                    {
                        // The map is moved on the main thread because this runs after an await.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            map.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(position.Latitude, position.Longitude),
                                Distance.FromMeters(150)));

                        });
                        // The last two arguments are passed as empty strings. Coordinates are sent
                        // in their default string form.
                        var data = await ApiCentre.Instance.Request0402(viewModel.TypeID, position.Latitude.ToString(),
                            position.Longitude.ToString(), "", "");

                        if (data.list.Any())
                        {
                            // The first returned entry becomes the starting point. Its label is
                            // areaName and stnName joined with no separator.
                            var nearestData = data.list.FirstOrDefault();
                            viewModel.SetPointData(
                                new Position(nearestData.latitude.GetDouble(), nearestData.longitude.GetDouble()),
                                MapPointTypeEnum.StartingPoint, nearestData.areaName + nearestData.stnName);

                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        public async void SetPinOnMap(Position position, string pinName = "")
        {
            try
            {
                // With no point type selected there is nothing to tag the pin with, so nothing is
                // placed.
                if (viewModel.MapPointType == MapPointTypeEnum.None) return;

                var address = string.Empty;
                pinStaitingPosint = null;



                using (UserDialogs.Instance.Loading("取得地址..."))
                {
                    // Takes the first reverse-geocoded address, or null when none is found. The
                    // loading dialog closes when the using block ends.
                    address = (await geocoder.GetAddressesForPositionAsync(position)).FirstOrDefault();
                }
                pinStaitingPosint = new Pin
                {
                    Type = PinType.Place,
                    Label =  !string.IsNullOrEmpty(pinName) ? pinName : "",
                    Address = address,
                    Position = position,
                    Rotation = 0f,
                    Tag = viewModel.MapPointType,
                    Icon = BitmapDescriptorFactory.DefaultMarker(
                        Color.FromHex(viewModel.MapPointType.GetCode()))
                };
                viewModel.SetPointData(position, viewModel.MapPointType, !string.IsNullOrEmpty(pinName) ? pinName : "");
                // Pins are keyed by their MapPointType tag, so this keeps at most one pin per
                // point type. When no such pin exists, Remove receives null and nothing is
                // removed.
                map.Pins.Remove(map.Pins.FirstOrDefault(f =>
                    f.Tag is MapPointTypeEnum && (MapPointTypeEnum)f.Tag == viewModel.MapPointType));
                map.Pins.Add(pinStaitingPosint);
                // Centres on the new pin with a 500 m radius and selects it so its label and
                // address show.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(pinStaitingPosint.Position,
                    Distance.FromMeters(500)));
                map.SelectedPin = pinStaitingPosint;
            }
            catch (Exception)
            {
            }
        }

        private async void SearchEntry_Completed(object sender, EventArgs e)
        {
            try
            {
                if (sender is ExtEntry entry)
                {
                    using (UserDialogs.Instance.Loading("取得位置..."))
                    {
                        var locations = await geocoder.GetPositionsForAddressAsync(entry.Text);
                        // On no match, the user is told, focus returns to the entry for a new
                        // keyword, and the map is left unchanged.
                        if (locations.Count() < 1)
                        {
                            DataCentre.Instance.ToastMessage("找不到符合的位置請重新輸入搜尋關鍵字", false);
                            entry.Focus();
                            return;
                        }


                        // Only the first geocoded match is used, both for the 200 m view and for
                        // the station search.
                        map.MoveToRegion(MapSpan.FromCenterAndRadius(locations.FirstOrDefault(),
                            Distance.FromMeters(200)));
                        viewModel.SearchPinStation(locations.FirstOrDefault());
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void StationOption_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (sender is View btn)
                {
                    // The tapped view's BindingContext carries the station option it was built
                    // from.
                    if (btn.BindingContext is StationOptionData data)
                    {
                        viewModel.PositionTabVisible = true;
                        // Both entry flags are set false, so the focus handler registered in
                        // OnBindingContextChanged does not grab focus while the pin is placed.
                        viewModel.StartPointEntryVisible = false;
                        viewModel.DestinatioEntryVisible = false;
                        // Not awaited, since SetPinOnMap is async void; this handler returns
                        // before the address lookup finishes.
                        SetPinOnMap(new Position(data.Latitude, data.Longitude), data.StationName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void BtnConfirm_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (sender is View btn)
                {
                    // While the select-pin mode is visible, the map's camera target, the point at
                    // the centre of the view, is used as the search position. Otherwise the button
                    // acts as back.
                    if (viewModel.MapSelectPinVisible)
                    {
                        viewModel.SearchPinStation(map.CameraPosition.Target);
                    }
                    else
                    {
                        viewModel.BackCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void BtmMoreStation_Clicked(object sender, EventArgs e)
        {
            try
            {
                var stationList = viewModel.FullStationList;
                // Labels look like "Main St (1.2km)". Below, the text before the first space
                // ("Main") is kept, and the picked label's position in the list finds its station.
                var stationNameArray = stationList.Select(s => s.StationName + " (" + s.Distance + "km)").ToList();
                // The sheet is shown with an empty title and no destructive button. The cancel
                // label returned here is checked on the next line.
                var res = await DisplayActionSheet("", "取消", null, stationNameArray.ToArray());
                if (res == "取消")
                    return;

                var searchKey = res.Split(' ')[0];

                // The chosen label is mapped back by its index. If two stations produce identical
                // labels, the first one is picked.
                var selected = stationList.ElementAt(stationNameArray.IndexOf(res));
                viewModel.PositionTabVisible = true;
                viewModel.StartPointEntryVisible = false;
                viewModel.DestinatioEntryVisible = false;
                SetPinOnMap(new Position(selected.Latitude, selected.Longitude), selected.StationName);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
