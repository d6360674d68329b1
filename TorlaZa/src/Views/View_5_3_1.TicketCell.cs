/*
 * Builds, in code, the list cell for one ticket history entry: a ViewCell whose root grid stacks
 * two bound background images and lays a seven-row content grid over both of them. Each call to
 * LoadDataTemplate creates a new cell, and its labels and images bind to properties of that row's
 * binding context. Spacing values, font sizes and the size converter are looked up by
 * FindResource, first in parentValues and then in the application resources. The tap command is
 * read from the element named "root", found by FindReference in the same parentValues.
 * parentValues must therefore be set before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorlaZa.Views
{
    public partial class View_5_3_1 : ContentView
    {
        private sealed partial class TicketHistoryTemplateLoader
        {
            /// <summary>
            /// Objects searched in array order by both lookup helpers, and the first match wins; a
            /// null array makes either helper throw when its foreach starts.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// All resources are resolved while the cell is built, so a missing key throws
            /// KeyNotFoundException here rather than later at binding time.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var background = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // The background grid only positions its children and has no gesture or background
                // colour of its own, so it can be flattened; headless layouts do not render those,
                // so adding either would also mean removing this call.
                CompressedLayout.SetIsHeadless(background, true);
                background.Padding = new Thickness(
                    (double)FindResource("spaceSizeMicro"),
                    (double)FindResource("spaceSizeSmall"),
                    (double)FindResource("spaceSizeMicro"),
                    (double)FindResource("spaceSizeSmall"));

                var sizeConverter = (IValueConverter)FindResource("ConvertSize");

                var topRow = new RowDefinition();
                // The top row's height comes from BasicSpace passed through ConvertSize with
                // parameter "110"; the second row is Auto, so it takes the measured height of the
                // bottom image.
                topRow.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: "110"));
                background.RowDefinitions.Add(topRow);
                background.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var topImage = new CachedImage
                {
                    Aspect = Aspect.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(topImage, 0);
                topImage.SetBinding(CachedImage.SourceProperty, "BG_top_Source");
                background.Children.Add(topImage);

                var bottomImage = new CachedImage
                {
                    Aspect = Aspect.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(bottomImage, 1);
                bottomImage.SetBinding(CachedImage.SourceProperty, "BG_bottom_Source");
                background.Children.Add(bottomImage);

                var content = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                // Spanning both rows lays the content over both background images; it is added
                // last, at the end of the method, so it draws above them.
                Grid.SetRowSpan(content, 2);
                content.Padding = new Thickness(
                    (double)FindResource("spaceSizeLarge"),
                    (double)FindResource("spaceSizeMicro"),
                    (double)FindResource("spaceSizeLarge"),
                    0);

                // Seven fixed-height rows, indexed 0 to 6, match the Grid.SetRow calls below; a
                // child placed at row 7 would get an extra Auto row.
                foreach (var rowKey in new[] { "spaceSizeMicroX2", "spaceSizeSmallX4", "spaceSizeSmallX2", "spaceSizeMicroX2", "spaceSizeMicroX2", "spaceSizeMicroX2", "spaceSizeMicroX2" })
                {
                    content.RowDefinitions.Add(new RowDefinition { Height = new GridLength((double)FindResource(rowKey)) });
                }

                var tapGestureRecognizer = new TapGestureRecognizer();
                // The command is read from root's BindingContext because the cell's own context is
                // the list item; the "." parameter then passes that item to the command.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TicketCommand", source: FindReference("root")));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                content.GestureRecognizers.Add(tapGestureRecognizer);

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
                // Unlike the other labels, both the text and the font size of this row come from
                // the item.
                startEndPointLabel.SetBinding(Label.FontSizeProperty, "StartEndPointFontSize");
                content.Children.Add(startEndPointLabel);

                var startPointInfoLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black
                };
                Grid.SetRow(startPointInfoLabel, 1);
                // FormattedText is bound here, so the item supplies a formatted string whose spans
                // can carry their own styling.
                startPointInfoLabel.SetBinding(Label.FormattedTextProperty, "StartPointInfo");
                startPointInfoLabel.FontSize = (double)FindResource("fontSizeMicroX1Point5");
                content.Children.Add(startPointInfoLabel);

                var startDateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                };
                // This label shares row 2 with the amenities stack, and the Start and End
                // horizontal options keep them on opposite sides.
                Grid.SetRow(startDateLabel, 2);
                startDateLabel.SetBinding(Label.TextProperty, "StartDate");
                startDateLabel.FontSize = (double)FindResource("fontSizeMicroX1Point5");
                content.Children.Add(startDateLabel);

                // InputTransparent lets taps on the icons reach the content grid's tap recognizer.
                var amenities = new StackLayout
                {
                    Spacing = (double)FindResource("spaceSizeMicroX0Point1"),
                    Orientation = StackOrientation.Horizontal,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(amenities, 2);
                // Each icon is shown only when the item's matching property (wifi, usb, wc) is
                // true.
                amenities.Children.Add(CreateAmenityIcon("icon_bus_wifi_on", "wifi"));
                amenities.Children.Add(CreateAmenityIcon("icon_bus_battery_on", "usb"));
                amenities.Children.Add(CreateAmenityIcon("icon_bus_toilet_on", "wc"));
                content.Children.Add(amenities);

                var companyRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(companyRow, 3);
                var companyLogo = CreateInfoIcon();
                // Only the company logo's source is bound; the other three row icons use fixed
                // image files.
                companyLogo.SetBinding(CachedImage.SourceProperty, "compLogo");
                companyRow.Children.Add(companyLogo);
                companyRow.Children.Add(CreateInfoLabel(sizeConverter, "18", "compName"));
                content.Children.Add(companyRow);

                var ticketRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(ticketRow, 4);
                var ticketIcon = CreateInfoIcon();
                ticketIcon.Source = ImageSource.FromFile("icon_bus_ticket_no");
                ticketRow.Children.Add(ticketIcon);
                // Parameter "16" is passed here, while the company and seat labels pass "18"; the
                // converter then scales each from BasicFont.
                ticketRow.Children.Add(CreateInfoLabel(sizeConverter, "16", "saleRecNo"));
                content.Children.Add(ticketRow);

                var seatRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(seatRow, 5);
                var seatIcon = CreateInfoIcon();
                seatIcon.Source = ImageSource.FromFile("icon_bus_sit");
                seatRow.Children.Add(seatIcon);
                seatRow.Children.Add(CreateInfoLabel(sizeConverter, "18", "seatNo"));
                content.Children.Add(seatRow);

                var subtotalRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(subtotalRow, 6);
                var moneyIcon = CreateInfoIcon();
                moneyIcon.Source = ImageSource.FromFile("icon_bus_money");
                subtotalRow.Children.Add(moneyIcon);
                // No colour or font size is set on this label, so it keeps the defaults, and the
                // bound formatted text can style its own spans.
                var subtotalLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                subtotalLabel.SetBinding(Label.FormattedTextProperty, "Subtotal");
                subtotalRow.Children.Add(subtotalLabel);
                content.Children.Add(subtotalRow);

                background.Children.Add(content);
                viewCell.View = background;
                return viewCell;
            }

            /// <summary>
            /// Scale 0.8 shrinks the drawn image but does not change the space it takes in the
            /// stack.
            /// </summary>
            private static Image CreateAmenityIcon(string source, string visibilityPath)
            {
                var icon = new Image
                {
                    Source = ImageSource.FromFile(source),
                    Scale = 0.8
                };
                // A plain path binding with no converter, so the property must be a bool or the
                // binding will fail.
                icon.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
                return icon;
            }

            /// <summary>
            /// An instance method because it reads resources; every icon is a square spaceSizeSmall
            /// on each side.
            /// </summary>
            private CachedImage CreateInfoIcon()
            {
                return new CachedImage
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = (double)FindResource("spaceSizeSmall"),
                    WidthRequest = (double)FindResource("spaceSizeSmall")
                };
            }

            private static Label CreateInfoLabel(IValueConverter sizeConverter, string fontSizeParameter, string textPath)
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                };
                // The font size follows BasicFont through the converter, so changing BasicFont on
                // the item resizes all three info labels.
                label.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: sizeConverter, converterParameter: fontSizeParameter));
                label.SetBinding(Label.TextProperty, textPath);
                return label;
            }

            /// <summary>
            /// Only parents that are VisualElements are searched, and others are skipped. For
            /// example, a key defined both on the first parent and in the application resources
            /// resolves to the parent's value. Callers cast the result to double or
            /// IValueConverter, so a resource of another type throws InvalidCastException.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement provider && provider.Resources.TryGetValue(key, out var value))
                        return value;
                }

                // Application resources are the fallback, and this step is skipped when there is
                // no current application.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    // A BindableObject is asked for its attached name scope; any other parent is
                    // used directly if it is an INameScope, and a null scope is skipped.
                    var scope = parent is BindableObject bindable ? NameScope.GetNameScope(bindable) : parent as INameScope;
                    var found = scope?.FindByName(name);
                    if (found != null)
                        return found;
                }

                // Reached only when no parent's scope holds the name, which stops the cell from
                // being built.
                throw new KeyNotFoundException($"Can not find the object referenced by `{name}`");
            }
        }
    }
}
