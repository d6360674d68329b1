/*
 * Page whose date picker accepts dates from 1 January 2000 through today, and whose tab buttons
 * set the view model's tab position from the string each button carries as its binding context.
 */
using System;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_3_1 : PageBase
    {
        public Page_5_3_1()
        {
            try
            {
                InitializeComponent();

                // Today is read once, when the page is built, so this upper limit stays at that
                // day for as long as the page lives.
                datePicker.MaximumDate = DateTime.Today;
                datePicker.MinimumDate = new DateTime(2000, 1, 1);
            }
            catch (Exception) { }
        }

        //TabItem按鈕事件
        void Tab_Clicked(object sender, EventArgs e)
        {
            // If any of these three checks fails, the click does nothing.
            if (sender is View view)
                if (view.BindingContext is string sTap)
                    if (BindingContext is Page_5_3_1_ViewModel vm)
                        vm.TabPosition = sTap.GetInt();
        }
    }
}
