/*
 * Code-behind for a compiled XAML page that forwards a map-navigation tap to the bound view
 * model's command.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TorlaZa.ViewModels;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_5_4_3 : PageBase
	{
		public Page_5_4_3()
		{
			try
			{
				InitializeComponent();
			}
			catch(Exception ex)
			{
			}
		}

		void MapNavigation_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
				Page_5_4_3_ViewModel vm = this.BindingContext as Page_5_4_3_ViewModel;
				// Nothing runs when the binding context is not a Page_5_4_3_ViewModel or the
				// command reports it cannot execute.
				if (vm != null && vm.MapNavigationCommand.CanExecute(null))
				{
					vm.MapNavigationCommand.Execute(null);
				}
            }
			catch (Exception ex)
			{
			}
        }
	}
}
