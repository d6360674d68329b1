using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // repeats the attribute of Page_1_1_1.BannerIndicator.cs and the constructor in Page_1_1_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\MainPage\\Page_1_1_1.xaml")]
#endif
    public partial class Page_1_1_1 : PageBase
    {
#if false // the constructor is Page_1_1_1.xaml.cs's
        public Page_1_1_1()
        {
            InitializeComponent();
        }
#endif

        private object FindResource(string key)
        {
            // Page-level resources win over application-level ones; the application indexer throws
            // KeyNotFoundException when a key is in neither.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The factory runs once per cell, so every cell gets its own gesture recognizer and views;
        /// sharing one instance across cells would not work.
        /// </summary>
        private DataTemplate CreateTransportItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var favoriteTap = new TapGestureRecognizer();
                // The source is the page, not the cell, so the command resolves against the page's
                // BindingContext; a cell's BindingContext is the item and has no FavoriteCommand.
                favoriteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FavoriteCommand", source: this));
                // "." passes the whole item bound to this cell as the command parameter.
                favoriteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var grid = new Grid { RowSpacing = 0 };
                // The five rows hold, in order, the logo and name, the separator, the start
                // station, the arrow and the end station; the Grid.SetRow indices below depend on
                // this order.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource("spaceSizeMedium")) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource("spaceSizeMediumX0Point5")) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource("spaceSizeMedium")) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource("spaceSizeMedium")) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource("spaceSizeMedium")) });

                var column = new ColumnDefinition();
                // The single column's width follows the item's BasicSpace through the converter,
                // with "120" as its parameter.
                column.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "120"));
                grid.ColumnDefinitions.Add(column);

                var logo = new Image { Aspect = Aspect.AspectFit };
                Grid.SetRow(logo, 0);
                logo.SetBinding(Image.SourceProperty,
                    new Binding("Logo", converter: (IValueConverter)FindResource("convertWebImageSource")));
                logo.HorizontalOptions = LayoutOptions.Start;
                // App.SetupSize stores these sizes as double; row heights and padding are made
                // from them.
                logo.HeightRequest = (double)FindResource("spaceSizeMedium");
                logo.WidthRequest = (double)FindResource("spaceSizeMediumX1Point5");
                // The logo is hidden through the stringToVisible converter applied to the Logo
                // string.
                logo.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Logo", converter: (IValueConverter)FindResource("stringToVisible")));
                grid.Children.Add(logo);

                // The name shares row 0 with the logo; its left margin comes from BasicSpace with
                // "35 0 0 0" as the converter parameter.
                var transportName = new Label();
                Grid.SetRow(transportName, 0);
                transportName.FontSize = (double)FindResource("fontSizeSmall");
                transportName.SetBinding(Label.TextProperty, new Binding("TransportName"));
                transportName.SetBinding(View.MarginProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertPadding"), converterParameter: "35 0 0 0"));
                transportName.HorizontalOptions = LayoutOptions.Fill;
                transportName.HorizontalTextAlignment = TextAlignment.Center;
                transportName.TextColor = Color.Black;
                grid.Children.Add(transportName);

                // A one-unit-high silver label serves as the divider line in the shorter middle
                // row.
                var separator = new Label
                {
                    BackgroundColor = Color.Silver,
                    IsEnabled = false,
                    HeightRequest = 1d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                var startStation = new Label();
                Grid.SetRow(startStation, 2);
                startStation.SetBinding(Label.FontSizeProperty, new Binding("StartStationSize"));
                startStation.SetBinding(Label.TextProperty, new Binding("StartStation"));
                startStation.TextColor = Color.Black;
                startStation.HorizontalOptions = LayoutOptions.Fill;
                startStation.HorizontalTextAlignment = TextAlignment.Center;
                startStation.VerticalOptions = LayoutOptions.Center;
                startStation.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(startStation);

                var arrow = new Image
                {
                    Aspect = Aspect.AspectFit,
                    Source = "icon_btn_to",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(arrow, 3);
                grid.Children.Add(arrow);

                var endStation = new Label();
                Grid.SetRow(endStation, 4);
                endStation.SetBinding(Label.FontSizeProperty, new Binding("EndStationSize"));
                endStation.SetBinding(Label.TextProperty, new Binding("EndStation"));
                endStation.TextColor = Color.Black;
                endStation.HorizontalOptions = LayoutOptions.Fill;
                endStation.HorizontalTextAlignment = TextAlignment.Center;
                endStation.VerticalOptions = LayoutOptions.Center;
                endStation.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(endStation);

                var frame = new Frame
                {
                    CornerRadius = 10f,
                    Margin = new Thickness(0d),
                    BorderColor = Color.White,
                    Padding = new Thickness((double)FindResource("spaceSizeMicroX0Point5")),
                    HasShadow = false
                };
                // The tap is attached to the frame, so a tap anywhere on the card fires the
                // favourite command.
                frame.GestureRecognizers.Add(favoriteTap);
                frame.Content = grid;

                return new ViewCell { View = frame };
            });
        }
    }
}
