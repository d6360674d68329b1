/*
 * Builds, entirely in code, the view for one order entry in a list: a ViewCell holding a rounded
 * frame that stacks a header, a summary grid and a detail grid that can be collapsed.
 * LoadDataTemplate creates every control and binds labels, images and visibility to properties of
 * the item the cell displays (CompanyName, ViewPrice, IsExpand and others). Both arrow buttons and
 * the detail button forward their clicks to handlers on root. Sizes come either from fixed
 * resources through FindResource or from SizeBinding, which passes the item's BasicSpace through a
 * converter with a nominal size. FindResource checks parentValues before the application
 * resources, so parentValues and root should be set before LoadDataTemplate runs.
 */
#pragma warning disable 1591
namespace TorlaZa.Views {
    
    
    public partial class Page_3_3_2 : global::TorlaZa.Views.PageBase {
        
        private sealed partial class OrderTemplateLoader {
            /// <summary>
            /// Resource search path for FindResource, checked in array order. A null array is
            /// allowed and sends every lookup straight to the application resources. Entries that
            /// are not VisualElements are skipped.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Page whose Expand_Clicked and Detail_Clicked handlers are attached to the card's
            /// buttons. It must be non-null before LoadDataTemplate runs, because creating those
            /// delegates dereferences it.
            /// </summary>
            internal Page_3_3_2 root;

            /// <summary>
            /// Each call builds a new, independent control tree and returns it. All bindings are
            /// relative, so they resolve against whatever BindingContext the returned cell
            /// receives, normally the list item.
            /// </summary>
            internal object LoadDataTemplate() {
                // The cell supplies the BindingContext, and the frame built below becomes its only
                // view.
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();

                global::Toolbox.Controls.ExtFrame frame = new global::Toolbox.Controls.ExtFrame {
                    // Equal RGB channels of about 0.93 give a light grey outline around the
                    // rounded card.
                    CornerRadius = 10f,
                    Margin = new global::Xamarin.Forms.Thickness(0),
                    Padding = (double)FindResource("spaceSizeMicro"),
                    OutlineColor = new global::Xamarin.Forms.Color(0.9333333373069763, 0.9333333373069763, 0.9333333373069763, 1),
                };

                // A vertical stack of three blocks in order: the header, the summary, and then the
                // detail grid that collapses.
                global::Xamarin.Forms.StackLayout container = new global::Xamarin.Forms.StackLayout();

                // Header: company logo, name and expand / collapse arrows
                global::Xamarin.Forms.Grid header = new global::Xamarin.Forms.Grid();

                global::Xamarin.Forms.RowDefinition headerRow = new global::Xamarin.Forms.RowDefinition();
                // The row height is not a fixed number: it comes from the item's BasicSpace
                // converted with the nominal size "40", so the header scales with that value.
                headerRow.SetBinding(global::Xamarin.Forms.RowDefinition.HeightProperty, SizeBinding("ConvertSize", "40"));
                header.RowDefinitions.Add(headerRow);

                // Three columns: a scaled logo column, a star column for the name that takes the
                // remaining width, and a scaled arrow column.
                global::Xamarin.Forms.ColumnDefinition logoColumn = new global::Xamarin.Forms.ColumnDefinition();
                logoColumn.SetBinding(global::Xamarin.Forms.ColumnDefinition.WidthProperty, SizeBinding("ConvertSize", "40"));
                header.ColumnDefinitions.Add(logoColumn);
                header.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition());
                global::Xamarin.Forms.ColumnDefinition arrowColumn = new global::Xamarin.Forms.ColumnDefinition();
                arrowColumn.SetBinding(global::Xamarin.Forms.ColumnDefinition.WidthProperty, SizeBinding("ConvertSize", "35"));
                header.ColumnDefinitions.Add(arrowColumn);

                global::Xamarin.Forms.Image companyLogo = new global::Xamarin.Forms.Image {
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                };
                // Source comes from the item's CompanyLogo. The image stays in the default column
                // 0, which is the logo column.
                companyLogo.SetBinding(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.Binding("CompanyLogo"));
                // Height and width use the same nominal size of 30, so the logo box stays square
                // inside the 40-sized cell.
                companyLogo.SetBinding(global::Xamarin.Forms.VisualElement.HeightRequestProperty, SizeBinding("ConvertSize", "30"));
                companyLogo.SetBinding(global::Xamarin.Forms.VisualElement.WidthRequestProperty, SizeBinding("ConvertSize", "30"));
                header.Children.Add(companyLogo);

                global::Xamarin.Forms.Label companyName = new global::Xamarin.Forms.Label {
                    TextColor = global::Xamarin.Forms.Color.Black,
                    FontSize = (double)FindResource("fontSizeMedium"),
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Fill,
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Start,
                    VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                };
                // Column 1 is the star column, so long names get all the width left between the
                // logo and the arrow.
                global::Xamarin.Forms.Grid.SetColumn(companyName, 1);
                companyName.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("CompanyName"));
                header.Children.Add(companyName);

                // Shares its icon with expandButton. Only the rotation differs, 270 here and 90
                // there, so the two point in opposite directions.
                global::Xamarin.Forms.Button collapseButton = new global::Xamarin.Forms.Button {
                    Image = "icon_header_back",
                    Rotation = 270.0,
                    BackgroundColor = global::Xamarin.Forms.Color.Transparent,
                };
                // Both arrow buttons sit in the same cell, column 2. The opposite IsExpand
                // bindings below keep them from showing as a pair.
                global::Xamarin.Forms.Grid.SetColumn(collapseButton, 2);
                // Both arrows call the same page handler. The card's visual state follows only the
                // item's IsExpand value, not which button was pressed.
                collapseButton.Clicked += new global::System.EventHandler(root.Expand_Clicked);
                // Shown while IsExpand is true, the same condition that shows the detail grid
                // further down.
                collapseButton.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsExpand"));
                header.Children.Add(collapseButton);

                global::Xamarin.Forms.Button expandButton = new global::Xamarin.Forms.Button {
                    Image = "icon_header_back",
                    Rotation = 90.0,
                    BackgroundColor = global::Xamarin.Forms.Color.Transparent,
                };
                global::Xamarin.Forms.Grid.SetColumn(expandButton, 2);
                expandButton.Clicked += new global::System.EventHandler(root.Expand_Clicked);
                // Bound to the same IsExpand value through the booleanToReverse converter, so this
                // button can appear when the card is collapsed and collapseButton is hidden.
                expandButton.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsExpand",
                    converter: (global::Xamarin.Forms.IValueConverter)FindResource("booleanToReverse")));
                header.Children.Add(expandButton);

                container.Children.Add(header);

                // Summary: record number, price, points and detail button
                global::Xamarin.Forms.Grid summary = new global::Xamarin.Forms.Grid();

                // Two rows, each with a scaled nominal height of 25: the record line on top and
                // the price line below.
                global::Xamarin.Forms.RowDefinition recordRow = new global::Xamarin.Forms.RowDefinition();
                recordRow.SetBinding(global::Xamarin.Forms.RowDefinition.HeightProperty, SizeBinding("ConvertSize", "25"));
                summary.RowDefinitions.Add(recordRow);
                global::Xamarin.Forms.RowDefinition priceRow = new global::Xamarin.Forms.RowDefinition();
                priceRow.SetBinding(global::Xamarin.Forms.RowDefinition.HeightProperty, SizeBinding("ConvertSize", "25"));
                summary.RowDefinitions.Add(priceRow);

                // Column 0 is star-sized for the two text lines. Column 1 holds the circular
                // detail button.
                summary.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition());
                // The second column's width is the spaceSizeSmallX3 size resource.
                summary.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition {
                    // Unboxing with a double cast requires the resource to be a boxed double. Any
                    // other type throws InvalidCastException here. The same applies to every other
                    // double cast of a resource.
                    Width = (double)FindResource("spaceSizeSmallX3"),
                });

                global::Xamarin.Forms.StackLayout recordLine = new global::Xamarin.Forms.StackLayout {
                    Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                };
                // Row 0 of the summary. No column is set, so the line stays in column 0.
                global::Xamarin.Forms.Grid.SetRow(recordLine, 0);
                // The requested height matches the scaled row height of 25.
                recordLine.SetBinding(global::Xamarin.Forms.VisualElement.HeightRequestProperty, SizeBinding("ConvertSize", "25"));

                global::Xamarin.Forms.Image ticketIcon = new global::Xamarin.Forms.Image {
                    Source = "icon_bus_ticket_no",
                    HeightRequest = (double)FindResource("spaceSizeSmall"),
                    WidthRequest = (double)FindResource("spaceSizeSmall"),
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                };
                recordLine.Children.Add(ticketIcon);

                // SmallLabel gives it the small font size and vertical centering shared by the
                // card's small text.
                global::Xamarin.Forms.Label recordNo = SmallLabel(global::Xamarin.Forms.Color.Black,
                    global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.TextAlignment.Start);
                global::Xamarin.Forms.Grid.SetColumn(recordNo, 1);
                // SaleRecNo is displayed as is, with no converter or format.
                recordNo.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("SaleRecNo"));
                recordLine.Children.Add(recordNo);

                summary.Children.Add(recordLine);

                global::Xamarin.Forms.StackLayout priceLine = new global::Xamarin.Forms.StackLayout {
                    Orientation = global::Xamarin.Forms.StackOrientation.Horizontal,
                };
                // Row 1 holds price and points side by side in a horizontal stack, in the order
                // the children are added.
                global::Xamarin.Forms.Grid.SetRow(priceLine, 1);
                priceLine.SetBinding(global::Xamarin.Forms.VisualElement.HeightRequestProperty, SizeBinding("ConvertSize", "25"));

                global::Xamarin.Forms.Image priceIcon = new global::Xamarin.Forms.Image {
                    Source = "icon_sales_price",
                    HeightRequest = (double)FindResource("spaceSizeSmall"),
                    WidthRequest = (double)FindResource("spaceSizeSmall"),
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                };
                priceLine.Children.Add(priceIcon);

                global::Xamarin.Forms.Label price = SmallLabel(global::Xamarin.Forms.Color.Black,
                    global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.TextAlignment.Start);
                // ViewPrice is shown directly. Any formatting must already be done on the item.
                price.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("ViewPrice"));
                priceLine.Children.Add(price);

                global::Xamarin.Forms.Image pointsIcon = new global::Xamarin.Forms.Image {
                    Source = "icon_sales_points",
                    HeightRequest = (double)FindResource("spaceSizeSmall"),
                    WidthRequest = (double)FindResource("spaceSizeSmall"),
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                };
                // The icon and the points text below use the same stringToVisible binding on
                // ViewPoint, so the icon hides or shows together with its text.
                pointsIcon.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("ViewPoint",
                    converter: (global::Xamarin.Forms.IValueConverter)FindResource("stringToVisible")));
                priceLine.Children.Add(pointsIcon);

                global::Xamarin.Forms.Label points = SmallLabel(global::Xamarin.Forms.Color.Black,
                    global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.LayoutOptions.Fill, global::Xamarin.Forms.TextAlignment.Start);
                points.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("ViewPoint"));
                // Text and visibility both come from ViewPoint, so one property change updates
                // both.
                points.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("ViewPoint",
                    converter: (global::Xamarin.Forms.IValueConverter)FindResource("stringToVisible")));
                priceLine.Children.Add(points);

                summary.Children.Add(priceLine);

                // Background colour comes from the colorMain resource. The button's text is the
                // item's DetailCount.
                global::Xamarin.Forms.Button detailButton = new global::Xamarin.Forms.Button {
                    BackgroundColor = (global::Xamarin.Forms.Color)FindResource("colorMain"),
                    TextColor = global::Xamarin.Forms.Color.White,
                    FontSize = (double)FindResource("fontSizeSmall"),
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                };
                global::Xamarin.Forms.Grid.SetColumn(detailButton, 1);
                // Placed in column 1 and spanning both summary rows, so it stays centred beside
                // the record and price lines.
                global::Xamarin.Forms.Grid.SetRowSpan(detailButton, 2);
                detailButton.SetBinding(global::Xamarin.Forms.Button.TextProperty, new global::Xamarin.Forms.Binding("DetailCount"));
                // Button.CornerRadius is an int property, so this binding uses the ConvertSizeInt
                // converter while the double sizes use ConvertSize. A radius of 22 is half of the
                // nominal 44 size, which makes the button round if both converters scale the two
                // numbers alike.
                detailButton.SetBinding(global::Xamarin.Forms.Button.CornerRadiusProperty, SizeBinding("ConvertSizeInt", "22"));
                detailButton.SetBinding(global::Xamarin.Forms.VisualElement.HeightRequestProperty, SizeBinding("ConvertSize", "44"));
                detailButton.SetBinding(global::Xamarin.Forms.VisualElement.WidthRequestProperty, SizeBinding("ConvertSize", "44"));
                // Clicks go to the page's Detail_Clicked. The item can be reached through the
                // sender's BindingContext.
                detailButton.Clicked += new global::System.EventHandler(root.Detail_Clicked);
                summary.Children.Add(detailButton);

                container.Children.Add(summary);

                // Expanded part: order time and payment method
                global::Xamarin.Forms.Grid orderInfo = new global::Xamarin.Forms.Grid {
                    RowSpacing = 0.0,
                };
                // The whole detail block hides or shows with IsExpand. No column definitions are
                // given, so each row is one full-width cell.
                orderInfo.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsExpand"));

                // Two rows, each with a scaled nominal height of 30, for the order time and the
                // payment method.
                global::Xamarin.Forms.RowDefinition orderTimeRow = new global::Xamarin.Forms.RowDefinition();
                orderTimeRow.SetBinding(global::Xamarin.Forms.RowDefinition.HeightProperty, SizeBinding("ConvertSize", "30"));
                orderInfo.RowDefinitions.Add(orderTimeRow);
                global::Xamarin.Forms.RowDefinition paymentRow = new global::Xamarin.Forms.RowDefinition();
                paymentRow.SetBinding(global::Xamarin.Forms.RowDefinition.HeightProperty, SizeBinding("ConvertSize", "30"));
                orderInfo.RowDefinitions.Add(paymentRow);

                // A 1-unit-high label with a silver background works as a rule. VerticalOptions
                // Start pins it to the top edge of row 0.
                global::Xamarin.Forms.Label topLine = new global::Xamarin.Forms.Label {
                    HeightRequest = 1.0,
                    BackgroundColor = global::Xamarin.Forms.Color.Silver,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start,
                };
                // Grid cells can hold several children. The rule, the title and the value all
                // share row 0 and overlap, and their alignment options keep them apart.
                global::Xamarin.Forms.Grid.SetRow(topLine, 0);
                orderInfo.Children.Add(topLine);

                // Title label with fixed text, aligned to the start of the row. The value in the
                // same row is aligned to the end, so the two sit at opposite sides.
                global::Xamarin.Forms.Label orderTimeTitle = SmallLabel(global::Xamarin.Forms.Color.Black,
                    global::Xamarin.Forms.LayoutOptions.Start, global::Xamarin.Forms.LayoutOptions.Center, global::Xamarin.Forms.TextAlignment.Start);
                global::Xamarin.Forms.Grid.SetRow(orderTimeTitle, 0);
                orderTimeTitle.Text = "訂單時間";
                orderInfo.Children.Add(orderTimeTitle);

                // Grey value text, right-aligned through both the End layout option and End text
                // alignment.
                global::Xamarin.Forms.Label orderTime = SmallLabel(global::Xamarin.Forms.Color.Gray,
                    global::Xamarin.Forms.LayoutOptions.End, global::Xamarin.Forms.LayoutOptions.Center, global::Xamarin.Forms.TextAlignment.End);
                global::Xamarin.Forms.Grid.SetRow(orderTime, 0);
                // OrderTime is displayed as provided by the item, with no converter.
                orderTime.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("OrderTime"));
                orderInfo.Children.Add(orderTime);

                global::Xamarin.Forms.Label paymentTitle = SmallLabel(global::Xamarin.Forms.Color.Black,
                    global::Xamarin.Forms.LayoutOptions.Start, global::Xamarin.Forms.LayoutOptions.Center, global::Xamarin.Forms.TextAlignment.Start);
                global::Xamarin.Forms.Grid.SetRow(paymentTitle, 1);
                paymentTitle.Text = "付款方式";
                orderInfo.Children.Add(paymentTitle);

                global::Xamarin.Forms.Label paymentType = SmallLabel(global::Xamarin.Forms.Color.Gray,
                    global::Xamarin.Forms.LayoutOptions.End, global::Xamarin.Forms.LayoutOptions.Center, global::Xamarin.Forms.TextAlignment.End);
                global::Xamarin.Forms.Grid.SetRow(paymentType, 1);
                // PaymentType fills the end side of row 1, opposite its title.
                paymentType.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("PaymentType"));
                orderInfo.Children.Add(paymentType);

                // Mirrors topLine: VerticalOptions End puts this rule on the bottom edge of row 1.
                // RowSpacing 0 leaves no gap between the two rows.
                global::Xamarin.Forms.Label bottomLine = new global::Xamarin.Forms.Label {
                    HeightRequest = 1.0,
                    BackgroundColor = global::Xamarin.Forms.Color.Silver,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.End,
                };
                global::Xamarin.Forms.Grid.SetRow(bottomLine, 1);
                orderInfo.Children.Add(bottomLine);

                container.Children.Add(orderInfo);

                // The stack is placed in the frame, and the frame becomes the cell's only view.
                frame.Content = container;
                cell.View = frame;
                return cell;
            }

            /// <summary>
            /// Shared factory for the small text labels: small font size from resources and
            /// vertical text centering fixed, while colour and alignment come from the caller.
            /// </summary>
            private global::Xamarin.Forms.Label SmallLabel(global::Xamarin.Forms.Color textColor,
                global::Xamarin.Forms.LayoutOptions horizontalOptions, global::Xamarin.Forms.LayoutOptions verticalOptions,
                global::Xamarin.Forms.TextAlignment horizontalTextAlignment) {
                return new global::Xamarin.Forms.Label {
                    TextColor = textColor,
                    FontSize = (double)FindResource("fontSizeSmall"),
                    HorizontalOptions = horizontalOptions,
                    VerticalOptions = verticalOptions,
                    HorizontalTextAlignment = horizontalTextAlignment,
                    VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                };
            }

            /// <summary>
            /// Builds a binding to the item's BasicSpace, not to a fixed value. The converter is
            /// looked up by key at build time, and the nominal size travels as a string parameter,
            /// for example "40" for the header row. Each call returns a new Binding, so no binding
            /// object is shared between properties.
            /// </summary>
            private global::Xamarin.Forms.Binding SizeBinding(string converterKey, string parameter) {
                // The converter is resolved through FindResource, so a converter defined on a
                // parent in parentValues overrides one of the same key in the application
                // resources.
                return new global::Xamarin.Forms.Binding("BasicSpace",
                    converter: (global::Xamarin.Forms.IValueConverter)FindResource(converterKey),
                    converterParameter: parameter);
            }

            /// <summary>
            /// Returns the first match for the key in parentValues order, then falls back to the
            /// application resources.
            /// </summary>
            private object FindResource(string key) {
                // A null parentValues skips straight to the application-level lookup.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        global::Xamarin.Forms.VisualElement element = parent as global::Xamarin.Forms.VisualElement;
                        object value;
                        // TryGetValue leaves out parents that lack the key, so the search
                        // continues instead of stopping there.
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value)) {
                            return value;
                        }
                    }
                }
                // This fallback indexes the application dictionary directly instead of using
                // TryGetValue. A key missing everywhere is therefore not turned into null here,
                // and a null Application.Current throws NullReferenceException.
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }
        }
    }
}
#pragma warning restore 1591
