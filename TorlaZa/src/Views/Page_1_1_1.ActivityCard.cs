using PanCardView;
#if false // namespaces this app does not have
using TorlaZa.Utilitys;
#endif
using Xamarin.Forms;

namespace TorlaZa.Views
{
    public partial class Page_1_1_1 : PageBase
    {
        #region CodeBehind Design Pattern
        public DataTemplate LoadDataTemplate()
        {
            // Page resources take precedence over application resources with the same key. If
            // neither holds the key, the application indexer throws KeyNotFoundException.
            object FindResource(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }

            // The factory runs once per item, so each card gets its own Image, bindings and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };

                image.SetBinding(VisualElement.HeightRequestProperty, new Binding("BasicSpace",
                    converter: (IValueConverter)FindResource("ConvertSize"),
                    converterParameter: "192"));
                image.SetBinding(VisualElement.WidthRequestProperty, new Binding("BasicSpace",
                    converter: (IValueConverter)FindResource("ConvertSize"),
                    converterParameter: "345"));
                image.SetBinding(Image.SourceProperty, new Binding("image",
                    converter: (IValueConverter)FindResource("convertWebImageSource")));
                image.SetBinding(View.MarginProperty, new Binding("BasicSpace",
                    converter: (IValueConverter)FindResource("ConvertPadding"),
                    converterParameter: "14 0 14 0"));

                var tap = new TapGestureRecognizer();
                // The source is the page, so the command comes from the page's binding context
                // rather than the card item. The parameter passes the item itself.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ActivityCommand", source: this));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                image.GestureRecognizers.Add(tap);

                return image;
            });
        }
        #endregion
    }
}
