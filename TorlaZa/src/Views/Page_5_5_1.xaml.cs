/*
 * Code-behind for a compiled XAML page whose tab clicks set the view model's tab position from
 * each tab's string binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Utility.Toolbox.Extensions;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_5_5_1 : PageBase
    {
        public Page_5_5_1 ()
		{
            try
            {
                InitializeComponent();
            }
            catch { }
		}

        private void Tab_Clicked(object sender, EventArgs e)
        {
            // A tap does nothing unless the sender is a View with a string binding context and the
            // page's binding context is a Page_5_5_1_ViewModel.
            if ((sender as View) is View view)
            {
                if (view.BindingContext is string bindingContext)
                {
                    if (BindingContext is Page_5_5_1_ViewModel vm)
                    {
                        vm.TabPosition = bindingContext.GetInt();
                    }
                }
            }
        }
    }
}
