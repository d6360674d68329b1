using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_7_1_2 : ContentView
    {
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
    }
}
