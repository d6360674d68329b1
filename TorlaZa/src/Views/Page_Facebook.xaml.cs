using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#if false // namespaces this app does not have
using TorlaZa.Utility;
#endif
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_Facebook : PageBase
    {
        public Page_Facebook()
        {
            InitializeComponent();
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Skips reporting while the binding context is null or another type, so navigations
            // then go unreported.
            if (BindingContext is Page_Facebook_ViewModel viewModel)
            {
                viewModel.OnUrlNavigated(e.Url);
            }
        }
    }
}
