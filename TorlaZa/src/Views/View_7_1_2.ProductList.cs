using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in View_7_1_2.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_7_1_2 : ContentView
    {
#if false // the constructor is View_7_1_2.xaml.cs's
        public View_7_1_2()
        {
            InitializeComponent();
        }
#endif

        private object LoadProductTemplate()
        {
            var frame = new ExtFrame
            {
                CornerRadius = 10f,
                OutlineColor = Color.White,
                Padding = new Thickness(0)
            };
            frame.SetBinding(View.MarginProperty, SpaceBinding("ConvertPadding", "0 0 0 5"));

            var tap = new TapGestureRecognizer();
            // The source is this view, not the card, because each card's context is a product
            // item; the command lives on the page-level context of this view.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ProductCommand", source: this));
            // An empty path binds to the card's own binding context, so the tapped product item is
            // what reaches the command as its parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            // The grid takes no input so taps pass through the image, title and price rows to the
            // frame's recognizer.
            var grid = new Grid { InputTransparent = true };
            grid.SetBinding(Grid.RowSpacingProperty, SpaceBinding("ConvertSize", "3"));
            grid.RowDefinitions.Add(CreateRow("110"));
            grid.RowDefinitions.Add(CreateRow("45"));
            grid.RowDefinitions.Add(CreateRow("70"));

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(image, 0);
            image.SetBinding(Image.SourceProperty, new Binding("image", converter: (IValueConverter)FindStaticResource("convertWebImageSource")));
            grid.Children.Add(image);

            var titleLabel = new Label
            {
                InputTransparent = true,
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(titleLabel, 1);
            titleLabel.SetBinding(Label.FontSizeProperty, FontBinding("18"));
            titleLabel.SetBinding(Label.TextProperty, "title");
            titleLabel.SetBinding(View.MarginProperty, SpaceBinding("ConvertPadding", "7 0 7 0"));
            grid.Children.Add(titleLabel);

            var salesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 0
            };
            Grid.SetRow(salesLayout, 2);

            var priceTitle = new Label();
            priceTitle.SetBinding(Label.TextProperty, "ViewPriceTitle");
            // The cash row's title is bound, while the coin row's title below is fixed text; both
            // then get the same font, color and layout in CreateSalesRow.
            salesLayout.Children.Add(CreateSalesRow("ViewPrice", priceTitle, "icon_sales_price"));

            var pointTitle = new Label { Text = "轉運幣" };
            salesLayout.Children.Add(CreateSalesRow("ViewPoint", pointTitle, "icon_sales_points"));

            grid.Children.Add(salesLayout);

            frame.Content = grid;
            return frame;
        }

        private StackLayout CreateSalesRow(string valuePath, Label titleLabel, string icon)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            row.SetBinding(View.MarginProperty, SpaceBinding("ConvertPadding", "8 0 8 0"));
            // The row's visibility follows the same path as its value label, so a price row with
            // no value takes no space in the stack.
            row.SetBinding(VisualElement.IsVisibleProperty, new Binding(valuePath, converter: (IValueConverter)FindStaticResource("stringToVisible")));

            // The caller's label is styled here, so properties it set before this call may be
            // overwritten.
            titleLabel.SetBinding(Label.FontSizeProperty, FontBinding("14"));
            titleLabel.TextColor = (Color)FindStaticResource("colorRed");
            titleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            titleLabel.VerticalOptions = LayoutOptions.Center;
            titleLabel.VerticalTextAlignment = TextAlignment.Center;
            row.Children.Add(titleLabel);

            var iconImage = new Image
            {
                Source = icon,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            iconImage.SetBinding(VisualElement.HeightRequestProperty, SpaceBinding("ConvertSize", "15"));
            iconImage.SetBinding(VisualElement.WidthRequestProperty, SpaceBinding("ConvertSize", "15"));
            iconImage.SetBinding(View.MarginProperty, SpaceBinding("ConvertPadding", "3"));
            row.Children.Add(iconImage);

            var valueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            valueLabel.SetBinding(Label.FontSizeProperty, FontBinding("24"));
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            valueLabel.TextColor = (Color)FindStaticResource("colorRed");
            row.Children.Add(valueLabel);

            return row;
        }

        /// <summary>
        /// Row heights are bound, not fixed, so they scale with BasicSpace like the other spacing.
        /// </summary>
        private RowDefinition CreateRow(string height)
        {
            var row = new RowDefinition();
            row.SetBinding(RowDefinition.HeightProperty, SpaceBinding("ConvertSize", height));
            return row;
        }

        /// <summary>
        /// Spacing values come from the context's BasicSpace; the parameter is the base size or
        /// thickness string the named converter scales, for example "0 0 0 5" for a bottom margin.
        /// </summary>
        private Binding SpaceBinding(string converterKey, string parameter)
        {
            return new Binding("BasicSpace", converter: (IValueConverter)FindStaticResource(converterKey), converterParameter: parameter);
        }

        /// <summary>
        /// Font sizes scale from BasicFont with the same ConvertSize converter used for space.
        /// </summary>
        private Binding FontBinding(string parameter)
        {
            return new Binding("BasicFont", converter: (IValueConverter)FindStaticResource("ConvertSize"), converterParameter: parameter);
        }

        /// <summary>
        /// A key in this view's own resources wins over the application-wide one. A key in neither
        /// throws from the application dictionary indexer.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
