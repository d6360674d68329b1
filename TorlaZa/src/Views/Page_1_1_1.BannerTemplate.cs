/*
 * Builds the view for one banner item: an image whose size, margin and source are bound to the
 * item through converters that are looked up by key. Tapping the image runs BannerCommand from
 * root's binding context and passes it the item. FindResource checks root's resources first and
 * then the application's.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_1_1_1 : PageBase
    {
        private sealed partial class BannerTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                NameScope.SetNameScope(image, new NameScope());

                // The sizes "192" and "345" go to the converter together with BasicSpace, so both
                // dimensions scale from the same value.
                image.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace", converter: FindResource("ConvertSize") as IValueConverter, converterParameter: "192"));
                image.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace", converter: FindResource("ConvertSize") as IValueConverter, converterParameter: "345"));
                image.SetBinding(View.MarginProperty, new Binding("BasicSpace", converter: FindResource("ConvertPadding") as IValueConverter, converterParameter: "14 0 14 0"));
                image.SetBinding(Image.SourceProperty, new Binding("Image", converter: FindResource("convertWebImageSource") as IValueConverter));

                var tap = new TapGestureRecognizer();
                // Because the source is root, the command comes from root's context and not from
                // the banner item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.BannerCommand", source: root));
                // "." passes the whole bound item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                image.GestureRecognizers.Add(tap);

                return image;
            }

            private object FindResource(string key)
            {
                // When a key exists at both levels, root's entry is used.
                if (root?.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A missing key gives null, so the binding then has no converter.
                return null;
            }
        }
    }
}
