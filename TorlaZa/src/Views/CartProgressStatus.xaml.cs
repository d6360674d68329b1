using PRISALIN.Support;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
#if false // namespaces this app does not have
using TorlaZa.MVVM.Models.Entities;
using Utility.AppSetting;
#endif
using Utility.Toolbox;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class CartProgressStatus : ContentView
    {
        public static readonly BindableProperty StatusHistoryProperty =
            BindableProperty.Create(nameof(StatusHistory), typeof(Dictionary<string, string>), typeof(CartProgress), null, BindingMode.TwoWay);
        public static readonly BindableProperty StatusProperty =
            BindableProperty.Create(nameof(Status), typeof(string), typeof(CartProgress), null, BindingMode.TwoWay);

        public Dictionary<string, string> StatusHistory
        {
            get { return (Dictionary<string, string>)GetValue(StatusHistoryProperty); }
            set { SetValue(StatusHistoryProperty, value); }
        }

        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public CartProgressStatus()
        {
            try
            {
                InitializeComponent();
                this.HorizontalOptions = LayoutOptions.Center;
                this.grid.WidthRequest = DataCentre.Instance.BasicSpace * 320;
            }
            catch (Exception)
            {
            }
        }

        public void RefreshData()
        {
            try
            {
                // Draws nothing until both a status and at least one history entry exist, so the
                // bindings can arrive in either order.
                if (string.IsNullOrEmpty(Status) || StatusHistory == null || !StatusHistory.Any())
                {
                    return;
                }
                // Swaps the rows declared in XAML for two rows: the step image in row 0 and the
                // date labels in row 1, sized 70 and 30 times BasicSpace.
                grid.RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition(){ Height = new GridLength(DataCentre.Instance.BasicSpace * 70, GridUnitType.Absolute) },
                    new RowDefinition(){ Height = new GridLength(DataCentre.Instance.BasicSpace * 30, GridUnitType.Absolute) }
                };
                // Only statuses "0" to "3" and "5" or "6" draw anything; any other value leaves
                // the grid as it is.
                switch (Status)
                {
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                        grid.ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition()
                        };
                        grid.Children.Clear();
                        // The image spans all four columns, and status N picks image
                        // progress4_(N+1).
                        grid.Children.Add(new Image() { Source = Status == "0" ? "progress4_1" : Status == "1" ? "progress4_2" : Status == "2" ? "progress4_3" : Status == "3" ? "progress4_4" : "progress4_1" }, 0, 4, 0, 1);
                        foreach (KeyValuePair<string, string> status in StatusHistory)
                        {
                            // Each history key is a step index and picks the column for its date.
                            int iOrder = status.Key.GetInt(0);
                            // Only keys 0 to 3 fit the four columns.
                            if (iOrder < 4)
                            {
                                // History values are read as "yyyy/MM/dd HH:mm:ss". The label puts
                                // the year on one line and MM/dd below it, and an empty value
                                // gives a blank label.
                                DateTime dTime = status.Value.GetDateTime("yyyy/MM/dd HH:mm:ss");
                                grid.Children.Add(new Label()
                                {
                                    Text = string.IsNullOrEmpty(status.Value) ? "" : $"{dTime.ToString("yyyy")}{Environment.NewLine}{dTime.ToString("MM/dd")}",
                                    FontSize = DataCentre.Instance.BasicFont * 10,
                                    BackgroundColor = Color.Transparent,
                                    TextColor = Color.FromHex("#3F95F0"),
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Start,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Start,
                                }, iOrder, 1);
                            }
                        }
                        break;
                    case "5":
                    case "6":
                        grid.ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition(),
                            new ColumnDefinition()
                        };
                        grid.Children.Clear();
                        // The image spans all six columns.
                        grid.Children.Add(new Image() { Source = Status == "5" ? "progress6_5" : Status == "6" ? "progress6_6" : "progress6_5" }, 0, 6, 0, 1);
                        foreach (KeyValuePair<string, string> status in StatusHistory)
                        {
                            int iOrder = status.Key.GetInt(0);
                            // Keys 0 to 6 map onto six columns. Keys below 4 keep their own
                            // column, and higher keys shift left by one, so key 5 goes in column 4
                            // and key 6 in column 5.
                            if (iOrder < 7)
                            {
                                DateTime dTime = status.Value.GetDateTime("yyyy/MM/dd HH:mm:ss");
                                grid.Children.Add(new Label()
                                {
                                    Text = string.IsNullOrEmpty(status.Value) ? "" : $"{dTime.ToString("yyyy")}{Environment.NewLine}{dTime.ToString("MM/dd")}",
                                    FontSize = DataCentre.Instance.BasicFont * 10,
                                    BackgroundColor = Color.Transparent,
                                    TextColor = (iOrder < 4) ? Color.FromHex("#3F95F0") : Color.Red,
                                    HorizontalOptions = LayoutOptions.Fill,
                                    VerticalOptions = LayoutOptions.Start,
                                    HorizontalTextAlignment = TextAlignment.Center,
                                    VerticalTextAlignment = TextAlignment.Start,
                                }, (iOrder < 4) ? iOrder : (iOrder - 1), 1);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A change to either bindable property triggers a redraw.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                base.OnPropertyChanged(propertyName);
                if (propertyName.Equals(StatusHistoryProperty.PropertyName))
                {
                    this.RefreshData();
                }
                else if (propertyName.Equals(StatusProperty.PropertyName))
                {
                    this.RefreshData();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
