/*
 * A Xamarin.Forms view for picking a station in two steps, first an area and then a station within
 * it, from DataSource strings that each hold an area prefix followed by a station name. Assigning
 * DataSource goes through OnPropertyChanged into SetPickerSource, which rebuilds the Area list.
 * Choosing an area from the action sheet calls SetArea, which fills Station with the matching
 * entries and strips the prefix from each. Confirm joins PickedArea and PickedStation again, and
 * Cancel passes an empty string; both go through OnItemSelected, which resets the labels and runs
 * SelectedCommand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using PRISALIN.Support;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StationPickView : ContentView
    {
        /// <summary>
        /// 資料、車站名稱集合
        /// </summary>
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(ObservableCollection<string>), typeof(StationPickView), null);

        public ObservableCollection<string> DataSource
        {
            get { return (ObservableCollection<string>)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// 選擇事件命令
        /// </summary>
        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(nameof(SelectedCommand), typeof(System.Windows.Input.ICommand), typeof(StationPickView), default(System.Windows.Input.ICommand));

        public System.Windows.Input.ICommand SelectedCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(SelectedCommandProperty); }
            set { SetValue(SelectedCommandProperty, value); }
        }

        /// <summary>
        /// 已選車站
        /// </summary>
        public static readonly BindableProperty SelectedStationProperty = BindableProperty.Create(nameof(SelectedStation), typeof(string), typeof(StationPickView), string.Empty);

        public string SelectedStation
        {
            get { return (string)GetValue(SelectedStationProperty); }
            set { SetValue(SelectedStationProperty, value); }
        }

        /// <summary>
        /// 區域集合
        /// </summary>
        public ObservableCollection<string> Area { get; set; }

        /// <summary>
        /// 車站集合
        /// </summary>
        public ObservableCollection<string> Station { get; set; }

        /// <summary>
        /// 已選區域
        /// </summary>
        public string PickedArea { get; set; } = string.Empty;

        /// <summary>
        /// 已選車站
        /// </summary>
        public string PickedStation { get; set; } = string.Empty;

        public StationPickView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 設定選擇來源
        /// </summary>
        /// <param name="area">選取的區域</param>
        /// <returns>第一個預設的區域</returns>
        public string SetPickerSource(string area = "")
        {
            try
            {
                // Each entry is cut to its area with ParseStationArea, and Distinct removes
                // repeats, so several stations of one area give one Area item.
                var areas = DataSource.Select(s => ParseStationArea(s));
                Area = areas.Distinct().ToList().ToObservableCollection();

                // With no area given, Station stays empty, so tapping the station label does
                // nothing until an area has been picked.
                if ((!string.IsNullOrEmpty(area)) && Area.Any())
                {
                    // Keeps the entries that start with the area and cuts that prefix off. For
                    // example, the entry "X市Y" with the area "X市" gives the station "Y".
                    Station = DataSource.Where(f => f.StartsWith(area)).Select(s => s.Substring(area.Length, s.Length - area.Length)).ToList().ToObservableCollection();
                }
                else
                {
                    Station = new ObservableCollection<string>();
                }
            }

            catch (Exception)
            {
            }

            // Returns the first station, or null when Station is empty, as it is after any call
            // with an empty area.
            return Station.FirstOrDefault();
        }

        /// <summary>
        /// 解析區域
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public string ParseStationArea(string source)
        {
            // The area ends at whichever of 市 or 縣 comes first. The index + 1 passed to GetLeft
            // counts the marker itself, so for "A市B縣C" the city index is 1, the county index is 3,
            // and "A市" is returned.
            var indexOfCity = source.IndexOf("市");
            var indexOfCounty = source.IndexOf("縣");

            if (indexOfCity > 0 && indexOfCounty < 0)
            {
                return source.GetLeft(indexOfCity + 1);
            }
            else if (indexOfCounty > 0 && indexOfCity < 0)
            {
                return source.GetLeft(indexOfCounty + 1);
            }
            else if (indexOfCity > 0 && indexOfCounty > 0)
            {
                if (indexOfCity < indexOfCounty)
                {
                    return source.GetLeft(indexOfCity + 1);
                }
                else
                {
                    return source.GetLeft(indexOfCounty + 1);
                }
            }

            // Reached when neither marker appears or either one sits at index 0. The whole string
            // then serves as its own area.
            return source;
        }

        /// <summary>
        /// Clears both the selection state and the labels before running the command. SetArea("")
        /// skips SetPickerSource, so the Station list stays as it was.
        /// </summary>
        public void OnItemSelected(string pickedStation)
        {
            try
            {
                SetStation("");
                SetArea("");

                // The command receives the joined area and station from Confirm, or "" from
                // Cancel. Nothing runs if no command is bound or CanExecute returns false.
                if ((SelectedCommand != null) && (SelectedCommand.CanExecute(pickedStation)))
                {
                    SelectedCommand.Execute(pickedStation);
                }
            }

            catch (Exception)
            {
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            try
            {
                // Only a DataSource change rebuilds the lists, and a null DataSource is skipped.
                // Passing "" also empties Station.
                if ((propertyName == DataSourceProperty.PropertyName) && (DataSource != null))
                {
                    SetPickerSource("");
                }
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 設定已選區域
        /// </summary>
        /// <param name="value"></param>
        public void SetArea(string value)
        {
            try
            {
                PickedArea = value;

                // The station label goes back to its placeholder on every area change, because the
                // earlier station may not belong to the new area. PickedStation itself is cleared
                // in lblArea_Tapped.
                lblStation.FormattedText = new FormattedString { Spans = { new Span { Text = "選擇車站", TextColor = Color.Gray } } };

                if (!String.IsNullOrEmpty(value))
                {
                    //切換地區資料
                    SetPickerSource(value);

                    // Setting Text replaces the gray placeholder span that was set earlier.
                    lblArea.Text = value;
                }
                else
                {
                    lblArea.FormattedText = new FormattedString { Spans = { new Span { Text = "選擇區域", TextColor = Color.Gray } } };
                }
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 設定已選車站
        /// </summary>
        /// <param name="value"></param>
        public void SetStation(string value)
        {
            try
            {
                PickedStation = value;

                // An empty value shows the gray placeholder instead of blank text.
                if (!String.IsNullOrEmpty(value))
                {
                    lblStation.Text = value;
                }
                else
                {
                    lblStation.FormattedText = new FormattedString { Spans = { new Span { Text = "選擇車站", TextColor = Color.Gray } } };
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
                // Both parts are required, and joining them undoes the prefix split done in
                // SetPickerSource.
                if ((!string.IsNullOrEmpty(PickedArea)) && (!string.IsNullOrEmpty(PickedStation)))
                {
                    OnItemSelected($"{PickedArea}{PickedStation}");
                }
                else
                {
                    // The toast message says that the area and station have not been chosen yet.
                    DataCentre.Instance.ToastMessage("尚未選好區域及車站", false);
                }
            }

            catch (Exception)
            {
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.OnItemSelected("");
            }

            catch (Exception)
            {
            }
        }

        private void lblArea_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Area.Any())
                {
                    // PickedStation is cleared as soon as the sheet opens, even if the user then
                    // cancels, so Confirm refuses until a station is chosen again.
                    PickedStation = string.Empty;

                    // One option is added for each area, and each option's action calls SetArea
                    // with its own name. The Cancel option has no action.
                    var config = new ActionSheetConfig
                    {
                        Options = Area.Select(s => new ActionSheetOption(s, () =>
                        {
                            SetArea(s);
                        })).ToList(),

                        Cancel = new ActionSheetOption("取消")
                    };

                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(config);
                }
            }

            catch (Exception)
            {
            }
        }

        private void lblStation_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Station.Any())
                {
                    // Cleared when the sheet opens. Picking an option restores it through
                    // SetStation, while cancelling leaves it empty.
                    PickedStation = string.Empty;

                    var config = new ActionSheetConfig
                    {
                        Options = Station.Select(s => new ActionSheetOption(s, () =>
                        {
                            this.SetStation(s);
                        })).ToList(),

                        Cancel = new ActionSheetOption("取消")
                    };

                    Acr.UserDialogs.UserDialogs.Instance.ActionSheet(config);
                }
            }

            catch (Exception)
            {
            }
        }
    }
}
