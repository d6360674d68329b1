using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using Utility.Helpers;
#endif
using Toolbox.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_7_1_2 : ContentView
    {
        private View_7_1_2 root;
        private ScrollView scrBase;
        private WarpStackLayout productList;

        public View_7_1_2()
        {
            InitializeComponent();

            this.BindingContextChanged += (sb, eb) =>
            {
                // Other binding context types, and null, are ignored.
                var vm = this.BindingContext as Page_7_1_1_ViewModel;
                if (vm != null)
                {
                    vm.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(vm.ProductResult))
                        {
                            // The change may be raised from a background thread, and scrolling
                            // must run on the main thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Jumps to the top without animation.
                                scrBase.ScrollToAsync(0, 0, false);
                            });
                        }
                    };
                }
            };
        }

        /// <summary>
        /// Loads one product card for productList (see LoadProductTemplate).
        /// </summary>
        private sealed class ProductTemplateLoader
        {
            internal object[] parentValues;
            internal View_7_1_2 root;

            internal object LoadDataTemplate()
            {
                return root.LoadProductTemplate();
            }
        }
    }
}
