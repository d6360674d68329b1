using System;
using Prism.Navigation;
#if false // namespaces this app does not have
using TorlaZa.Libs.Data;
#endif
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_3_1_1 : PageBase
    {
        public Page_3_1_1()
        {
            try
            {
#if false // InitializeProductTemplate (Page_3_1_1.ProductItems) loads the page first
                InitializeComponent();
#else
                InitializeProductTemplate();
#endif

                // The view model arrives after construction, so subscribe once it is bound.
                this.BindingContextChanged += (sb, eb) =>
                {
                    if (BindingContext is Page_3_1_1_ViewModel vm)
                    {
                        vm.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName == nameof(vm.ProductItems))
                            {
                                // PropertyChanged may be raised off the UI thread, so the scroll
                                // is marshalled to the main thread.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    // Jumps without animation so the new list shows from its start
                                    // at once.
                                    scrBase.ScrollToAsync(0, 0, false);
                                });
                            }
                        };
                    }
                };
            }
            catch(Exception)
            {

            }
        }
    }
}
