/*
 * Builds, in code, the cell template for a product list: a single-column, five-row Grid wrapped in
 * a ViewCell. No size is fixed; every row height and font size binds to BasicSpace or BasicFont on
 * the item, and passes a fixed parameter string through the converter stored under "ConvertSize".
 * FindConverter searches parentValues first and then the application resources, so a converter in
 * a parent element's resources takes precedence. Row 0 shows the product name over a thin rule,
 * rows 1 to 3 pair a caption with a bound value, and row 4 is a dark bottom bar.
 */
using Xamarin.Forms;

namespace TorlaZa.Views {

    public partial class Page_3_3_4 : TorlaZa.Views.PageBase {

        private sealed partial class ProductTemplateLoader {
            /// <summary>
            /// Elements searched in order for resources; the first match wins, and when this is
            /// null only the application resources are consulted.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate() {
                // Looked up once and shared by every row and font binding created below.
                IValueConverter sizeConverter = FindConverter("ConvertSize");

                Grid gridInner = new Grid();
                // Rows get indices 0 to 4, which the Grid.SetRow calls below rely on; each height
                // is BasicSpace converted with the given parameter.
                gridInner.RowDefinitions.Add(CreateRow(sizeConverter, "46"));
                gridInner.RowDefinitions.Add(CreateRow(sizeConverter, "30"));
                gridInner.RowDefinitions.Add(CreateRow(sizeConverter, "30"));
                gridInner.RowDefinitions.Add(CreateRow(sizeConverter, "30"));
                gridInner.RowDefinitions.Add(CreateRow(sizeConverter, "2"));

                Label labelLocalName = new Label {
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(labelLocalName, 0);
                labelLocalName.SetBinding(Label.TextProperty, new Binding("productName"));
                labelLocalName.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: sizeConverter, converterParameter: "22"));
                gridInner.Children.Add(labelLocalName);

                // Shares row 0 with the name label; VerticalOptions End with a height of 1 leaves
                // a one-unit silver line along the row's bottom edge.
                Label labelLocal = new Label {
                    BackgroundColor = Color.Silver,
                    HeightRequest = 1.0,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(labelLocal, 0);
                gridInner.Children.Add(labelLocal);

                // Rows 1 to 3 place a caption at Start and a value at EndAndExpand in the same
                // cell, so the value sits at the right edge of the row.
                Label labelCountTott = CreateCaption("數量", 1, sizeConverter);
                gridInner.Children.Add(labelCountTott);

                Label labelCount = CreateValue("count", 1, sizeConverter);
                gridInner.Children.Add(labelCount);

                Label labelPrice = CreateCaption("單價", 2, sizeConverter);
                gridInner.Children.Add(labelPrice);

                Label labelPriceO = CreateValue("ecCost", 2, sizeConverter);
                gridInner.Children.Add(labelPriceO);

                Label labelSum = CreateCaption("金額", 3, sizeConverter);
                gridInner.Children.Add(labelSum);

                Label labelSumTotal = CreateValue("amount", 3, sizeConverter);
                gridInner.Children.Add(labelSumTotal);

                // It has no HeightRequest and fills row 4, so the bar is as thick as that row's
                // converted height.
                Label labelBottomLine = new Label {
                    BackgroundColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(labelBottomLine, 4);
                gridInner.Children.Add(labelBottomLine);

                ViewCell vC = new ViewCell();
                vC.View = gridInner;
                return vC;
            }

            private IValueConverter FindConverter(string key) {
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        // Entries that are not VisualElements are skipped; a match under the key
                        // that is not an IValueConverter fails the cast on the return.
                        VisualElement element = parent as VisualElement;
                        object value;
                        if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value)) {
                            return (IValueConverter)value;
                        }
                    }
                }
                return (IValueConverter)Application.Current.Resources[key];
            }

            /// <summary>
            /// The row's height follows the item's BasicSpace, so a change to it resizes the row.
            /// </summary>
            private static RowDefinition CreateRow(IValueConverter sizeConverter, string size) {
                RowDefinition row = new RowDefinition();
                row.SetBinding(RowDefinition.HeightProperty, new Binding("BasicSpace", converter: sizeConverter, converterParameter: size));
                return row;
            }

            /// <summary>
            /// Captions have fixed text and share font parameter "18" with CreateValue, so each
            /// caption and value pair renders at the same size.
            /// </summary>
            private static Label CreateCaption(string text, int row, IValueConverter sizeConverter) {
                Label label = new Label {
                    Text = text,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, row);
                label.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: sizeConverter, converterParameter: "18"));
                return label;
            }

            /// <summary>
            /// The bound value is shown without formatting, in gray to set it apart from the black
            /// caption.
            /// </summary>
            private static Label CreateValue(string path, int row, IValueConverter sizeConverter) {
                Label label = new Label {
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(label, row);
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: sizeConverter, converterParameter: "18"));
                return label;
            }
        }
    }
}
