/*
 * A content view that loads its XAML, ignoring any exception thrown while doing so, and forwards a
 * tap on a card to the page view model's MessageCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_5_2_1 : ContentView
    {
        public View_5_2_1() {
            try {
                InitializeComponent();
            } catch (Exception) {

            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            if (sender is View senderView) {
                // A tap does nothing unless this view's BindingContext is a Page_5_2_1_ViewModel.
                if (BindingContext is Page_5_2_1_ViewModel viewModel) {
                    // The tapped card's BindingContext is its message item.
                    if (viewModel.MessageCommand.CanExecute(senderView.BindingContext)) {
                        viewModel.MessageCommand.Execute(senderView.BindingContext);
                    }
                }
            }
        }
    }
}
