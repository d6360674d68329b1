/*
 * Code-behind for a XAML page that forwards taps on ticket elements to the page view model's
 * ticket command, passing the tapped ticket.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_4_2 : PageBase
    {
        public Page_6_4_2()
        {
            InitializeComponent();
        }

        private void Ticket_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Acts only when the tapped view is bound to a ticket, the page to this view
                // model, and the command accepts that ticket; otherwise the tap is ignored.
                if (sender is View view &&
                    view.BindingContext is Page_6_1_2_ViewModel.Page_6_1_2_MyTicketData ticket &&
                    this.BindingContext is Page_6_4_2_ViewModel viewModel &&
                    viewModel.TicketCommand.CanExecute(ticket))
                {
                    viewModel.TicketCommand.Execute(ticket);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }
    }
}
