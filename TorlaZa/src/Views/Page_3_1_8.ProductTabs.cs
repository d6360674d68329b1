/*
 * Builds, in code, a tappable product card for one bound item: a rounded frame holding an image, a
 * name line, and price and point rows. Every value comes from bindings on the BindingContext
 * (Image, Name, ViewTitle, ViewPrice, ViewPoint), so one template serves any item that exposes
 * those properties. Sizes, fonts and colors are looked up by key through FindStaticResource, which
 * checks the page's resources before the application's. GetDouble turns such resources into
 * numbers for Thickness values, and taps anywhere on the card reach ProductTabs_Tapped.
 */
namespace TorlaZa.Views
{
    using System;
    using System.Globalization;
    using FFImageLoading.Forms;
    using FFImageLoading.Transformations;
    using Toolbox.Controls;
    using Xamarin.Forms;

    public partial class Page_3_1_8 : PageBase
    {
        /// <summary>
        /// Assembles the card from the outside in: an outer padded Grid, a fixed-width frame that
        /// receives taps, and a three-row content grid inside it. It returns the outer Grid typed
        /// as object, so callers get one fresh tree per call.
        /// </summary>
        private object LoadProductTabTemplate()
        {
            var container = new Grid();
            // Padding on the outer grid leaves a small gap between neighbouring cards without
            // touching the frame's own zero margin.
            container.SetValue(Xamarin.Forms.Layout.PaddingProperty, FindStaticResource("spaceSizeMicroX0Point2"));

            var frame = new ExtFrame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d)
            };
            // Kept as a float literal because Frame.CornerRadius is a float property, and SetValue
            // checks the value's type against it.
            frame.SetValue(Frame.CornerRadiusProperty, 10f);
            frame.SetValue(Frame.OutlineColorProperty, Color.FromHex("#EEEEEE"));
            frame.SetValue(VisualElement.WidthRequestProperty, FindStaticResource("spaceSizeMediumX8"));
            // The recognizer sits on the frame rather than on the children, so the whole card area
            // counts as one tap target.
            var tap = new TapGestureRecognizer();
            tap.Tapped += ProductTabs_Tapped;
            frame.GestureRecognizers.Add(tap);

            // InputTransparent lets touches on the image and labels fall through to the frame's
            // tap recognizer.
            var content = new Grid { InputTransparent = true };
            content.SetValue(Grid.RowSpacingProperty, FindStaticResource("spaceSizeMicroX0Point5"));
            // Rows top to bottom: image, name, then the price and point details, each height taken
            // from a resource.
            content.RowDefinitions.Add(CreateRow("spaceSizeMediumX8"));
            content.RowDefinitions.Add(CreateRow("spaceSizeMediumX2"));
            content.RowDefinitions.Add(CreateRow("spaceSizeMediumX3"));

            var image = new CachedImage
            {
                Aspect = Aspect.Fill,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(image, 0);
            image.SetBinding(CachedImage.SourceProperty, "Image");
            // Only the top corners are rounded, so the image follows the frame's rounded top while
            // its bottom edge meets the name row squarely.
            image.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.TopLeftRounded | CornerTransformType.TopRightRounded,
                TopLeftCornerSize = 8d,
                TopRightCornerSize = 8d
            });
            content.Children.Add(image);

            // Horizontal padding only, so the name lines up with the detail rows below, which use
            // the same inset.
            var nameGrid = new Grid
            {
                Padding = new Thickness(GetDouble("spaceSizeMicroX0Point5"), 0d, GetDouble("spaceSizeMicroX0Point5"), 0d)
            };
            Grid.SetRow(nameGrid, 1);
            var nameLabel = new Label
            {
                InputTransparent = true,
                TextColor = Color.Gray
            };
            nameLabel.SetValue(Label.FontSizeProperty, FindStaticResource("fontSizeSmall"));
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameGrid.Children.Add(nameLabel);
            content.Children.Add(nameGrid);

            var detail = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(GetDouble("spaceSizeMicroX0Point5"), 0d, GetDouble("spaceSizeMicroX0Point5"), GetDouble("spaceSizeMicroX0Point5"))
            };
            Grid.SetRow(detail, 2);

            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            // The row's visibility is ViewPrice passed through the stringToVisible converter, so
            // the title, icon and price appear or hide together.
            priceRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPrice", converter: (IValueConverter)FindStaticResource("stringToVisible")));

            var priceTitle = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            priceTitle.SetValue(Label.FontSizeProperty, FindStaticResource("fontSizeSmall"));
            // StartAndExpand makes the title take the spare width, which pushes the icon and the
            // price to the right edge.
            priceTitle.SetBinding(Label.TextProperty, "ViewTitle");
            priceTitle.SetValue(Label.TextColorProperty, FindStaticResource("colorRed"));
            priceRow.Children.Add(priceTitle);

            priceRow.Children.Add(CreateIcon("icon_sales_price"));

            var priceLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            priceLabel.SetValue(Label.FontSizeProperty, FindStaticResource("fontSizeSmall"));
            priceLabel.SetBinding(Label.TextProperty, "ViewPrice");
            priceLabel.SetValue(Label.TextColorProperty, FindStaticResource("colorRed"));
            priceRow.Children.Add(priceLabel);

            detail.Children.Add(priceRow);

            var pointRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            pointRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: (IValueConverter)FindStaticResource("stringToVisible")));

            // Unlike the price title, this title is fixed text; only the amount is bound.
            var pointTitle = new Label
            {
                Text = "轉運幣",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            pointTitle.SetValue(Label.FontSizeProperty, FindStaticResource("fontSizeSmall"));
            pointTitle.SetValue(Label.TextColorProperty, FindStaticResource("colorRed"));
            pointRow.Children.Add(pointTitle);

            pointRow.Children.Add(CreateIcon("icon_sales_points"));

            var pointLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            pointLabel.SetValue(Label.FontSizeProperty, FindStaticResource("fontSizeSmall"));
            pointLabel.SetBinding(Label.TextProperty, "ViewPoint");
            pointLabel.SetValue(Label.TextColorProperty, FindStaticResource("colorRed"));
            pointRow.Children.Add(pointLabel);

            detail.Children.Add(pointRow);
            content.Children.Add(detail);

            frame.Content = content;
            container.Children.Add(frame);
            return container;
        }

        /// <summary>
        /// The icon is square and sized by the small font size, so it matches the height of the
        /// labels beside it.
        /// </summary>
        private CachedImage CreateIcon(string source)
        {
            var icon = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                Source = ImageSource.FromFile(source),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            icon.SetValue(VisualElement.HeightRequestProperty, FindStaticResource("fontSizeSmall"));
            icon.SetValue(VisualElement.WidthRequestProperty, FindStaticResource("fontSizeSmall"));
            return icon;
        }

        /// <summary>
        /// Reads the row height from a resource key, so the card's proportions can change without
        /// editing this code.
        /// </summary>
        private RowDefinition CreateRow(string heightKey)
        {
            var row = new RowDefinition();
            row.SetValue(RowDefinition.HeightProperty, FindStaticResource(heightKey));
            return row;
        }

        /// <summary>
        /// The page's own dictionary is checked first so that it can override an application-wide
        /// key. A key found in neither dictionary makes the Application indexer throw a
        /// KeyNotFoundException rather than return null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        private double GetDouble(string key)
        {
            object value = FindStaticResource(key);
            if (value is OnPlatform<double> platformValue)
                return platformValue;
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
