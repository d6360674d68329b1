/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML and forwards a tap on the
 * contract element to the bound view model's command.
 */
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_0_3_3 : PageBase
    {
        public Page_0_3_3()
        {
            try
            {
                // Any exception from building the XAML is discarded, so the page is still
                // constructed.
                InitializeComponent();
            }
            catch
            {
            }
        }

        private void Contract_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // A tap does nothing unless the binding context is this page's view model and its
                // command reports it can run with a null parameter.
                if (BindingContext is Page_0_3_3_ViewModel viewModel && viewModel.ContractCommand.CanExecute(null))
                {
                    viewModel.ContractCommand.Execute(null);
                }
            }
            catch
            {
            }
        }
    }
}
