/*
 * Code-behind for a Xamarin.Forms page that loads its XAML and, on a button click, passes the
 * clicked element's ticket item to the page view model's TicketCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.Models;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_3 : PageBase
    {
        public Page_6_4_3 ()
        {

            try
            {
                // Any exception here is discarded, so the page is still constructed.
                InitializeComponent();
            }
            catch(Exception)
            {
            }
        }

        // 按下按鈕
        void Button_Clicked(object sender, EventArgs e) 
        {
            View view = sender as View;
            if (view != null)
            {
                // If the sender's BindingContext is not a Page_6_1_2_MyTicketData, the click is
                // ignored.
                Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData model = view.BindingContext as Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData;
                if (model != null)
                {
                    Page_6_4_3_ViewModel vm = BindingContext as Page_6_4_3_ViewModel;
                    if (vm != null)
                    {
                        // Execute runs only when the command allows this ticket.
                        if (vm.TicketCommand.CanExecute(model))
                        {
                            vm.TicketCommand.Execute(model);
                        }
                    }
                }
            }
        }
    }
}
