using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Extensions;
#if false // namespaces this app does not have
using TorlaZa.ApiModel;
using TorlaZa.Constants;
#endif
using TorlaZa.Models;
#if false // namespaces this app does not have
using TorlaZa.Utilities.Common;
using TorlaZa.Utilities.Helpers;
using TorlaZa.Utilities.Interfaces;
using TorlaZa.ViewModels.Order;
using TorlaZa.Views.Order.Popup;
#endif
using Toolbox.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TorlaZa.Views
{
    #if false // one [XamlCompilation] per class: Page_2_7_1.xaml.cs
    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endif
    public partial class Page_2_7_1 : PageBase
    {
        // Indicator dot shown for each banner of the product banner carousel.
        private DataTemplate CreateBannerIndicatorTemplate()
        {
            // The factory runs once per dot, so every banner gets its own indicator with its own
            // bindings.
            return new DataTemplate(() =>
            {
                var indicator = new IndicatorTintDot();

                // Each dot binds to the carousel's SelectedIndex, so every dot sees the current
                // banner and can tint itself against its own position.
                indicator.SetBinding(IndicatorTintDot.PositionProperty,
                    new Binding("SelectedIndex", source: cfaProductBannerList));

                // Height and width share the same converter and parameter "10", so the dot stays
                // round at every spacing setting.
                indicator.SetBinding(VisualElement.HeightRequestProperty,
                    new Binding("BindingContext.BasicSpace",
                        converter: (IValueConverter)FindResource("ConvertSize"),
                        converterParameter: "10",
                        source: this));

                indicator.SetBinding(VisualElement.WidthRequestProperty,
                    new Binding("BindingContext.BasicSpace",
                        converter: (IValueConverter)FindResource("ConvertSize"),
                        converterParameter: "10",
                        source: this));

                // The border uses parameter "0.5", so it stays thin relative to the dot as the
                // spacing changes.
                indicator.SetBinding(Button.BorderWidthProperty,
                    new Binding("BindingContext.BasicSpace",
                        converter: (IValueConverter)FindResource("ConvertSize"),
                        converterParameter: "0.5",
                        source: this));

                indicator.SetValue(Button.BorderColorProperty, Color.Silver);
                indicator.TintCurrentColor = (Color)FindResource("colorMain");
                indicator.SetValue(IndicatorTintDot.TintDefaultColorProperty, Color.White);

                return new ViewCell { View = indicator };
            });
        }

        /// <summary>
        /// Looks in the page's own resources first and only then in the application's, so a
        /// page-level entry with the same key overrides the app-wide one. The application lookup
        /// uses the indexer, so a key missing from both throws.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
