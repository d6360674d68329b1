/*
 * Code-behind for a seat page: a tapped seat view is passed to the view model's seat command, and
 * after the bus seat template is created the scroll view moves down and back to the top.
 */
using System;
using TorlaZa.ViewModels;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_2_2_4 : PageBase
    {
        public Page_2_2_4()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Acts only when the page context, the sender and the sender's context all have the
        /// expected types; any other tap is ignored, and exceptions are swallowed.
        /// </summary>
        private void Page_2_1_4_SeatViewObj_Selected(object sender, EventArgs e)
        {
            try
            {
                if (BindingContext is Page_2_2_4_ViewModel vm)
                {
                    if (sender is Page_2_1_4_SeatViewObj obj)
                    {
                        if (obj.BindingContext is Page_2_1_4_ViewModel.SeatDataObj data)
                        {
                            // The command's CanExecute decides whether this seat's data is
                            // accepted before Execute runs.
                            if (vm.SeatSelectCommamd.CanExecute(data))
                            {
                                vm.SeatSelectCommamd.Execute(data);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        private async void BusSeats_TemplateCreated(object sender, EventArgs e)
        {
            try
            {
                // Waits 100 ms, then scrolls to y=3 and back to y=0, ending at the top; as an
                // async void handler, it catches exceptions here so they do not escape.
                await Task.Delay(100);
                await scrBase.ScrollToAsync(0, 3, true);
                await scrBase.ScrollToAsync(0, 0, true);
            }
            catch (Exception)
            { }
        }
    }
}
