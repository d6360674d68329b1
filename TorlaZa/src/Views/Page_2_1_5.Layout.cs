/*
 * Builds this page's layout in code: a navigation bar, a scrolling ticket and discount area bound
 * to view-model properties, an overlaid total bar, and a bound submit button.
 */
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Commands;
using Prism.Navigation;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace TorlaZa.Views
{
    public partial class Page_2_1_5 : PageBase
    {
        private ScrollView scrBase;

        private void InitializeComponent()
        {
            var convertSize = GetStaticResource<IValueConverter>("ConvertSize");
            var convertPadding = GetStaticResource<IValueConverter>("ConvertPadding");
            var convertRadio = GetStaticResource<IValueConverter>("ConvertIntToRadioButtonSource");

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("titleBarHeight") });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeSmallX3") });

            var navigationBar = new NavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            // Scrollable ticket area
            scrBase = new ScrollView
            {
                StyleId = "scrBase",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(scrBase, 1);

            var contentStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var ticketGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            ticketGrid.SetBinding(Xamarin.Forms.Layout.PaddingProperty, new Binding("BasicSpace", converter: convertPadding, converterParameter: "25 15 25 10"));
            var ticketTopRow = new RowDefinition();
            ticketTopRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "110"));
            ticketGrid.RowDefinitions.Add(ticketTopRow);
            var ticketBottomRow = new RowDefinition();
            ticketBottomRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "160"));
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

            var ticketContentGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(
                    GetStaticResource<double>("spaceSizeLarge"),
                    GetStaticResource<double>("spaceSizeMicro"),
                    GetStaticResource<double>("spaceSizeLarge"),
                    GetStaticResource<double>("spaceSizeMedium"))
            };
            Grid.SetRowSpan(ticketContentGrid, 2);
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeMicroX2") });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeSmallX4") });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.2, GridUnitType.Star) });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ticketContentGrid.RowDefinitions.Add(new RowDefinition { Height = GetStaticResource<double>("spaceSizeMicroX0Point5") });

            // Start and end points
            var routeStack = new StackLayout
            {
                Spacing = 0,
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
            startPointLabel.SetBinding(Label.TextProperty, "StartPoint");
            startPointLabel.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
            routeStack.Children.Add(startPointLabel);

            var routeConnectImage = new Image
            {
                Rotation = -90,
                VerticalOptions = LayoutOptions.Center
            };
            routeConnectImage.SetBinding(Image.SourceProperty, "StartEndContactImage");
            routeConnectImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "20"));
            routeConnectImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "20"));
            routeStack.Children.Add(routeConnectImage);

            var endPointLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            endPointLabel.SetBinding(Label.TextProperty, "EndPoint");
            endPointLabel.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
            routeStack.Children.Add(endPointLabel);

            ticketContentGrid.Children.Add(routeStack);

            var startPointInfoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                TextColor = Color.Black,
                FontSize = GetStaticResource<double>("fontSizeMicroX1Point5")
            };
            Grid.SetRow(startPointInfoLabel, 1);
            startPointInfoLabel.SetBinding(Label.FormattedTextProperty, "StartPointInfo");
            ticketContentGrid.Children.Add(startPointInfoLabel);

            var startDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = GetStaticResource<double>("fontSizeMicroX1Point5")
            };
            Grid.SetRow(startDateLabel, 2);
            startDateLabel.SetBinding(Label.TextProperty, "StartDate");
            ticketContentGrid.Children.Add(startDateLabel);

            // Amenity icons
            var amenityStack = new StackLayout
            {
                Spacing = GetStaticResource<double>("spaceSizeMicroX0Point1"),
                Orientation = StackOrientation.Horizontal,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(amenityStack, 2);

            var wifiImage = new Image { Source = "icon_bus_wifi_on", Scale = 0.8 };
            wifiImage.SetBinding(VisualElement.IsVisibleProperty, "FilterWIFI");
            amenityStack.Children.Add(wifiImage);

            var usbImage = new Image { Source = "icon_bus_battery_on", Scale = 0.8 };
            usbImage.SetBinding(VisualElement.IsVisibleProperty, "FilterUSB");
            amenityStack.Children.Add(usbImage);

            var toiletImage = new Image { Source = "icon_bus_toilet_on", Scale = 0.8 };
            toiletImage.SetBinding(VisualElement.IsVisibleProperty, "FilterWC");
            amenityStack.Children.Add(toiletImage);

            ticketContentGrid.Children.Add(amenityStack);

            // Product name
            var productStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(productStack, 3);

            var productIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetStaticResource<double>("spaceSizeSmall"),
                WidthRequest = GetStaticResource<double>("spaceSizeSmall")
            };
            productIcon.SetBinding(CachedImage.SourceProperty, "OrderData.Icon");
            productStack.Children.Add(productIcon);

            var productNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            productNameLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "18"));
            productNameLabel.SetBinding(Label.TextProperty, "OrderData.Name");
            productStack.Children.Add(productNameLabel);

            ticketContentGrid.Children.Add(productStack);

            // Seats
            var seatsStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(seatsStack, 4);

            var seatsIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetStaticResource<double>("spaceSizeSmall"),
                WidthRequest = GetStaticResource<double>("spaceSizeSmall"),
                Source = "icon_bus_sit"
            };
            seatsStack.Children.Add(seatsIcon);

            var seatsLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            seatsLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "18"));
            seatsLabel.SetBinding(Label.TextProperty, "SeatsInfo");
            seatsStack.Children.Add(seatsLabel);

            ticketContentGrid.Children.Add(seatsStack);

            // Subtotal
            var subtotalStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(subtotalStack, 5);

            var subtotalIcon = new CachedImage
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = GetStaticResource<double>("spaceSizeSmall"),
                WidthRequest = GetStaticResource<double>("spaceSizeSmall"),
                Source = "icon_bus_money"
            };
            subtotalStack.Children.Add(subtotalIcon);

            var subtotalLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            subtotalLabel.SetBinding(Label.FormattedTextProperty, "Subtotal");
            subtotalStack.Children.Add(subtotalLabel);

            ticketContentGrid.Children.Add(subtotalStack);

            ticketGrid.Children.Add(ticketContentGrid);
            contentStack.Children.Add(ticketGrid);

            var ticketSubtotalLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            ticketSubtotalLabel.SetBinding(Label.FormattedTextProperty, "TicketSubtotal");
            contentStack.Children.Add(ticketSubtotalLabel);

            // Discount option
            var discountFrame = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false
            };
            discountFrame.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: convertPadding, converterParameter: "20 10 20 80"));
            discountFrame.SetBinding(Frame.CornerRadiusProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "10"));
            discountFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDiscountOptVisible");

            var discountTap = new TapGestureRecognizer();
            discountTap.SetBinding(TapGestureRecognizer.CommandProperty, "DiscountCommand");
            discountFrame.GestureRecognizers.Add(discountTap);

            var discountGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0
            };
            var discountRow = new RowDefinition();
            discountRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "50"));
            discountGrid.RowDefinitions.Add(discountRow);

            var discountRadioImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(discountRadioImage, 0);
            discountRadioImage.SetBinding(Image.SourceProperty, new Binding("DiscountOpt", converter: convertRadio, converterParameter: "1"));
            discountRadioImage.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            discountRadioImage.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "25"));
            discountRadioImage.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: convertPadding, converterParameter: "15 0 0 0"));
            discountGrid.Children.Add(discountRadioImage);

            var discountMsgLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(discountMsgLabel, 0);
            discountMsgLabel.SetBinding(Label.FormattedTextProperty, "DiscountMsg");
            discountMsgLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: convertSize, converterParameter: "19"));
            discountMsgLabel.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: convertPadding, converterParameter: "50 0 0 0"));
            discountGrid.Children.Add(discountMsgLabel);

            discountFrame.Content = discountGrid;
            contentStack.Children.Add(discountFrame);

            scrBase.Content = contentStack;
            rootGrid.Children.Add(scrBase);

            // Total bar
            var totalGrid = new Grid
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(
                    GetStaticResource<double>("spaceSizeLarge"),
                    0,
                    GetStaticResource<double>("spaceSizeLarge"),
                    0)
            };
            Grid.SetRow(totalGrid, 1);
            Grid.SetRowSpan(totalGrid, 2);
            var totalRow = new RowDefinition();
            totalRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "110"));
            totalGrid.RowDefinitions.Add(totalRow);

            var totalBackground = new Image
            {
                Source = "btn_bg_half",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit
            };
            totalBackground.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: convertSize, converterParameter: "83.34"));
            totalGrid.Children.Add(totalBackground);

            var totalContent = new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0, GetStaticResource<double>("spaceSizeMedium"), 0, 0)
            };
            var ticketTotalLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            ticketTotalLabel.SetBinding(Label.FormattedTextProperty, "TicketTotal");
            totalContent.Content = ticketTotalLabel;
            totalGrid.Children.Add(totalContent);

            rootGrid.Children.Add(totalGrid);

            // Submit button
            var submitButton = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                CornerRadius = 0,
                FontSize = GetStaticResource<double>("fontSizeMedium"),
                TextColor = Color.White,
                BackgroundColor = GetStaticResource<Color>("colorMain")
            };
            Grid.SetRow(submitButton, 2);
            submitButton.SetBinding(Button.TextProperty, "SubmitText");
            submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
            rootGrid.Children.Add(submitButton);

            Content = rootGrid;
        }

        /// <summary>
        /// Checks the page's own resources first, then the application's; a key missing from both,
        /// or a value of another type, throws.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }

}
