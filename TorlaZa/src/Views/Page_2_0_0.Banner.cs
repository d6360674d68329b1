using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: Page_2_0_0.Layout.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class Page_2_0_0 : PageBase
    {
        #if false // repeats the fields of Page_2_0_0.Layout.cs
        private PageBase root;
        private CarouselView cfaBannerList;
        #endif

        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TorlaZa.Views.Page_2_0_0));
            root = this.FindByName<global::TorlaZa.Views.Page_2_0_0>("root");
            cfaBannerList = this.FindByName<global::Xamarin.Forms.CarouselView>("cfaBannerList");
        }

        private DataTemplate CreateBannerItemTemplate()
        {
            // Runs once per item, so each banner gets its own image and recognizer.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                object converter;
                // Page resources win over application resources. If neither defines the converter,
                // it stays null and the raw Image value is bound.
                if (!Resources.TryGetValue("convertWebImageSource", out converter) && Application.Current != null)
                    Application.Current.Resources.TryGetValue("convertWebImageSource", out converter);
                image.SetBinding(Image.SourceProperty, new Binding("Image", converter: converter as IValueConverter));

                var tap = new TapGestureRecognizer();
                // The item's binding context is the banner, so the command is looked up through
                // root's BindingContext to reach the page's BannerCommand.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerCommand", source: root));
                // Passes the tapped banner itself as the command argument.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                image.GestureRecognizers.Add(tap);

                return image;
            });
        }
    }
}
