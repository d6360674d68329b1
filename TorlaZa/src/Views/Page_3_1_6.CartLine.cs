/*
 * Builds, in code, the list cell that shows one product line of a cart: a rounded frame holding a
 * header, detail rows, separators and a footer with point and price totals. LoadDataTemplate
 * assembles the tree and returns a new ViewCell on each call, while the small factory methods
 * supply repeated pieces such as captioned rows, hairline separators, icons and amount labels.
 * Every size, font size and converter comes through FindResource, which reads the parentValues
 * array, so that array must be set before any cell is built. All text and visibility come from
 * bindings on the cell's data item.
 */
using Toolbox.Controls;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_3_1_6 : PageBase
    {
        private sealed partial class ProductTemplateLoader
        {
            /// <summary>
            /// Elements whose resource dictionaries are searched first, in array order; a null
            /// array makes every resource lookup throw.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Whether a product image is present decides the layout: the image header and both
            /// separators show only when product_image converts to visible, and the footer's own
            /// title shows in the opposite case, so the title appears once either way.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var frame = new ExtFrame();
                frame.CornerRadius = 10f;
                frame.SetValue(Frame.OutlineColorProperty, Color.FromHex("#EEEEEE"));
                // The theme's size resources are doubles, each made a uniform Thickness here.
                frame.Margin = new Thickness((double)FindResource("fontSizeMicroX0Point2"));
                // The cast to double throws if the resource holds another type.
                frame.Padding = new Thickness((double)FindResource("fontSizeMicroX0Point5"));

                var content = new StackLayout();

                var headerGrid = new Grid();
                headerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("product_image", converter: GetConverter("stringToVisible")));
                // Fixed first column for the image, sized by a theme resource; the second column
                // takes the rest of the width.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength((double)FindResource("fontSizeMediumX3")) });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition());

                var productImage = new Image { Aspect = Aspect.AspectFit };
                Grid.SetColumn(productImage, 0);
                productImage.SetBinding(Image.SourceProperty, "product_image");
                headerGrid.Children.Add(productImage);

                var titleLabel = new Label
                {
                    FontSize = (double)FindResource("fontSizeMedium"),
                    TextColor = Color.Black
                };
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, "product_title");
                headerGrid.Children.Add(titleLabel);

                content.Children.Add(headerGrid);
                content.Children.Add(CreateSeparator());

                // The style row shows two value labels side by side, bound to style and then size,
                // and its visibility converter gets no parameter.
                content.Children.Add(CreateDetailRow("style", null, "選項", "style", "size"));
                // These four rows pass "4" as the converter parameter, so their visibility depends
                // on the converter's result for the type value with that parameter.
                content.Children.Add(CreateDetailRow("type", "4", "起點", "pickup_location"));
                content.Children.Add(CreateDetailRow("type", "4", "終點", "return_location"));
                content.Children.Add(CreateDetailRow("type", "4", "起始時間", "pickup_time"));
                content.Children.Add(CreateDetailRow("type", "4", "結束時間", "return_time"));

                content.Children.Add(CreateSeparator());

                var footer = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var footerTitle = new Label
                {
                    FontSize = (double)FindResource("fontSizeMedium"),
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                footerTitle.SetBinding(Label.TextProperty, "product_title");
                footerTitle.SetBinding(VisualElement.IsVisibleProperty, new Binding("product_image", converter: GetConverter("stringToInvisible")));
                footer.Children.Add(footerTitle);

                // The points icon and label share the same ViewPoint binding, so they appear or
                // hide together, while the price icon and label after them are always shown.
                var pointsIcon = CreateIcon("icon_sales_points", LayoutOptions.EndAndExpand);
                pointsIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: GetConverter("stringToVisible")));
                footer.Children.Add(pointsIcon);

                var pointsLabel = CreateAmountLabel("TotalPoint");
                pointsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: GetConverter("stringToVisible")));
                footer.Children.Add(pointsLabel);

                footer.Children.Add(CreateIcon("icon_sales_price", LayoutOptions.End));
                footer.Children.Add(CreateAmountLabel("TotalPrice"));

                content.Children.Add(footer);

                frame.Content = content;
                viewCell.View = frame;
                return viewCell;
            }

            /// <summary>
            /// Returns a horizontal row with a fixed caption on the left and one right-aligned gray
            /// label per binding path; the whole row's visibility is bound to visibilityPath
            /// through the stringToVisible converter.
            /// </summary>
            private StackLayout CreateDetailRow(string visibilityPath, object converterParameter, string caption, params string[] valuePaths)
            {
                var row = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                row.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: GetConverter("stringToVisible"), converterParameter: converterParameter));

                row.Children.Add(new Label
                {
                    FontSize = (double)FindResource("fontSizeSmall"),
                    Text = caption,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                });

                // An empty valuePaths gives a row with the caption only.
                foreach (string valuePath in valuePaths)
                {
                    var valueLabel = new Label
                    {
                        FontSize = (double)FindResource("fontSizeSmall"),
                        TextColor = Color.Gray,
                        HorizontalOptions = LayoutOptions.End,
                        HorizontalTextAlignment = TextAlignment.End,
                        VerticalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    valueLabel.SetBinding(Label.TextProperty, valuePath);
                    row.Children.Add(valueLabel);
                }

                return row;
            }

            private Label CreateSeparator()
            {
                // A 0.5-unit-high colored label drawn as a hairline; InputTransparent lets touches
                // pass through it.
                var separator = new Label
                {
                    BackgroundColor = Color.FromHex("#AAAAAA"),
                    HeightRequest = 0.5,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(separator, 1);
                // Tied to product_image like the header, so the lines vanish together with the
                // image header.
                separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("product_image", converter: GetConverter("stringToVisible")));
                return separator;
            }

            /// <summary>
            /// The source is a file name resolved by the platform's bundled images; width and
            /// height share one resource so icons stay square.
            /// </summary>
            private Image CreateIcon(string source, LayoutOptions horizontalOptions)
            {
                return new Image
                {
                    Aspect = Aspect.AspectFit,
                    Source = ImageSource.FromFile(source),
                    HeightRequest = (double)FindResource("spaceSizeSmall"),
                    WidthRequest = (double)FindResource("spaceSizeSmall"),
                    HorizontalOptions = horizontalOptions
                };
            }

            /// <summary>
            /// Shared style for the points and price totals; only the bound path differs.
            /// </summary>
            private Label CreateAmountLabel(string textPath)
            {
                var label = new Label
                {
                    FontSize = (double)FindResource("fontSizeSmall"),
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                label.SetBinding(Label.TextProperty, textPath);
                return label;
            }

            private IValueConverter GetConverter(string key)
            {
                // Throws InvalidCastException if the key names a resource that is not a value
                // converter.
                return (IValueConverter)FindResource(key);
            }

            /// <summary>
            /// The first element in parentValues that has its own dictionary holding the key wins;
            /// elements that are not VisualElements or have no resources are skipped. If none has
            /// the key, the application-wide dictionary is used, whose indexer throws when the key
            /// is absent there too.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }

                return Application.Current.Resources[key];
            }
        }
    }
}
