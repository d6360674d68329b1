using System;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
#if false // namespaces this app does not have
using TorlaZa.Base;
#endif
using PRISALIN.Support;

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Terms-of-use menu. The contract opens an in-app page; the other items open web pages.
	/// </summary>
	public class Page_0_3_3_ViewModel : Page_Base_ViewModel
	{
		#region binding 變數
		private double _sideLength;
		public double SideLength
		{
			set { SetProperty(ref _sideLength, value); }
			get { return _sideLength; }
		}
		#endregion

		#region binding command
		public ICommand RuleCommand { set; get; }
		public ICommand ContractCommand { set; get; }
		public ICommand TicketingInstructionsCommand { set; get; }
		public ICommand RightsNoticeCommand { set; get; }
		#endregion

		public Page_0_3_3_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
		{
			NavigationService = navigationService;
			PageDialogService = pageDialogService;
			Title = "使用條款";

			CaculateSideLength();

			RuleCommand = new DelegateCommand(() =>
			{
				try
				{
					// The path is appended directly, so EnvironmentDomain has to end with the path
					// separator.
					OpenUrl($"{ApiCentre.EnvironmentDomain}useRule.do");
				}
				catch (Exception e) { }
			});

			ContractCommand = new DelegateCommand(() =>
			{
				NavigationService.NavigateAsync(nameof(Page_0_3_4));
			});

			TicketingInstructionsCommand = new DelegateCommand(() =>
			{
				try
				{
					OpenUrl($"{ApiCentre.EnvironmentDomain}ticketInstruction.do");
				}
				catch (Exception e) { }
			});

			RightsNoticeCommand = new DelegateCommand(() =>
			{
				try
				{
					OpenUrl($"{ApiCentre.EnvironmentDomain}privacy.do");
				}
				catch (Exception e) { }
			});
		}

		/// <summary>
		/// Computed once, at construction: the device width less the page padding spaceSizeMicro
		/// on both sides. Example: device width 360 with spaceSizeMicro 10 gives 360 − 20 = 340.
		/// </summary>
		private void CaculateSideLength()
		{
			// The unboxing cast needs the resource to be a double; any other type throws.
			var padding = (double)Application.Current.Resources["spaceSizeMicro"];

			SideLength = DataCentre.Instance.Device.Width - (padding * 2);
		}
	}
}
