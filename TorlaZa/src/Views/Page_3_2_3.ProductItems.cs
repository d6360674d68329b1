using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using TorlaZa.ViewModels;
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in Page_3_2_3.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_2_3 : PageBase
    {
#if false // the constructor is Page_3_2_3.Layout.cs's
        public Page_3_2_3()
        {
            InitializeComponent();
            MyInitialize();
        }
#endif

        /// <summary>
        /// Looks in the page's own resources first, so a key defined on the page overrides the
        /// application-wide one. A key in neither dictionary throws, and a value of another type
        /// fails the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private object LoadProductItemTemplate() => CreateProductItemView();

        /// <summary>
        /// Builds one offer card in code; every binding is relative to the card's BindingContext,
        /// which is expected to be a single product item with image, title, ViewPrice,
        /// ViewPriceTitle, ViewPoint and BasicSpace.
        /// </summary>
        private View CreateProductItemView()
        {
            var frame = new ExtFrame
            {
                CornerRadius = 10f,
                Margin = new Thickness(0),
                OutlineColor = Color.FromHex("#EEEEEE"),
                Padding = new Thickness(0)
            };

            var tap = new TapGestureRecognizer();
            // The card's own BindingContext is the product, so the command is read from the
            // element named "root", whose BindingContext holds ProductCommand. If "root" is not
            // found, the binding has no source and tapping does nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ProductCommand", source: FindByName("root")));
            // The path "." passes the whole product item as the command parameter, so the command
            // receives the tapped product rather than a single field.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            // InputTransparent lets taps on the picture and labels fall through to the frame,
            // where the only tap recognizer sits.
            var grid = new Grid
            {
                InputTransparent = true,
                RowSpacing = FindResource<double>("spaceSizeMicroX0Point5")
            };
            // Row heights come from shared size resources: picture, then title, then price
            // and coins. Grid.SetRow below relies on this order of rows.
            grid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeMediumX8") });
            grid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeMediumX2") });
            grid.RowDefinitions.Add(new RowDefinition { Height = FindResource<double>("spaceSizeMediumX3") });

            var image = new CachedImage
            {
                Aspect = Aspect.Fill,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(image, 0);
            image.SetBinding(CachedImage.SourceProperty, new Binding("image"));
            // Only the top corners are rounded so the picture fits under the frame's rounded top
            // edge while its bottom edge meets the title row squarely.
            image.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.TopLeftRounded | CornerTransformType.TopRightRounded,
                TopLeftCornerSize = 8d,
                TopRightCornerSize = 8d
            });
            grid.Children.Add(image);

            var titleGrid = new Grid
            {
                Padding = new Thickness(
                    FindResource<double>("spaceSizeMicroX0Point5"), 0,
                    FindResource<double>("spaceSizeMicroX0Point5"), 0)
            };
            Grid.SetRow(titleGrid, 1);
            var titleLabel = new Label
            {
                FontSize = FindResource<double>("fontSizeSmall"),
                InputTransparent = true,
                TextColor = Color.Gray
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("title"));
            titleGrid.Children.Add(titleLabel);
            grid.Children.Add(titleGrid);

            var infoStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(
                    FindResource<double>("spaceSizeMicroX0Point5"), 0,
                    FindResource<double>("spaceSizeMicroX0Point5"),
                    FindResource<double>("spaceSizeMicroX0Point5"))
            };
            Grid.SetRow(infoStack, 2);

            var priceStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            // The price row is hidden when the stringToVisible converter rejects ViewPrice, so a
            // card without a price shows no red empty line.
            priceStack.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ViewPrice", converter: FindResource<IValueConverter>("stringToVisible")));

            var priceTitleLabel = new Label
            {
                FontSize = FindResource<double>("fontSizeSmall"),
                TextColor = FindResource<Color>("colorRed"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            priceTitleLabel.SetBinding(Label.TextProperty, new Binding("ViewPriceTitle"));
            priceStack.Children.Add(priceTitleLabel);

            var priceIcon = new Image
            {
                Source = "icon_sales_price",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // Icon height, width and margin are all derived from the item's BasicSpace through the
            // converters, with the same parameters used for the coin icon, so both rows line up.
            priceIcon.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertSize"), converterParameter: "15"));
            priceIcon.SetBinding(VisualElement.WidthRequestProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertSize"), converterParameter: "15"));
            priceIcon.SetBinding(View.MarginProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertPadding"), converterParameter: "3"));
            priceStack.Children.Add(priceIcon);

            var priceLabel = new Label
            {
                FontSize = FindResource<double>("fontSizeSmall"),
                TextColor = FindResource<Color>("colorRed"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            priceLabel.SetBinding(Label.TextProperty, new Binding("ViewPrice"));
            priceStack.Children.Add(priceLabel);
            infoStack.Children.Add(priceStack);

            var pointStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            // Visibility follows ViewPoint in the same way as the price row, so the coin row only
            // appears when a coin cost is given.
            pointStack.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ViewPoint", converter: FindResource<IValueConverter>("stringToVisible")));

            var pointTitleLabel = new Label
            {
                FontSize = FindResource<double>("fontSizeSmall"),
                Text = "轉運幣",
                TextColor = FindResource<Color>("colorRed"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            pointStack.Children.Add(pointTitleLabel);

            var pointIcon = new Image
            {
                Source = "icon_sales_points",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            pointIcon.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertSize"), converterParameter: "15"));
            pointIcon.SetBinding(VisualElement.WidthRequestProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertSize"), converterParameter: "15"));
            pointIcon.SetBinding(View.MarginProperty,
                new Binding("BasicSpace", converter: FindResource<IValueConverter>("ConvertPadding"), converterParameter: "3"));
            pointStack.Children.Add(pointIcon);

            var pointLabel = new Label
            {
                FontSize = FindResource<double>("fontSizeSmall"),
                TextColor = FindResource<Color>("colorRed"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            pointLabel.SetBinding(Label.TextProperty, new Binding("ViewPoint"));
            pointStack.Children.Add(pointLabel);
            infoStack.Children.Add(pointStack);

            grid.Children.Add(infoStack);

            frame.Content = grid;
            return frame;
        }
    }
}
