using FFImageLoading.Forms;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
#if false // namespaces this app does not have
using TorlaZa.GAPSs.Member;
#endif
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using TorlaZa.ViewModels.Order;
using Toolbox.Functions;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: Page_2_2_5.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class Page_2_2_5 : PageBase
    {
        private ScrollView scrBase;

        /// <summary>
        /// The total bar spans rows 1–2, drawn over the scroll view's bottom, which is why the
        /// content keeps large bottom margins.
        /// </summary>
        private void InitializeComponent()
        {
            var rootGrid = new Grid { RowSpacing = 0d };

            var scrollView = new ScrollView { StyleId = "scrBase" };
            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("scrBase", scrollView);
            scrBase = scrollView;

            rootGrid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("titleBarHeight") });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeSmallX3") });

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            Grid.SetRow(scrollView, 1);
            scrollView.HorizontalOptions = LayoutOptions.Fill;
            scrollView.VerticalOptions = LayoutOptions.Fill;

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // Ticket card
            var ticketGrid = new Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 0d,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            ticketGrid.SetBinding(Xamarin.Forms.Layout.PaddingProperty, ConvertedBinding("BasicSpace", "ConvertPadding", "25 15 25 10"));

            var ticketTopRow = new RowDefinition();
            ticketTopRow.SetBinding(RowDefinition.HeightProperty, ConvertedBinding("BasicSpace", "ConvertSize", "110"));
            ticketGrid.RowDefinitions.Add(ticketTopRow);
            var ticketBottomRow = new RowDefinition();
            ticketBottomRow.SetBinding(RowDefinition.HeightProperty, ConvertedBinding("BasicSpace", "ConvertSize", "160"));
            ticketGrid.RowDefinitions.Add(ticketBottomRow);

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

            var ticketInfoGrid = new Grid
            {
                RowSpacing = 0d,
                ColumnSpacing = 0d,
                Padding = new Thickness(
                    FindResource<double>("spaceSizeLarge"),
                    FindResource<double>("spaceSizeMicro"),
                    FindResource<double>("spaceSizeLarge"),
                    FindResource<double>("spaceSizeMedium"))
            };
            Grid.SetRowSpan(ticketInfoGrid, 2);
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeMicroX2") });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeSmallX4") });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            ticketInfoGrid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeMicroX0Point5") });

            // Route: start point, connector, end point
            var routeStack = new StackLayout
            {
                Spacing = 0d,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(routeStack, 0);

            var startPointLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            startPointLabel.SetBinding(Label.TextProperty, new Binding("StartPoint"));
            startPointLabel.SetBinding(Label.FontSizeProperty, new Binding("StartEndPointFontSize"));
            routeStack.Children.Add(startPointLabel);

            var connectorImage = new Image
            {
                Rotation = -90d,
                VerticalOptions = LayoutOptions.Center
            };
            connectorImage.SetBinding(Image.SourceProperty, new Binding("StartEndContactImage"));
            connectorImage.SetBinding(VisualElement.HeightRequestProperty, ConvertedBinding("BasicSpace", "ConvertSize", "20"));
            connectorImage.SetBinding(VisualElement.WidthRequestProperty, ConvertedBinding("BasicSpace", "ConvertSize", "20"));
            routeStack.Children.Add(connectorImage);

            var endPointLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            endPointLabel.SetBinding(Label.TextProperty, new Binding("EndPoint"));
            endPointLabel.SetBinding(Label.FontSizeProperty, new Binding("StartEndPointFontSize"));
            routeStack.Children.Add(endPointLabel);

            ticketInfoGrid.Children.Add(routeStack);

            var startPointInfoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                FontSize = FindResource<double>("fontSizeMicroX1Point5")
            };
            Grid.SetRow(startPointInfoLabel, 1);
            startPointInfoLabel.SetBinding(Label.FormattedTextProperty, new Binding("StartPointInfo"));
            ticketInfoGrid.Children.Add(startPointInfoLabel);

            var startDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = FindResource<double>("fontSizeMicroX1Point5")
            };
            Grid.SetRow(startDateLabel, 2);
            startDateLabel.SetBinding(Label.TextProperty, new Binding("StartDate"));
            ticketInfoGrid.Children.Add(startDateLabel);

            // Amenities
            var amenityStack = new StackLayout
            {
                Spacing = FindResource<double>("spaceSizeMicroX0Point1"),
                Orientation = StackOrientation.Horizontal,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(amenityStack, 2);

            var wifiImage = new Image { Source = "icon_bus_wifi_on", Scale = 0.8 };
            wifiImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("FilterWIFI"));
            amenityStack.Children.Add(wifiImage);

            var usbImage = new Image { Source = "icon_bus_battery_on", Scale = 0.8 };
            usbImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("FilterUSB"));
            amenityStack.Children.Add(usbImage);

            var toiletImage = new Image { Source = "icon_bus_toilet_on", Scale = 0.8 };
            toiletImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("FilterWC"));
            amenityStack.Children.Add(toiletImage);

            ticketInfoGrid.Children.Add(amenityStack);

            // Operator
            var operatorStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(operatorStack, 3);

            var operatorIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = FindResource<double>("spaceSizeSmall"),
                WidthRequest = FindResource<double>("spaceSizeSmall")
            };
            operatorIcon.SetBinding(CachedImage.SourceProperty, new Binding("OrderData.Icon"));
            operatorStack.Children.Add(operatorIcon);

            var operatorNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            operatorNameLabel.SetBinding(Label.FontSizeProperty, ConvertedBinding("BasicFont", "ConvertSize", "18"));
            operatorNameLabel.SetBinding(Label.TextProperty, new Binding("OrderData.Name"));
            operatorStack.Children.Add(operatorNameLabel);

            ticketInfoGrid.Children.Add(operatorStack);

            // Seats
            var seatsStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(seatsStack, 4);

            var seatsIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = FindResource<double>("spaceSizeSmall"),
                WidthRequest = FindResource<double>("spaceSizeSmall"),
                Source = "icon_bus_sit"
            };
            seatsStack.Children.Add(seatsIcon);

            var seatsLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            seatsLabel.SetBinding(Label.FontSizeProperty, ConvertedBinding("BasicFont", "ConvertSize", "18"));
            seatsLabel.SetBinding(Label.TextProperty, new Binding("SeatsInfo"));
            seatsStack.Children.Add(seatsLabel);

            ticketInfoGrid.Children.Add(seatsStack);

            // Subtotal
            var subtotalStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(subtotalStack, 5);

            var moneyIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = FindResource<double>("spaceSizeSmall"),
                WidthRequest = FindResource<double>("spaceSizeSmall"),
                Source = "icon_bus_money"
            };
            subtotalStack.Children.Add(moneyIcon);

            var subtotalLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            subtotalLabel.SetBinding(Label.FormattedTextProperty, new Binding("Subtotal"));
            subtotalStack.Children.Add(subtotalLabel);

            ticketInfoGrid.Children.Add(subtotalStack);

            ticketGrid.Children.Add(ticketInfoGrid);
            contentStack.Children.Add(ticketGrid);

            var ticketSubtotalLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            ticketSubtotalLabel.SetBinding(Label.FormattedTextProperty, new Binding("TicketSubtotal"));
            contentStack.Children.Add(ticketSubtotalLabel);

            // Discount option
            var discountFrame = new Frame
            {
                Padding = new Thickness(0d),
                HasShadow = false
            };
            discountFrame.SetBinding(View.MarginProperty, ConvertedBinding("BasicSpace", "ConvertPadding", "20 10 20 80"));
            discountFrame.SetBinding(Frame.CornerRadiusProperty, ConvertedBinding("BasicSpace", "ConvertSize", "10"));
            discountFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDiscountOptVisible"));

            var discountTap = new TapGestureRecognizer();
            discountTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DiscountCommand"));
            discountFrame.GestureRecognizers.Add(discountTap);

            var discountGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0d
            };
            var discountRow = new RowDefinition();
            discountRow.SetBinding(RowDefinition.HeightProperty, ConvertedBinding("BasicSpace", "ConvertSize", "50"));
            discountGrid.RowDefinitions.Add(discountRow);

            var discountRadioImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(discountRadioImage, 0);
            discountRadioImage.SetBinding(Image.SourceProperty, ConvertedBinding("DiscountOpt", "ConvertIntToRadioButtonSource", "1"));
            discountRadioImage.SetBinding(VisualElement.HeightRequestProperty, ConvertedBinding("BasicSpace", "ConvertSize", "25"));
            discountRadioImage.SetBinding(VisualElement.WidthRequestProperty, ConvertedBinding("BasicSpace", "ConvertSize", "25"));
            discountRadioImage.SetBinding(View.MarginProperty, ConvertedBinding("BasicSpace", "ConvertPadding", "15 0 0 0"));
            discountGrid.Children.Add(discountRadioImage);

            var discountMsgLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(discountMsgLabel, 0);
            discountMsgLabel.SetBinding(Label.FormattedTextProperty, new Binding("DiscountMsg"));
            discountMsgLabel.SetBinding(Label.FontSizeProperty, ConvertedBinding("BasicFont", "ConvertSize", "19"));
            discountMsgLabel.SetBinding(View.MarginProperty, ConvertedBinding("BasicSpace", "ConvertPadding", "50 0 0 0"));
            discountGrid.Children.Add(discountMsgLabel);

            discountFrame.Content = discountGrid;
            contentStack.Children.Add(discountFrame);

            var messageLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = FindResource<double>("fontSizeSmall")
            };
            messageLabel.SetBinding(Label.FormattedTextProperty, new Binding("Message"));
            messageLabel.SetBinding(View.MarginProperty, ConvertedBinding("BasicSpace", "ConvertPadding", "40 20 40 80"));
            contentStack.Children.Add(messageLabel);

            scrollView.Content = contentStack;
            rootGrid.Children.Add(scrollView);

            // Total bar
            var totalGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(
                    FindResource<double>("spaceSizeLarge"),
                    0d,
                    FindResource<double>("spaceSizeLarge"),
                    0d)
            };
            Grid.SetRow(totalGrid, 1);
            Grid.SetRowSpan(totalGrid, 2);

            var totalRow = new RowDefinition();
            totalRow.SetBinding(RowDefinition.HeightProperty, ConvertedBinding("BasicSpace", "ConvertSize", "110"));
            totalGrid.RowDefinitions.Add(totalRow);

            var totalBackground = new Image
            {
                Source = "btn_bg_half",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit
            };
            totalBackground.SetBinding(VisualElement.HeightRequestProperty, ConvertedBinding("BasicSpace", "ConvertSize", "83.34"));
            totalGrid.Children.Add(totalBackground);

            var totalContent = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0d, FindResource<double>("spaceSizeMedium"), 0d, 0d)
            };
            var ticketTotalLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            ticketTotalLabel.SetBinding(Label.FormattedTextProperty, new Binding("TicketTotal"));
            totalContent.Content = ticketTotalLabel;
            totalGrid.Children.Add(totalContent);

            rootGrid.Children.Add(totalGrid);

            // Submit button
            var submitButton = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                CornerRadius = 0,
                FontSize = FindResource<double>("fontSizeMedium"),
                TextColor = Color.White,
                BackgroundColor = FindResource<Color>("colorMain")
            };
            Grid.SetRow(submitButton, 2);
            submitButton.SetBinding(Button.TextProperty, new Binding("SubmitText"));
            submitButton.SetBinding(Button.CommandProperty, new Binding("SubmitCommand"));
            rootGrid.Children.Add(submitButton);

            Content = rootGrid;
        }

        private Binding ConvertedBinding(string path, string converterKey, string converterParameter)
        {
            return new Binding(path, converter: FindResource<IValueConverter>(converterKey), converterParameter: converterParameter);
        }

        private T FindResource<T>(string key)
        {
            // Page resources take precedence over application resources; a key missing from both
            // makes the application indexer throw, and a value of another type fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
