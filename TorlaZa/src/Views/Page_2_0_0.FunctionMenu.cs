using Toolbox.Controls;
#if false // namespaces this app does not have
using Toolbox.Extensions;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    public partial class Page_2_0_0 : PageBase
    {
        private DataTemplate CreateFunctionMenuItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The icon row takes two thirds of the tile height and the caption row one third.
                // For example, a 90-unit tile gives 60 and 30.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var button = new ExtButton
                {
                    BackgroundColor = Color.White,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#DDDDDD")
                };
                button.SetValue(Button.BorderRadiusProperty, 10);
                // Each tile's BindingContext is its menu item, so the command is read from the
                // page's BindingContext. The item itself goes out as the command parameter.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext.FunctionMenuCommand", source: this));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // The button is added first and spans both rows, so it sits under the icon and
                // caption and fills the whole tile. Those two are input-transparent so taps reach
                // the button.
                Grid.SetRowSpan(button, 2);
                grid.Children.Add(button);

                var icon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    InputTransparent = true,
                    HeightRequest = (double)FindStaticResource("spaceSizeMediumX2"),
                    WidthRequest = (double)FindStaticResource("spaceSizeMediumX2"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(icon, 0);
                icon.SetBinding(Image.SourceProperty, new Binding("Icon"));
                grid.Children.Add(icon);

                var title = new Label
                {
                    FontSize = (double)FindStaticResource("fontSizeMicro"),
                    InputTransparent = true,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetRow(title, 1);
                title.SetBinding(Label.TextProperty, new Binding("Title"));
                grid.Children.Add(title);

                return grid;
            });
        }

        #if false // repeat of FindStaticResource in Page_2_0_0.BannerIndicator.cs
        /// <summary>
        /// Page resources win over application ones. A key found in neither makes the application
        /// lookup throw. Callers cast the result to double.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
        #endif
    }
}
