/*
 * Code-behind for a content view whose tap handler passes the tapped element's binding context to
 * FloorCommand on the Page_4_1_1_ViewModel held as this view's binding context, and runs the
 * command only if CanExecute allows it.
 */
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_4_2_1 : ContentView
    {
        public View_4_2_1()
        {
            InitializeComponent();            
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The command parameter is the tapped element's own BindingContext, not this
                // view's.
                if (sender is View view)
                {
                    if (BindingContext is Page_4_1_1_ViewModel viewModel)
                    {
                        if (viewModel.FloorCommand.CanExecute(view.BindingContext))
                        {
                            viewModel.FloorCommand.Execute(view.BindingContext);
                        }
                    }
                }
            }
            catch (Exception e1)
            {

            }
        }
    }
}
