using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
#if false // namespaces this app does not have
using TorlaZa.Extension;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    public partial class Page_2_0_1 : PageBase
    {
        private sealed partial class StationItemTemplate
        {
            internal Page_2_0_1 root;
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var grid = new Grid
                {
                    ColumnSpacing = (double)FindResource("spaceSizeMediumX0Point5"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness((double)FindResource("spaceSizeMicro"), 0, (double)FindResource("spaceSizeMicro"), 0)
                };

                var row = new RowDefinition();
                // Row height is the shared BasicSpace value passed through the ConvertSize
                // converter with "57", so row height scales with the same base as the other sizes
                // in this cell.
                row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "57"));
                grid.RowDefinitions.Add(row);

                var iconColumn = new ColumnDefinition();
                iconColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "50"));
                grid.ColumnDefinitions.Add(iconColumn);
                // The second column has no width set, so it takes the space left after the icon
                // column.
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                var tap = new TapGestureRecognizer();
                // Any tap on the grid, including on the background image, goes to the page's
                // StationOption_Tapped handler.
                tap.Tapped += root.StationOption_Tapped;
                grid.GestureRecognizers.Add(tap);

                var background = new Image
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    Aspect = Aspect.Fill,
                    Source = "btn_bg_full"
                };
                // The background spans both columns and is added before the icon and label, so it
                // draws beneath them across the whole row.
                Grid.SetColumnSpan(background, 2);
                grid.Children.Add(background);

                var icon = new CachedImage
                {
                    Source = "icon_location_iput",
                    Aspect = Aspect.Fill,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(icon, 0);
                Grid.SetRow(icon, 0);
                icon.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "25"));
                icon.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "25"));
                grid.Children.Add(icon);

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                };
                Grid.SetColumn(label, 1);
                // StationInfo is bound to FormattedText, not Text, so each item is expected to
                // expose a formatted string.
                label.SetBinding(Label.FormattedTextProperty, new Binding("StationInfo"));
                label.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "20"));
                grid.Children.Add(label);

                cell.View = grid;
                return cell;
            }

            private object FindResource(string key)
            {
                // Keys are looked up in the page resources first and then in the application
                // resources, so a page entry overrides an app-wide one with the same key.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                // If neither dictionary has the key, this indexer throws rather than returning
                // null.
                return Application.Current.Resources[key];
            }
        }
    }
}
