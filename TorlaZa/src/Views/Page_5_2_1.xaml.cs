/*
 * Code-behind for a page whose tapped tab views set the view model's TabPosition from their string
 * binding context through GetInt.
 */
using System;
using PanCardView;
using TorlaZa.Models;
using TorlaZa.ViewModels;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_5_2_1 : PageBase
	{
		public Page_5_2_1 ()
		{
			// Exceptions thrown while loading the XAML are swallowed, so the page is still
			// constructed.
			try
			{
				InitializeComponent ();
			}
			catch(Exception)
            {
            }

		}

        private void Tab_Clicked(object sender, EventArgs e)
        {
            var clickedView = sender as View;

            // Taps are ignored when the sender is not a View, its binding context is not a string,
            // or the page lacks a Page_5_2_1_ViewModel.
            if (clickedView == null)
                return;

            var tabString = clickedView.BindingContext as string;

            if (tabString == null)
                return;

            var vm = BindingContext as Page_5_2_1_ViewModel;

            if(vm != null)
            {
                vm.TabPosition = tabString.GetInt(0);
            }
        }

    }
}
