/*
 * Code-behind for a page that loads its XAML and turns a tap on a bus-company filter cell into the
 * view model's ContractCommand, carrying the cell's tagged data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorlaZa.Models;
using static TorlaZa.ViewModels.Page_0_3_4_ViewModel;

using Utility;
using Toolbox;
using Toolbox.Controls;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_0_3_4 : PageBase
	{
		/// <summary>
		/// Exceptions from loading the XAML are discarded, so construction never throws.
		/// </summary>
		public Page_0_3_4() { try { this.InitializeComponent(); } catch (Exception) { } }

		/// <summary>
		/// Each cast must succeed and CanExecute must return true before Execute runs; otherwise,
		/// or on any exception, the tap does nothing.
		/// </summary>
		private void BusCompany_Tapped(object sender, EventArgs e) { try { if ((sender as View) is View view) if ((view.BindingContext as BusCompany_FilterCellData) is BusCompany_FilterCellData data) if (data.Tag is ITB_O_0408R_Data itb_o_0320r_data) if (this.BindingContext is ViewModels.Page_0_3_4_ViewModel vm) if (vm.ContractCommand.CanExecute(itb_o_0320r_data)) vm.ContractCommand.Execute(itb_o_0320r_data); } catch (Exception) { } }
	}
}
