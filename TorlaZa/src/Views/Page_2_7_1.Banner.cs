using System;
using System.Threading.Tasks;
#if false // namespaces this app does not have
using Toolbox.Structs;
using TorlaZa.ViewModels.Order;
using TorlaZa.Promotion;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: Page_2_7_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class Page_2_7_1 : PageBase
    {
        async void Page_OnAppearing(object sender, EventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Steps run in sequence: a half-second pause, then the ticket slides back to
                    // its layout position, and only after that finishes does the mask fade out.
                    await Task.Delay(500);
                    await ticket.TranslateTo(0, 0, 500, Easing.CubicInOut);
                    await imgMask.FadeTo(0, 500, null);
                });
            }
            catch (Exception)
            {
            }
        }

        DataTemplate CreateBannerItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                image.SetBinding(Image.SourceProperty, new Binding("Image"));
                image.SetBinding(View.MarginProperty, new Binding("BasicSpace",
                    converter: FindConverter("ConvertPadding"),
                    converterParameter: "14 0 14 0"));

                var tap = new TapGestureRecognizer();
                // The item's binding context is the banner itself, so the command is read from the
                // page's view model through root.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerCommand", source: root));
                // Passes the whole banner item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                image.GestureRecognizers.Add(tap);

                return image;
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources; a missing key or a
        /// non-converter value gives null.
        /// </summary>
        IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
