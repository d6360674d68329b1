/*
 * Builds in code the visual tree of one product tile and returns it wrapped in a ViewCell: an
 * outer padded grid holds a rounded frame with a tap handler, and inside the frame a three-row
 * grid shows the picture, the name, and the price and point rows. Every sized or colored value
 * comes from a resource key, resolved first through the parentValues elements and then through the
 * application dictionary. Both parentValues and root are read while the tree is built, so they
 * have to be assigned before LoadDataTemplate runs.
 */
namespace TorlaZa.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using FFImageLoading.Forms;
    using Toolbox.Controls;

    public partial class Page_3_2_2 : TorlaZa.Views.PageBase {
        private sealed partial class ProductTabTemplateLoader {
            /// <summary>
            /// Elements searched for resource keys, in array order; FindResource iterates it on
            /// every lookup, so a null array throws.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Page that supplies the tap handler; it is dereferenced on each LoadDataTemplate
            /// call.
            /// </summary>
            internal Page_3_2_2 root;

            /// <summary>
            /// Creates a new, independent tree on each call; the bindings Name, ViewTitle,
            /// ViewPrice, ViewPoint and Image resolve against whatever BindingContext the cell
            /// later receives.
            /// </summary>
            internal object LoadDataTemplate() {
                var nameLabel = new Label {
                    InputTransparent = true,
                    TextColor = Color.Gray
                };
                // The resource value is copied in once through SetValue, so later changes to that
                // dictionary entry do not reach this label.
                SetResource(nameLabel, Label.FontSizeProperty, "fontSizeSmall");
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));

                // Padding values are cast to double, so a resource stored under this key with
                // another type throws InvalidCastException here.
                var nameGrid = new Grid {
                    Padding = new Thickness {
                        Left = (double)FindResource("spaceSizeMicroX0Point5"),
                        Right = (double)FindResource("spaceSizeMicroX0Point5")
                    }
                };
                // Places the name in row 1, whose height comes from the second row definition
                // added below.
                Grid.SetRow(nameGrid, 1);
                nameGrid.Children.Add(nameLabel);

                var priceTitleLabel = CreateRedLabel(LayoutOptions.StartAndExpand);
                priceTitleLabel.SetBinding(Label.TextProperty, new Binding("ViewTitle"));
                var priceLabel = CreateRedLabel(LayoutOptions.End);
                priceLabel.SetBinding(Label.TextProperty, new Binding("ViewPrice"));

                var priceStack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                // Visibility is computed from ViewPrice by the converter stored under
                // stringToVisible, so the price row can be hidden while the point row stays shown.
                priceStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPrice", converter: (IValueConverter)FindResource("stringToVisible")));
                priceStack.Children.Add(priceTitleLabel);
                priceStack.Children.Add(CreateIcon("icon_sales_price"));
                priceStack.Children.Add(priceLabel);

                var pointTitleLabel = CreateRedLabel(LayoutOptions.StartAndExpand);
                // This title is fixed literal text, unlike the price title, which is bound to
                // ViewTitle.
                pointTitleLabel.Text = "轉運幣";
                var pointLabel = CreateRedLabel(LayoutOptions.End);
                pointLabel.SetBinding(Label.TextProperty, new Binding("ViewPoint"));

                var pointStack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.End
                };
                pointStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewPoint", converter: (IValueConverter)FindResource("stringToVisible")));
                pointStack.Children.Add(pointTitleLabel);
                pointStack.Children.Add(CreateIcon("icon_sales_points"));
                pointStack.Children.Add(pointLabel);

                var bottomStack = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness {
                        Left = (double)FindResource("spaceSizeMicroX0Point5"),
                        Right = (double)FindResource("spaceSizeMicroX0Point5"),
                        Bottom = (double)FindResource("spaceSizeMicroX0Point5")
                    }
                };
                // Price and point rows share row 2 and stack vertically, so hiding one moves the
                // other up.
                Grid.SetRow(bottomStack, 2);
                bottomStack.Children.Add(priceStack);
                bottomStack.Children.Add(pointStack);

                // Input-transparent content lets touches fall through to the frame, where the tap
                // recognizer is attached.
                var contentGrid = new Grid { InputTransparent = true };
                SetResource(contentGrid, Grid.RowSpacingProperty, "spaceSizeMicroX0Point5");
                // Row 0 holds the product picture; its height matches the frame width resource, so
                // it is a square area at the top of the tile.
                var image = new CachedImage {
                    Aspect = Aspect.Fill,
                    InputTransparent = true
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
                // No Grid.SetRow call, so the image stays in the default row 0.
                contentGrid.Children.Add(image);
                // Row order follows insertion order: rows 0, 1 and 2 take the heights of these
                // three keys in turn.
                contentGrid.RowDefinitions.Add(CreateRow("spaceSizeMediumX8"));
                contentGrid.RowDefinitions.Add(CreateRow("spaceSizeMediumX2"));
                contentGrid.RowDefinitions.Add(CreateRow("spaceSizeMediumX3"));
                contentGrid.Children.Add(nameGrid);
                contentGrid.Children.Add(bottomStack);

                var frame = new ExtFrame {
                    CornerRadius = 10f,
                    Margin = new Thickness(0),
                    OutlineColor = Color.White,
                    Padding = new Thickness(0),
                    Content = contentGrid
                };
                // Only the width is requested; the tile height follows from the three row heights
                // plus row spacing and padding.
                SetResource(frame, VisualElement.WidthRequestProperty, "spaceSizeMediumX8");
                var tap = new TapGestureRecognizer();
                // Each loaded cell adds its own subscription to the same page handler; the sender
                // is the frame of the tapped tile.
                tap.Tapped += root.ProductTabs_Tapped;
                frame.GestureRecognizers.Add(tap);

                var outerGrid = new Grid();
                SetResource(outerGrid, Xamarin.Forms.Layout.PaddingProperty, "spaceSizeMicroX0Point2");
                outerGrid.Children.Add(frame);

                // Wrapping in a ViewCell makes the result usable where a cell-based template is
                // expected.
                return new ViewCell { View = outerGrid };
            }

            /// <summary>
            /// For example, StartAndExpand on the title and End on the value push the title to the
            /// left and the amount to the right edge of the same row.
            /// </summary>
            private Label CreateRedLabel(LayoutOptions horizontalOptions) {
                var label = new Label {
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = LayoutOptions.Center
                };
                SetResource(label, Label.FontSizeProperty, "fontSizeSmall");
                SetResource(label, Label.TextColorProperty, "colorRed");
                return label;
            }

            /// <summary>
            /// The source string is turned into an ImageSource by the FFImageLoading converter, and
            /// both sides are sized from the font size key, so the icon is as tall as the text next
            /// to it.
            /// </summary>
            private CachedImage CreateIcon(string source) {
                var icon = new CachedImage {
                    Aspect = Aspect.AspectFit,
                    Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End
                };
                SetResource(icon, VisualElement.HeightRequestProperty, "fontSizeSmall");
                SetResource(icon, VisualElement.WidthRequestProperty, "fontSizeSmall");
                return icon;
            }

            private RowDefinition CreateRow(string heightKey) {
                var row = new RowDefinition();
                // The height resource is applied as a fixed value, so rows do not resize when that
                // resource changes later.
                SetResource(row, RowDefinition.HeightProperty, heightKey);
                return row;
            }

            private void SetResource(BindableObject target, BindableProperty property, string key) {
                target.SetValue(property, FindResource(key));
            }

            /// <summary>
            /// Looks the key up in each entry of parentValues in order, using the first element
            /// whose resources contain the key; only when none has it does it fall back
            /// to the application dictionary, whose indexer throws if the key is absent there too.
            /// </summary>
            private object FindResource(string key) {
                // Entries that are not VisualElements are skipped, and the first match wins: if
                // entries 0 and 1 both define fontSizeSmall, entry 0's value is used.
                foreach (object parent in parentValues) {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
