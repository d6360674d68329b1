/*
 * A selectable filter tile, built in code as a two-row grid: an icon above a name label, with a
 * check mark and a bordered outline shown only while selected. Tapping the tile flips IsSelect on
 * a BusCompany_FilterCellData binding context, copies it into IsSelected and raises Checked.
 * OnPropertyChanged queues each property change to the main thread and refreshes the child views
 * from IsSelected, Name, Icon or the new binding context. BusCompany_FilterCellViewData holds
 * three such data items, and BusCompany_FilterCellData adds a selection flag and a Tag to its base
 * model.
 */
using System;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using Toolbox.Controls;
using Utility;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public class View_2_1_2_FilterCell : Grid
    {
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        /// <summary>
        /// Defaults to true and binds two-way, so the value set by the tap handler flows back to a
        /// bound source.
        /// </summary>
        public static BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(View_2_1_2_FilterCell), true, BindingMode.TwoWay);


        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        public static BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(View_2_1_2_FilterCell), default(string));

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        public static BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(View_2_1_2_FilterCell), default(string));

        private Image imgIcon;
        private Label lblName;
        private CachedImage imgCheck;
        private ExtButton btnCheck;

        public event EventHandler Checked;
        /// <summary>
        /// Called with null event args by the tap handler after every tap, even when the binding
        /// context is not filter data.
        /// </summary>
        protected void OnChecked(EventArgs e)
        {
            Checked?.Invoke(this, e);
        }
        public View_2_1_2_FilterCell()
        {
            imgIcon = new Image()
            {
                HeightRequest = (double)Application.Current.Resources["spaceSizeMediumX3"],
                WidthRequest = (double)Application.Current.Resources["spaceSizeMediumX3"],
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
            };
            lblName = new Label()
            {
                FontSize = (double)Application.Current.Resources["fontSizeMicro"],
                WidthRequest = (double)Application.Current.Resources["spaceSizeMediumX3"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Text = "",
            };
            // Starts hidden; only a selection change or a new filter-data context makes it
            // visible.
            imgCheck = new CachedImage()
            {
                HeightRequest = (double)Application.Current.Resources["spaceSizeMicroX1Point5"],
                WidthRequest = (double)Application.Current.Resources["spaceSizeMicroX1Point5"],
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Source = "icon_bus_selected",
                IsVisible = false
            };
            // InputTransparent lets taps fall through to the grid's own tap recognizer, so this
            // button only draws the highlighted border.
            btnCheck = new ExtButton()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderRadius = 10,
                CornerRadius = 10,
                BorderWidth = 2,
                BorderColor = Color.FromHex("#8AF3C1"),
                BackgroundColor = Color.Transparent,
                InputTransparent = true,
                IsVisible = false,
            };

            try
            {
                // Height is split 5:2, with the icon row on top and the label row below.
                RowDefinitions = new RowDefinitionCollection()
                {
                    new RowDefinition() { Height = new GridLength(5, GridUnitType.Star) },
                    new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) }
                };
                BackgroundColor = Color.White;
                HeightRequest = (double)Application.Current.Resources["spaceSizeMicroX7"];
                WidthRequest = (double)Application.Current.Resources["spaceSizeMicroX6"];
                RowSpacing = 0;
                ColumnSpacing = 0;
                // The padded border wrapper spans column 0 to 1 and rows 0 to 2, so the outline
                // frames the whole tile. It is added first so the later children are drawn above
                // it.
                Children.Add(new ContentView()
                {
                    Padding = (double)Application.Current.Resources["spaceSizeMicroX0Point2"],
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Content = btnCheck
                }, 0, 1, 0, 2);
                Children.Add(imgIcon, 0, 0);
                // Shares cell (0,0) with the icon. Their layout options place the icon at the
                // bottom centre and the check mark at the top right.
                Children.Add(imgCheck, 0, 0);
                Children.Add(lblName, 0, 1);

                GestureRecognizers.Add(new TapGestureRecognizer((arg) =>
                {
                    // Only filter data is toggled. With any other context IsSelected keeps its
                    // value, but Checked still fires.
                    if (BindingContext is BusCompany_FilterCellData data)
                    {
                        data.IsSelect = !data.IsSelect;
                        IsSelected = data.IsSelect;
                    }
                    OnChecked(null);
                }));
            }
            catch (Exception e) { }
        }
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            try
            {
                // The base call and the view updates are queued to the main thread, so they run
                // after the setter returns rather than during it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    base.OnPropertyChanged(propertyName);
                    if (propertyName == IsSelectedProperty.PropertyName)
                    {
                        imgCheck.IsVisible = IsSelected;
                        btnCheck.IsVisible = IsSelected;
                    }
                    else if (propertyName == NameProperty.PropertyName)
                    {
                        lblName.Text = Name;
                        lblName.FontSize = (double)Application.Current.Resources["fontSizeMicro"];
                        // Names longer than four characters shrink the font in proportion. With
                        // fontSizeMicro at 12 and a six-character name, the size becomes 12 * 4 /
                        // 6 = 8. The size is reset just above, so a later, shorter name gets the
                        // full size back.
                        if (Name != null && Name.Length > 4)
                            lblName.FontSize = lblName.FontSize * 4 / Name.Length;
                    }
                    else if (propertyName == IconProperty.PropertyName)
                    {
                        imgIcon.Source = Icon;
                    }
                    else if (propertyName == BindingContextProperty.PropertyName)
                    {
                        // A new context sets the check visuals from its IsSelect directly, leaving
                        // IsSelected unchanged.
                        if (BindingContext is BusCompany_FilterCellData data)
                        {
                            imgCheck.IsVisible = data.IsSelect;
                            btnCheck.IsVisible = data.IsSelect;
                        }
                    }
                });
            }
            catch (Exception e) { }
        }
    }
    /// <summary>
    /// Exposes three filter data items as separate bindable properties. Prism's SetProperty raises
    /// a change notification only when the new value differs from the stored one.
    /// </summary>
    public class BusCompany_FilterCellViewData : Prism.Mvvm.BindableBase
    {
        private BusCompany_FilterCellData _Data_0;
        public BusCompany_FilterCellData Data_0
        {
            get { return _Data_0; }
            set { SetProperty(ref _Data_0, value); }
        }
        private BusCompany_FilterCellData _Data_1;
        public BusCompany_FilterCellData Data_1
        {
            get { return _Data_1; }
            set { SetProperty(ref _Data_1, value); }
        }
        private BusCompany_FilterCellData _Data_2;
        public BusCompany_FilterCellData Data_2
        {
            get { return _Data_2; }
            set { SetProperty(ref _Data_2, value); }
        }
    }
    public class BusCompany_FilterCellData : Models.ITB_O_0203R_Data
    {
        /// <summary>
        /// Holds arbitrary caller data; nothing in this code reads it.
        /// </summary>
        public object Tag { get; set; }
        #region Prop
        private bool _IsSelect;
        /// <summary>
        /// Flipped by the cell's tap handler and read when the cell receives this object as its
        /// binding context.
        /// </summary>
        public bool IsSelect
        {
            get { return _IsSelect; }
            set { SetProperty(ref _IsSelect, value); }
        }
        #endregion
    }
}
