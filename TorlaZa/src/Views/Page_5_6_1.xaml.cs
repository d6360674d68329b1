/*
 * Page code-behind that inflates its XAML and handles taps by dialing a number or running the
 * bound view model's report command.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_6_1 : PageBase
    {
        public Page_5_6_1()
        {  
            // Inflation exceptions are caught and dropped, so construction still completes.
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }
        }

        void QuickLink_Tapped(object sender, EventArgs e)
        {
        }

        void Phone_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("tel:(02)0000-0000"));
        }

        void Mail_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Runs only if the binding context is this view model and the command can execute;
                // otherwise nothing happens.
                ViewModels.Page_5_6_1_ViewModel viewModel = BindingContext as ViewModels.Page_5_6_1_ViewModel;
                if (viewModel != null && viewModel.ReportCommand.CanExecute(null))
                    viewModel.ReportCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }
    }
}
