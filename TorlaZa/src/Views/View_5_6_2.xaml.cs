/*
 * Handles two taps for a content view: the phone tap opens a tel: URI for a fixed number, and the
 * mail tap runs the bound view model's report command.
 */
using System;
using TorlaZa.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_6_2 : ContentView
    {
        public View_5_6_2()
        {
            InitializeComponent();
        }
        private void Phone_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("tel:(02)5550-0100"));
        }
        private void Mail_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A missing or differently typed binding context leaves the tap doing nothing;
                // exceptions from the command are swallowed.
                var vm = this.BindingContext as Page_5_6_1_ViewModel;
                if (vm != null && vm.ReportCommand.CanExecute(null))
                {
                    vm.ReportCommand.Execute(null);
                }
            }
            catch (Exception)
            { 
            
            }
        }
    }
}
