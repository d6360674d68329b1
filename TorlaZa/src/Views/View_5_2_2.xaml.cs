/*
 * A view whose tap handler passes the tapped element's binding context to the bulletins command of
 * the view's own Page_5_2_1_ViewModel binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_2_2 : ContentView
    {
        public View_5_2_2() {
            try {
                InitializeComponent();
            } catch (Exception) {
                
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            if (sender is View senderView) {
                if (BindingContext is Page_5_2_1_ViewModel viewModel) {
                    // The tap does nothing if the sender is not a View, if the view's binding
                    // context is another type, or if CanExecute rejects the tapped item.
                    if (viewModel.BulletinsCommand.CanExecute(senderView.BindingContext)) {
                        viewModel.BulletinsCommand.Execute(senderView.BindingContext);
                    }
                }
            }
        }
    }
}
