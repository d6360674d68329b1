using System;
using TorlaZa.Models;
using TorlaZa.ViewModels;
#if false // namespaces this app does not have
using Toolbox.Views;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_6_1_4 : PageBase
    {
        public Page_6_1_4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選擇座位事件
        /// </summary>
        private void Page_2_1_4_SeatViewObj_Selected(object sender, EventArgs e)
        {
            try
            {
                // All five seat columns share this handler; taps with another sender or binding
                // context are ignored.
                var vModel = BindingContext as Page_2_1_4_ViewModel;
                if (vModel != null)
                {
                    var seatObj = sender as Page_2_1_4_SeatViewObj;
                    if (seatObj != null)
                    {
                        // The seat view's BindingContext is its SeatDataObj item from the column's
                        // ItemsSource, so the command receives data, not the view.
                        var seatData = seatObj.BindingContext as Page_2_1_4_ViewModel.SeatDataObj;
                        if (seatData != null)
                        {
                            if (vModel.SeatSelectCommamd.CanExecute(seatData))
                            {
                                vModel.SeatSelectCommamd.Execute(seatData);
                            }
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
