using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
#if false // set once, in View_5_3_1.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class View_5_3_1 : ContentView
    {
        private static DataTemplate CreateSeparatorTemplate()
        {
            // The factory runs on every inflation, so each row gets its own one-unit-high Label.
            return new DataTemplate(() => new Label
            {
                HeightRequest = 1d,
                BackgroundColor = Color.Silver,
                HorizontalOptions = LayoutOptions.Fill
            });
        }
    }
}
