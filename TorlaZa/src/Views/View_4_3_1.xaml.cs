/*
 * Forwards a tap on a child view to the TransportInfoCommand of the Page_4_1_1_ViewModel set as
 * this view's BindingContext, passing the tapped view's own BindingContext as the command
 * parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_4_3_1 : ContentView
    {
        public View_4_3_1()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (sender is View view)
                {
                    if (BindingContext is ViewModels.Page_4_1_1_ViewModel vm)
                    {
                        // The tap does nothing when the sender is not a View, the context is
                        // another type, or CanExecute refuses that item.
                        if (vm.TransportInfoCommand.CanExecute(view.BindingContext))
                        {
                            vm.TransportInfoCommand.Execute(view.BindingContext);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
