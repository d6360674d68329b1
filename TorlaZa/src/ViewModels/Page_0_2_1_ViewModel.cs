using System;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using PRISALIN.Support;
using Prism.Services;
using System.Text.RegularExpressions;
#if false // namespaces this app does not have
using TorlaZa.Base;
#endif

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Forgot-password screen. The first send asks for a temporary password by SMS. After that
	/// succeeds, the same button leads to the login page.
	/// </summary>
	public class Page_0_2_1_ViewModel : Page_Base_ViewModel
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

        private bool _EmailVisible = true;
        public bool EmailVisible
        {
            set { SetProperty(ref _EmailVisible, value); }
            get { return _EmailVisible; }
        }

        private bool _ReSendAvaliable = false;
        public bool ReSendAvaliable
        {
            set { SetProperty(ref _ReSendAvaliable, value); }
            get { return _ReSendAvaliable; }
        }

        private FormattedString _CooldowmNote = "";
        public FormattedString CooldowmNote
        {
            set { SetProperty(ref _CooldowmNote, value); }
            get { return _CooldowmNote; }
        }
		#endregion

		#region binding command
		public ICommand SendCommand { set; get; }
        public ICommand ReSendCommand { set; get; }
		#endregion

		/// <summary>
		/// Starts in the past so no cooldown is active when the page opens.
		/// </summary>
		public DateTime ResendAvailableTime = DateTime.Now.AddYears(-1);

		public Page_0_2_1_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
		{
			this.NavigationService = navigationService;
			this.PageDialogService = pageDialogService;
			Title = "忘記密碼";
            Slogan = "請輸入您的帳號及註冊時所使用的Email，系統將發送一組臨時密碼至您的手機，請使用臨時密碼登入會員並重新設定密碼。";

            // Repeats every 500 ms for as long as the callback returns true, which it always does.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
			{
				if (ResendAvailableTime > DateTime.Now)
				{
					CooldowmNote = new FormattedString()
					{
						Spans =
						{
							new Span {
								Text = "沒有收到簡訊臨時密碼?" + Environment.NewLine + "重寄臨時密碼倒數 ",
								TextColor = Color.Black
							},	
							new Span {
								Text = $"{Convert.ToInt16(Math.Floor((this.ResendAvailableTime - DateTime.Now).TotalSeconds))}",
								TextColor = Color.Red
							},
							new Span {
								Text = " 秒",
								TextColor = Color.Black
							},
						}
					};
				}
				else
				{
					CooldowmNote = "";
				}
				return true;
			});

			SendCommand = new DelegateCommand(async () =>
			{                
				// Becomes true only after a successful request, so the button changes from "send"
				// to "go to login".
				if (ReSendAvaliable)
				{                  
					NavigationParameters parameters = new NavigationParameters();
					parameters.Add("temp_password", true);
					// The path starts with "/", so the stack is replaced. The temp_password flag
					// tells the login page a temporary password is in use.
					await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1/Page_0_1_2", parameters);
				}
				else
				{
					RequestResetPassword();
				}
			});

			ReSendCommand = new DelegateCommand(async () =>
			{                
				try
				{
					RequestResetPassword();
				}
				catch (Exception e) { }
			});
		}


		/// <summary>
		/// Validates before checking the cooldown, so bad input always shows an error and never
		/// starts a countdown.
		/// </summary>
		private async void RequestResetPassword()
		{
            // Accepts "0", one or more "9"s, then eight digits. For example, 0912345678 passes.
            if (!Regex.IsMatch(Phone, "^09+[0-9]{8}$"))
            {
                await PageDialogService.DisplayAlertAsync("錯誤訊息", "行動電話格式不符", "確認");
                return;
            }
            else if (!Regex.IsMatch(Email, DataCentre.EmailVerify))
            {
                await PageDialogService.DisplayAlertAsync("錯誤訊息", "Email格式不符", "確認");
                return;
            }

            if (ResendAvailableTime > DateTime.Now) return;
            // Set before the await so repeated taps are rejected while the request is in flight.
            ResendAvailableTime = DateTime.Now.AddSeconds(61);

            DataCentre.Instance.ShowLoading("", "");

            try
            {
                var response = await ApiCentre.Instance.Request0107(phone: Phone, email: Email);

                if (await VerifyResponse(response, true))
                {
                    DataCentre.Instance.ToastMessage(response.message, false);
                    // After success the Email field is hidden and SendCommand switches to
                    // navigation.
                    ReSendAvaliable = true;
                    EmailVisible = false;
                }
                else
                {
                    // On failure resend becomes available at once and the countdown disappears.
                    ResendAvailableTime = DateTime.Now.AddSeconds(-1);
                    DataCentre.Instance.ToastMessage(response.message, false);
                    ReSendAvaliable = false;
                }
            }
            catch(Exception e) { }

            // Runs after the try/catch so the loading indicator is always hidden.
            DataCentre.Instance.HideLoading();
        }

        //接收傳遞資料
        public async override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

            //手機號碼存在
            if (parameters.ContainsKey("Phone"))
            {
                var tmp = parameters["Phone"] as string;

                if (tmp != null)
                {
                    //當作自己的手機號
                    Phone = tmp;
                }
            }

            #region Email存在
            if (parameters.ContainsKey("Email"))
			{
				var tmp = parameters["Email"] as string;

				if (tmp != null)
				{
					Email = tmp;
				}
            }
            #endregion

            //當作APP Title
            if (parameters.ContainsKey("Title"))
            {
                var tmp = parameters["Title"] as string;

                if (tmp != null)
                {
                    Title = tmp;
                }
            }
        }
	}
}
