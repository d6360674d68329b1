/*
 * Builds in code the cell for each tab item: a transparent, shadowless frame that holds a
 * horizontal row with an optional icon and a title, all bound to the item's properties. Resources
 * come first from the elements in parentValues and then from the application, and taps go to
 * root.Tap_Tapped, so both fields must be set before LoadDataTemplate runs.
 */
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_3_2_2 : PageBase
    {
      private sealed partial class TabTemplateLoader {
        internal object[] parentValues;
        internal Page_3_2_2 root;

        internal object LoadDataTemplate()
        {
            var frame = new Frame
            {
                BackgroundColor = Color.Transparent,
                HasShadow = false,
                OutlineColor = (Color)FindResource("colorMain"),
                Margin = new Thickness(0.0),
                Padding = new Thickness(0.0)
            };
            // Both the corner radius and the row height (see below) come from BasicSpace through
            // converters; the radius parameter "17" is half of the height parameter "34".
            frame.SetBinding(Frame.CornerRadiusProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSizeInt"), converterParameter: "17"));
            frame.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
            var tap = new TapGestureRecognizer();
            // Every cell adds the same page handler, so one Tap_Tapped serves all tabs.
            tap.Tapped += root.Tap_Tapped;
            frame.GestureRecognizers.Add(tap);

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = (double)FindResource("spaceSizeMicroX0Point5"),
                Padding = new Thickness((double)FindResource("spaceSizeMicro"), 0.0, (double)FindResource("spaceSizeMicro"), 0.0)
            };
            row.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "34"));

            var image = new Image
            {
                HeightRequest = (double)FindResource("spaceSizeLarge"),
                WidthRequest = (double)FindResource("spaceSizeLarge"),
                Aspect = Aspect.AspectFit
            };
            image.SetBinding(Image.SourceProperty, new Binding("Image"));
            // Whether the icon shows follows the same Image value, passed through the
            // stringToVisible converter.
            image.SetBinding(VisualElement.IsVisibleProperty, new Binding("Image", converter: (IValueConverter)FindResource("stringToVisible")));
            row.Children.Add(image);

            var title = new Label
            {
                FontSize = (double)FindResource("fontSizeSmall"),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            title.SetBinding(Label.TextProperty, new Binding("Title"));
            row.Children.Add(title);

            frame.Content = row;
            // The frame is wrapped in a ViewCell, so the template yields list cells.
            return new ViewCell { View = frame };
        }

        private object FindResource(string key)
        {
            if (parentValues != null)
            {
                foreach (var parent in parentValues)
                {
                    // Entries are tried in array order, and the first VisualElement whose
                    // Resources holds the key wins; other entries are skipped.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
            }
            // If no parent has the key, the application dictionary answers, and its indexer throws
            // when the key is absent there too.
            return Application.Current.Resources[key];
        }
      }
    }
}
