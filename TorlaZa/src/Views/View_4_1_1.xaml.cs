/*
 * Handles taps inside this Xamarin.Forms view by passing the tapped element's bound item to the
 * view model's BusCompanyCommand, which runs only if CanExecute allows it.
 */
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_4_1_1 : ContentView
    {
        public View_4_1_1 ()
        {
            InitializeComponent();
        }

        void BusCompany_Tapped(object sender, EventArgs e)
        {
            var view = sender as View;
            if (view != null)
            {
                // The tapped element's own binding context becomes the command parameter; an
                // unbound element does nothing.
                var param = view.BindingContext;
                if (param != null)
                {
                    // Taps are silently ignored unless this view's binding context is a
                    // Page_4_1_1_ViewModel.
                    var vm = BindingContext as Page_4_1_1_ViewModel;
                    if (vm != null)
                    {
                        // Execute is called directly, so CanExecute is checked here to keep the
                        // command's guard in force.
                        if (vm.BusCompanyCommand.CanExecute(param))
                            vm.BusCompanyCommand.Execute(param);
                    }
                }
            }
        }
    }
}
