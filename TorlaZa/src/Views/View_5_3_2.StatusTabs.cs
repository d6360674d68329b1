/*
 * Builds the data template for a tab strip: each item is a one-row grid holding a rounded button
 * as the coloured background and a padded, centred title label above it. A tap recognizer on the
 * grid sends taps to Tabs_Tapped. Resources are looked up in the view's own dictionary first, then
 * in the application's.
 */
using DLToolkit.Forms.Controls;
using Prism.Commands;
using TorlaZa.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views {
    public partial class View_5_3_2 : ContentView {
        private DataTemplate CreateTabItemTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid {
                    VerticalOptions = LayoutOptions.Center
                };

                // The row height and the background's height request share the same "BasicSpace"
                // binding, converter and parameter "28", so the two stay equal.
                var row = new RowDefinition();
                row.SetBinding(RowDefinition.HeightProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindTemplateResource("ConvertSize"), converterParameter: "28"));
                grid.RowDefinitions.Add(row);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                tap.Tapped += Tabs_Tapped;
                grid.GestureRecognizers.Add(tap);

                // InputTransparent lets taps pass through the button to the grid's recognizer, so
                // the button only draws the rounded fill.
                var background = new Button {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    CornerRadius = 7,
                    InputTransparent = true
                };
                background.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                background.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindTemplateResource("ConvertSize"), converterParameter: "28"));
                grid.Children.Add(background);

                // Only the left and right padding come from "spaceSizeMicro"; the top and bottom
                // stay zero.
                var padding = default(Thickness);
                // The cast needs the resource to be stored as a double.
                padding.Left = (double)FindTemplateResource("spaceSizeMicro");
                padding.Right = (double)FindTemplateResource("spaceSizeMicro");
                var container = new ContentView {
                    Padding = padding
                };

                var title = new Label {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = (double)FindTemplateResource("fontSizeSmall")
                };
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                title.SetBinding(Label.TextColorProperty, new Binding("TitleColor"));

                container.Content = title;
                grid.Children.Add(container);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// A key found in the view's Resources takes priority over one in the application's
        /// resources.
        /// </summary>
        private object FindTemplateResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
