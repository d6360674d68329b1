/*
 * Builds in code the cell layout for one company row in a subtotal list. The layout is a
 * three-row, two-column grid holding a separator, the company name, a badge made of a button with
 * a label laid over it, and a note line. Every size, font and converter comes through
 * FindResource, which searches the elements in parentValues before the application resources. Set
 * parentValues before calling LoadDataTemplate if page-level resources should take part.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_3_2_2
    {
        #region 初始化

        private sealed partial class SubtotalCompanyTemplateLoader
        {
            /// <summary>
            /// Elements whose Resources dictionaries FindResource searches in array order. When
            /// this is null, lookup goes straight to the application resources.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Each (double) cast expects the resource to hold a double and throws
                // InvalidCastException otherwise.
                var grid = new Grid
                {
                    Padding = new Thickness(
                        (double)FindResource("spaceSizeMicro"),
                        0,
                        (double)FindResource("spaceSizeMicro"),
                        (double)FindResource("spaceSizeMicroX0Point5"))
                };
                // Row 0 is one unit tall. The separator label's background color fills it and
                // forms the dividing line.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
                grid.RowDefinitions.Add(new RowDefinition { Height = (double)FindResource("spaceSizeLarge") });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // Column 0 takes the remaining width for the name; column 1 is a fixed width for
                // the badge.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (double)FindResource("spaceSizeSmallX3") });

                var separator = new Label
                {
                    BackgroundColor = Color.FromRgb(216, 216, 216),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End
                };
                Grid.SetRow(separator, 0);
                Grid.SetColumnSpan(separator, 2);
                // Hiding the separator through the bound item's SeparatorVisible does not remove
                // row 0, which keeps its height of one.
                separator.SetBinding(VisualElement.IsVisibleProperty, new Binding("SeparatorVisible"));
                grid.Children.Add(separator);

                var companyLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = (double)FindResource("fontSizeMedium")
                };
                Grid.SetRow(companyLabel, 1);
                companyLabel.SetBinding(Label.TextProperty, new Binding("CompanyName"));
                grid.Children.Add(companyLabel);

                var badgeButton = new Button
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    FontSize = (double)FindResource("fontSizeMicro")
                };
                Grid.SetRow(badgeButton, 1);
                Grid.SetColumn(badgeButton, 1);
                // Corner radius and height both scale from BasicSpace through converters. The
                // radius parameter 11 is half the height parameter 22.
                badgeButton.SetBinding(Button.CornerRadiusProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSizeInt"), converterParameter: "11"));
                badgeButton.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "22"));
                badgeButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("DeliverFreeColor"));
                grid.Children.Add(badgeButton);

                // The badge text is fixed rather than bound. Only the button's background color
                // changes per item.
                var badgeLabel = new Label
                {
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    FontSize = (double)FindResource("fontSizeMicro"),
                    Text = "免運",
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(badgeLabel, 1);
                Grid.SetColumn(badgeLabel, 1);
                // Added after the button in the same cell, so the label draws on top of it.
                grid.Children.Add(badgeLabel);

                var noteLabel = new Label
                {
                    TextColor = Color.FromRgb(63, 149, 240),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(noteLabel, 2);
                Grid.SetColumnSpan(noteLabel, 2);
                noteLabel.SetBinding(Label.TextProperty, new Binding("FreeDeliverNote"));
                noteLabel.SetBinding(Label.FontSizeProperty, new Binding("BasicFont", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "12"));
                // The same FreeDeliverNote value sets both the text and the visibility, so the row
                // is hidden whenever stringToVisible rejects the note.
                noteLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("FreeDeliverNote", converter: (IValueConverter)FindResource("stringToVisible")));
                grid.Children.Add(noteLabel);

                // The grid is wrapped in a ViewCell and returned as object.
                return new ViewCell { View = grid };
            }

            private object FindResource(string key)
            {
                // The first parent that is a VisualElement and has the key wins. Entries of any
                // other type are skipped.
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                // Any missing key throws here, so LoadDataTemplate fails as a whole rather than
                // drawing a partial cell.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
        #endregion
    }
}
