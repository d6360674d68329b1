/*
 * Builds a ticket-pickup page in code: a title bar, a digits-only code entry, a scrollable ticket
 * detail card, a lookup button and a two-button return/confirm row, all bound by property name to
 * the page's binding context. Sizes are bound through the "ConvertSize" converter on BasicSpace or
 * BasicFont, with the size passed as a string parameter. Spacings, lengths and colors are read as
 * resources, looked up first on the page and then on the application.
 */
using System;
using Behaviors;
using FFImageLoading.Forms;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_5_1 : PageBase
    {
        public Page_6_5_1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The lookup button shares grid row 2 with the detail scroll view; each has its own
        /// IsVisible binding, SubmitVisible and DetailVisible.
        /// </summary>
        private void InitializeComponent()
        {
            var convertSize = FindResource("ConvertSize") as IValueConverter;

            var rootGrid = new Grid
            {
                RowSpacing = GetDouble("spaceSizeMicro")
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLength("titleBarHeight") });
            rootGrid.RowDefinitions.Add(SizedRow(convertSize, "55"));
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(SizedRow(convertSize, "50"));

            // Title bar
            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetBinding(NavigationBar.BackCommandProperty, "BackCommand");
            rootGrid.Children.Add(navigationBar);

            // Pickup code input
            var ticketNumberGrid = new Grid
            {
                Padding = new Thickness(GetDouble("spaceSizeMicro"), 0, GetDouble("spaceSizeMicro"), 0)
            };
            Grid.SetRow(ticketNumberGrid, 1);
            ticketNumberGrid.Children.Add(new CachedImage
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Aspect = Aspect.Fill,
                Source = "btn_bg_full"
            });

            var ticketNumberEntry = new ExtEntry
            {
                Placeholder = "輸入領票代號",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Start
            };
            ticketNumberEntry.SetBinding(Entry.TextProperty, "TicketSN");
            ticketNumberEntry.SetBinding(Entry.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "22"));
            ticketNumberEntry.Behaviors.Add(new EntryRegulation { RegexPattern = "^[0-9]{0,50}$" });

            ticketNumberGrid.Children.Add(new ContentView
            {
                Padding = GetThickness("spaceSizeMicro"),
                Content = ticketNumberEntry
            });
            rootGrid.Children.Add(ticketNumberGrid);

            // Ticket detail
            var detailScrollView = new ScrollView();
            Grid.SetRow(detailScrollView, 2);
            detailScrollView.SetBinding(VisualElement.IsVisibleProperty, "DetailVisible");

            var ticketGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(GetDouble("spaceSizeLarge"), GetDouble("spaceSizeSmall"), GetDouble("spaceSizeLarge"), GetDouble("spaceSizeSmall"))
            };
            ticketGrid.RowDefinitions.Add(SizedRow(convertSize, "110"));
            ticketGrid.RowDefinitions.Add(SizedRow(convertSize, "160"));

            var ticketTopImage = new CachedImage
            {
                Source = "bg_ticket_top",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(ticketTopImage, 0);
            ticketGrid.Children.Add(ticketTopImage);

            var ticketBottomImage = new CachedImage
            {
                Source = "bg_ticket_bottom_mutli",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(ticketBottomImage, 1);
            ticketGrid.Children.Add(ticketBottomImage);

            var infoGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(GetDouble("spaceSizeLarge"), GetDouble("spaceSizeMicro"), GetDouble("spaceSizeLarge"), GetDouble("spaceSizeMedium"))
            };
            Grid.SetRowSpan(infoGrid, 2);
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLength("spaceSizeMicroX2") });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLength("spaceSizeSmallX4") });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            infoGrid.RowDefinitions.Add(new RowDefinition { Height = GetGridLength("spaceSizeMicroX0Point5") });

            var startEndPointLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black
            };
            Grid.SetRow(startEndPointLabel, 0);
            startEndPointLabel.SetBinding(Label.TextProperty, "StartEndPoint");
            startEndPointLabel.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
            infoGrid.Children.Add(startEndPointLabel);

            var startPointInfoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                FontSize = GetDouble("fontSizeMicroX1Point5")
            };
            Grid.SetRow(startPointInfoLabel, 1);
            startPointInfoLabel.SetBinding(Label.FormattedTextProperty, "StartPointInfo");
            infoGrid.Children.Add(startPointInfoLabel);

            var startDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = GetDouble("fontSizeMicro")
            };
            Grid.SetRow(startDateLabel, 2);
            startDateLabel.SetBinding(Label.TextProperty, "StartDate");
            infoGrid.Children.Add(startDateLabel);

            // Amenity icons
            var facilityLayout = new StackLayout
            {
                Spacing = GetDouble("spaceSizeMicroX0Point1"),
                Orientation = StackOrientation.Horizontal,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(facilityLayout, 2);
            facilityLayout.Children.Add(FacilityIcon("icon_bus_wifi_on", "FilterWIFI"));
            facilityLayout.Children.Add(FacilityIcon("icon_bus_battery_on", "FilterUSB"));
            facilityLayout.Children.Add(FacilityIcon("icon_bus_toilet_on", "FilterWC"));
            infoGrid.Children.Add(facilityLayout);

            // Operator
            var companyLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(companyLayout, 3);
            var companyLogo = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetDouble("spaceSizeSmall"),
                WidthRequest = GetDouble("spaceSizeSmall")
            };
            companyLogo.SetBinding(CachedImage.SourceProperty, "CompanyLogo");
            companyLayout.Children.Add(companyLogo);
            var companyNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            companyNameLabel.SetBinding(Label.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "18"));
            companyNameLabel.SetBinding(Label.TextProperty, "CompanyName");
            companyLayout.Children.Add(companyNameLabel);
            infoGrid.Children.Add(companyLayout);

            // Seats
            var seatsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(seatsLayout, 4);
            seatsLayout.Children.Add(new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetDouble("spaceSizeSmall"),
                WidthRequest = GetDouble("spaceSizeSmall"),
                Source = "icon_bus_sit"
            });
            var seatsLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            seatsLabel.SetBinding(Label.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "18"));
            seatsLabel.SetBinding(Label.TextProperty, "SeatsInfo");
            seatsLayout.Children.Add(seatsLabel);
            infoGrid.Children.Add(seatsLayout);

            // Subtotal
            var subtotalLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(subtotalLayout, 5);
            subtotalLayout.Children.Add(new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetDouble("spaceSizeSmall"),
                WidthRequest = GetDouble("spaceSizeSmall"),
                Source = "icon_bottomnavi_buy_ticket"
            });
            var subtotalLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            subtotalLabel.SetBinding(Label.FormattedTextProperty, "Subtotal");
            subtotalLayout.Children.Add(subtotalLabel);
            infoGrid.Children.Add(subtotalLayout);

            ticketGrid.Children.Add(infoGrid);
            detailScrollView.Content = ticketGrid;
            rootGrid.Children.Add(detailScrollView);

            // Lookup button
            var submitButton = new Button
            {
                Text = "確認",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = GetColor("colorMain"),
                TextColor = Color.White
            };
            Grid.SetRow(submitButton, 2);
            submitButton.SetBinding(VisualElement.HeightRequestProperty, SizeBinding(convertSize, "BasicSpace", "50"));
            submitButton.SetBinding(VisualElement.WidthRequestProperty, SizeBinding(convertSize, "BasicSpace", "180"));
            submitButton.SetBinding(Button.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "18"));
            submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
            submitButton.SetBinding(VisualElement.IsVisibleProperty, "SubmitVisible");
            rootGrid.Children.Add(submitButton);

            // Return / confirm buttons
            var actionGrid = new Grid { ColumnSpacing = 0 };
            Grid.SetRow(actionGrid, 3);
            actionGrid.SetBinding(VisualElement.IsVisibleProperty, "DetailVisible");
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition());
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var cancelButton = new Button
            {
                Text = "退回車票",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Silver,
                BorderRadius = 0,
                TextColor = Color.White
            };
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetBinding(Button.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "18"));
            cancelButton.SetBinding(Button.CommandProperty, "TicketCancelCommand");
            actionGrid.Children.Add(cancelButton);

            var confirmButton = new Button
            {
                Text = "確認車票",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderRadius = 0,
                BackgroundColor = GetColor("colorMain"),
                TextColor = Color.White
            };
            Grid.SetColumn(confirmButton, 1);
            confirmButton.SetBinding(Button.FontSizeProperty, SizeBinding(convertSize, "BasicFont", "18"));
            confirmButton.SetBinding(Button.CommandProperty, "TicketConfirmCommand");
            actionGrid.Children.Add(confirmButton);

            rootGrid.Children.Add(actionGrid);

            Content = rootGrid;
        }

        private static Image FacilityIcon(string source, string visiblePath)
        {
            var icon = new Image
            {
                Source = source,
                Scale = 0.8
            };
            icon.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return icon;
        }

        /// <summary>
        /// The converter gets the size text as its parameter, for example path BasicFont with "18".
        /// </summary>
        private static Binding SizeBinding(IValueConverter converter, string path, string size)
        {
            return new Binding(path, converter: converter, converterParameter: size);
        }

        private static RowDefinition SizedRow(IValueConverter converter, string size)
        {
            var row = new RowDefinition();
            row.SetBinding(RowDefinition.HeightProperty, SizeBinding(converter, "BasicSpace", size));
            return row;
        }

        /// <summary>
        /// Page resources take precedence over application resources; null is returned when neither
        /// holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private double GetDouble(string key)
        {
            return Convert.ToDouble(FindResource(key));
        }

        private GridLength GetGridLength(string key)
        {
            var value = FindResource(key);
            if (value is GridLength length)
                return length;
            // Any value that is not a GridLength becomes an absolute length, so a missing key
            // gives a zero-height row.
            return new GridLength(Convert.ToDouble(value));
        }

        private Thickness GetThickness(string key)
        {
            var value = FindResource(key);
            if (value is Thickness thickness)
                return thickness;
            return new Thickness(Convert.ToDouble(value));
        }

        private Color GetColor(string key)
        {
            var value = FindResource(key);
            if (value is Color color)
                return color;
            // A missing or non-Color resource falls back to Color.Default.
            return Color.Default;
        }
    }
}
