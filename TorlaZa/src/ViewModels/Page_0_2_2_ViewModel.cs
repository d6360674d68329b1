using System;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Utility;
using Utility.Toolbox.Extensions;
#if false // namespaces this app does not have
using TorlaZa.Base;
#endif

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Notice for members who must rebind their account. It forwards the phone and email to the
	/// forgot-password screen.
	/// </summary>
	public class Page_0_2_2_ViewModel : Page_Base_ViewModel
	{
		#region binding 變數
		private string _slogan = "";
		public string Slogan
		{
			set { SetProperty(ref _slogan, value); }
			get { return _slogan; }
		}

		private string _phone = "";
		public string Phone
		{
			set { SetProperty(ref _phone, value); }
			get { return _phone; }
		}

		private string _email = "";
		public string Email
		{
			set { SetProperty(ref _email, value); }
			get { return _email; }
		}

        public bool IsRegister { set; get; } = false;
		#endregion

		#region binding command
		public ICommand SendCommand { set; get; }
		#endregion

		public Page_0_2_2_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
		{
			this.NavigationService = navigationService;
			this.PageDialogService = pageDialogService;
			this.Title = "帳號綁定";
			this.Slogan = $"各位會員您好：{ Environment.NewLine}由於 Apple 的 OPEN ID 政策，我們即日起全面關閉 Facebook 與 Google 註冊及登入功能，系統將引導您至設定密碼流程，請使用當時註冊帳號之手機號碼進行驗證，驗證完成後進行密碼設定，並重新登入後至會員專區完備會員資料，感謝您的配合!{Environment.NewLine}若有任何問題請電 02 - 5550 - 0123 客服中心洽詢，謝謝。";

			SendCommand = new DelegateCommand(async () =>
			{
				try
				{
					NavigationParameters parameters = new NavigationParameters();
					// Keys are added only when IsAny holds. Otherwise Page_0_2_1 keeps its empty
					// defaults.
					if (Phone.IsAny())
					{
						parameters.Add("Phone", Phone);
					}
					if (Email.IsAny())
					{
						parameters.Add("Email", Email);
					}
					// Page_0_2_1 shows this title instead of its own.
					parameters.Add("Title", "帳號綁定");

					await NavigationService.NavigateAsync(nameof(Page_0_2_1), parameters);
				}
				catch (Exception e) { }
			});
		}

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			if (parameters.ContainsKey("Phone"))
			{
				var tmp = parameters["Phone"] as string;
				if (tmp != null)
				{
					Phone = tmp;
				}
			}

			if (parameters.ContainsKey("Email"))
			{
				var tmp = parameters["Email"] as string;

				if (tmp != null)
				{
					Email = tmp;
				}
			}

            //是否為先投會員才需要啟動開通機制，預設是否
            if (parameters.ContainsKey("Register"))
            {
                // Only a bool is accepted. Any other value leaves IsRegister false.
                if (parameters["Register"] is bool)
                {
                    IsRegister = (bool)parameters["Register"];
                }
            }
        }
    }
}
