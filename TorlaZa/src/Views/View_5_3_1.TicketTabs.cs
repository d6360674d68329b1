#if false // namespaces this app does not have
using Toolbox.Services;
#endif
using TorlaZa.Models;
#if false // namespaces this app does not have
using TorlaZa.Resources.Languages.Cultures;
#endif
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
#if false // makes Application and VisualElement ambiguous with Xamarin.Forms'
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
#endif
using Xamarin.Forms.Xaml;


namespace TorlaZa.Views
{
#if false // set once, in View_5_3_1.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_5_3_1 : ContentView
    {
#if false // the constructor is View_5_3_1.Layout.cs's
        public View_5_3_1()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// Local resources take precedence over application-wide ones with the same key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }

        private DataTemplate CreateTicketTabTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center
                };

                var row = new RowDefinition();
                // Row height and button height use the same converter and parameter, so the button
                // exactly fills the row.
                row.SetBinding(RowDefinition.HeightProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "28"));
                grid.RowDefinitions.Add(row);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TicketTabsCommand", source: FindByName("root")));
                // "." passes the tapped tab item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // InputTransparent lets taps fall through to the grid's recognizer, so the button
                // never handles them and only draws the rounded background.
                var button = new Button
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    CornerRadius = 7,
                    InputTransparent = true
                };
                button.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor"));
                button.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertSize"), converterParameter: "28"));
                grid.Children.Add(button);

                var label = new Label
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.End,
                    FontSize = (double)FindResource("fontSizeSmall")
                };
                label.SetBinding(Label.TextProperty, new Binding("Title"));
                label.SetBinding(Label.TextColorProperty, new Binding("TitleColor"));
                label.SetBinding(View.MarginProperty,
                    new Binding("BasicSpace", converter: (IValueConverter)FindResource("ConvertPadding"), converterParameter: "15 0 15 0"));
                grid.Children.Add(label);

                return new ViewCell { View = grid };
            });
        }
    }
}
