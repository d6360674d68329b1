/*
 * Forwards the search page's UI events (map tap, search arrow, bus-company filter changes,
 * select-all) to commands on the view model held in BindingContext, running each only when
 * CanExecute allows it. The date picker is limited to a 60-day window starting today.
 */
using System;
using TorlaZa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorlaZa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_2_1_1 : PageBase
	{
		/// <summary>
		/// 搜尋頁面
		/// </summary>
		private Page_2_1_1_ViewModel viewModel => BindingContext as Page_2_1_1_ViewModel;

		public Page_2_1_1()
		{
			this.InitializeComponent();

			// Bounds are computed once when the page is constructed.
			pikDate.MinimumDate = DateTime.Today;
			pikDate.MaximumDate = DateTime.Today.AddDays(60);
		}

		// 開啟地圖
		private void MapNavigation_Tapped(object sender, EventArgs e)
		{
			// Any exception, including one from a null view model, is swallowed, so the tap simply
			// does nothing.
			try
			{
				if (viewModel.MapNavigationCommand.CanExecute(null))
					viewModel.MapNavigationCommand.Execute(null);
			}
			catch (Exception)
			{
			}
		}

		// 條件搜尋 -> 下一頁箭頭
		private void SearchSend_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (viewModel.SendSearchCommand.CanExecute(null))
					viewModel.SendSearchCommand.Execute(null);
			}
			catch (Exception)
			{
			}
		}

        private void View_2_1_1_BusCompanyFilter_Checked(object sender, System.EventArgs e)
        {
			try
			{
				if ((viewModel != null) && (viewModel.FilterBusCheckedCommand.CanExecute(null)))
					viewModel.FilterBusCheckedCommand.Execute(null);
			}
			catch (System.Exception)
			{
			}
		}

        private void View_2_1_1_BusCompanyFilter_SelectAll(object sender, System.EventArgs e)
        {
			// Unlike the other handlers, there is no try/catch here, so exceptions from the
			// command reach the caller.
			if ((viewModel != null) && (viewModel.FilterSelectAllCommand.CanExecute(null)))
				viewModel.FilterSelectAllCommand.Execute(null);
		}
    }
}
