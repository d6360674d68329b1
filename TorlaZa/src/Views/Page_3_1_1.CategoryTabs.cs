using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using Xamarin.Essentials;
#if false // namespaces this app does not have
using TorlaZa.Toolbox;
#endif
using Toolbox.Controls;
#if false // namespaces this app does not have
using static TorlaZa.Toolbox.Common;
#endif

namespace TorlaZa.Views
{
#if false // set once, in Page_3_1_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class Page_3_1_1 : PageBase
    {
        private DataTemplate CreateTopTabItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { RowSpacing = 0d };

                // The two star rows split the height left after the fixed spacer 2:1; with 90
                // left, the icon row gets 60 and the caption row 30.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = (double)FindTemplateResource("spaceSizeMicroX0Point3") });

                var column = new ColumnDefinition();
                // The width binds to the item's BasicSpace, run through the converter.
                column.SetBinding(ColumnDefinition.WidthProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindTemplateResource("ConvertSize"), converterParameter: "66"));
                grid.ColumnDefinitions.Add(column);

                var button = new ExtButton { BackgroundColor = Color.Transparent };
                // Source is the page, so the command comes from the page's view model, while the
                // parameter binds to the tab item itself.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.TopTabCommand", source: this));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                Grid.SetRow(button, 0);
                Grid.SetRowSpan(button, 3);
                // The button goes in first, under the icon and caption. They are InputTransparent,
                // so a tap anywhere in the three rows reaches the button.
                grid.Children.Add(button);

                var icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    InputTransparent = true,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                icon.SetBinding(Image.SourceProperty,
                    new Binding("icon", converter: (IValueConverter)FindTemplateResource("convertWebImageSource")));
                icon.SetBinding(VisualElement.HeightRequestProperty, new Binding("size"));
                icon.SetBinding(VisualElement.WidthRequestProperty, new Binding("size"));
                Grid.SetRow(icon, 0);
                grid.Children.Add(icon);

                var caption = new Label
                {
                    FontSize = (double)FindTemplateResource("fontSizeSmall"),
                    InputTransparent = true,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                caption.SetBinding(Label.TextProperty, new Binding("name"));
                Grid.SetRow(caption, 1);
                grid.Children.Add(caption);

                return grid;
            });
        }

        private object FindTemplateResource(string key)
        {
            // Page resources win over application resources; the application lookup is used only
            // when the page lacks the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
