using System;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Utility;
using System.Text.RegularExpressions;
#if false // namespaces this app does not have
using TorlaZa.Base;
#endif
using PRISALIN.Support;

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Password reset screen for the phone passed in by navigation.
	/// </summary>
	public class Page_0_2_3_ViewModel : Page_Base_ViewModel
	{
		#region binding 變數
		private string _password = "";
		public string Password
		{
			set { SetProperty(ref _password, value); }
			get { return _password; }
		}

		private string _passwordConfirm = "";
		public string PasswordConfirm
		{
			set { SetProperty(ref _passwordConfirm, value); }
			get { return _passwordConfirm; }
		}

        private bool _IsPasswordHide = false;
        public bool IsPasswordHide
        {
            set { SetProperty(ref _IsPasswordHide, value); }
            get { return _IsPasswordHide; }
        }

        private string _phone = "";
        public string Phone
        {
            set { SetProperty(ref _phone, value); }
            get { return _phone; }
        }
        #endregion

        #region binding command
        public ICommand SendCommand { set; get; }
        public ICommand PasswordHideCommand { set; get; }
		#endregion

		public Page_0_2_3_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
		{
			this.NavigationService = navigationService;
			this.PageDialogService = pageDialogService;
			this.Title = "重設密碼";

            // Flips the show/hide state. The parameter is ignored.
            PasswordHideCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    //進行顯示密碼反轉
                    IsPasswordHide = !IsPasswordHide;
                }
                catch (Exception e) { }
            });

            SendCommand = new DelegateCommand(async () =>
			{
				// Requires 8–12 ASCII letters or digits, with at least one uppercase letter, one
				// lowercase letter and one digit. "Abcdef12" passes; "abcdef12" and "Abcdef1!"
				// fail.
				if (Regex.IsMatch(Password, "[^A-Za-z0-9]") ||
    				!Regex.IsMatch(Password, "[A-Z]") ||
    				!Regex.IsMatch(Password, "[a-z]") ||
    				!Regex.IsMatch(Password, "[0-9]") ||
    				!Regex.IsMatch(Password, "^[A-Za-z0-9]{8,12}$"))
				{
					await PageDialogService.DisplayAlertAsync("錯誤訊息", "請輸入8~12碼，須包含英文大小寫及數字", "確認");
					return;
				}

				// Checked after the format rule, so only one message appears per attempt.
				if (Password != PasswordConfirm)
				{
					await PageDialogService.DisplayAlertAsync("錯誤訊息", "確認密碼不正確", "確認");
					return;
				}

				// Phone is set only from the "Phone" parameter. Without it, an empty string is
				// sent.
				var response = await ApiCentre.Instance.Request0108(phone: Phone, pwd: Password, pwdCk: PasswordConfirm);

                if (response.result == "0")
                {
                    //成功

                    Popup_0_2_4 popup_2_2_4 = new Popup_0_2_4();
                    popup_2_2_4.Slogan = "重設密碼成功";
                    // Returns to the login page only after the success popup is confirmed. The "/"
                    // path replaces the stack.
                    popup_2_2_4.Confirmed += async (object sender, EventArgs e) =>
                    {
                      try
                      {
                        await this.PopPopupAsync();

                        await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
                      }
                      catch (Exception) { }
                    };
                    await this.PushPopupAsync(popup_2_2_4);
                }
                else
                {
                    DataCentre.Instance.ToastMessage(response.message, false);
                }
            });
		}

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			if(parameters.ContainsKey("Phone"))
			{
				var tmp = parameters["Phone"] as string;
                if (tmp != null)
                {
                    Phone = tmp;
                }
			}


        }

	}
}
