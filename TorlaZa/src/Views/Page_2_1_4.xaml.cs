/*
 * Code-behind for a seat page that forwards a tapped seat view to the page view model's
 * seat-select command and, once the seat template is created, scrolls the scroll view slightly
 * down and back. The selection handler needs the page's BindingContext to be a
 * Page_2_1_4_ViewModel and the sender's BindingContext to be a SeatDataObj. Any other case returns
 * without doing anything. Both handlers swallow exceptions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.ViewModels;
using System.Threading.Tasks;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_1_4 : PageBase
    {
        public Page_2_1_4()
        {
            InitializeComponent();
        }

        private void Page_2_1_4_SeatViewObj_Selected(object sender, EventArgs e)
        {
            try
            {
                Page_2_1_4_ViewModel viewModel = BindingContext as Page_2_1_4_ViewModel;

                if (viewModel == null)
                {
                    return;
                }

                Page_2_1_4_SeatViewObj SeatView = sender as Page_2_1_4_SeatViewObj;

                if (SeatView == null)
                {
                    return;
                }

                Page_2_1_4_ViewModel.SeatDataObj context = SeatView.BindingContext as Page_2_1_4_ViewModel.SeatDataObj;

                if (context == null)
                {
                    return;
                }

                // The command's own CanExecute decides whether the seat is passed on, so a refused
                // seat is ignored silently.
                if (viewModel.SeatSelectCommamd.CanExecute(context))
                {
                    viewModel.SeatSelectCommamd.Execute(context);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /**
         * 當 Template 建立時觸發的事件處理。
         */
        private async void BusSeats_TemplateCreated(
            object sender,
            System.EventArgs e)
        {
            try
            {
                // Waits 100 ms before scrolling; the handler is async void, so the event raiser
                // does not wait for this.
                await Task.Delay(100);
                // Scrolls to y = 3 and then back to y = 0, both animated, leaving the view at the
                // top.
                await scrBase.ScrollToAsync(0, 3, true);
                await scrBase.ScrollToAsync(0, 0, true);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
