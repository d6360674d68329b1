using System;
using System.Windows.Input;
using TorlaZa.Models;
using TorlaZa.Views;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using PRISALIN.Support;
#if false // namespaces this app does not have
using TorlaZa.Base;
#endif

namespace TorlaZa.ViewModels
{
	/// <summary>
	/// Screen for entering the SMS verification code. On success it stores the login token, then
	/// after the popup is confirmed it goes to a saved ticket search, a pending product, or the
	/// home page.
	/// </summary>
	public class Page_0_1_8_ViewModel : Page_Base_ViewModel
	{
		//登入來源
		ELoginMode LoginType = ELoginMode.MEMBER;
        //第三方登入方式
        public string OauthType { set; get; } = "";
        //第三方登入id
        public string OpenId { set; get; } = "";
        public string Email { set; get; } = "";


		#region binding 變數
		private string _Phone = "";
		public string Phone
        {
            set { SetProperty(ref _Phone, value); }
            get { return _Phone; }
        }

        private string _verifyCode = "";
        public string VerifyCode
        {
            set { SetProperty(ref _verifyCode, value); }
            get { return _verifyCode; }
        }

        private string _slogan = "";
        public string Slogan
		{
			set { SetProperty(ref _slogan, value); }
			get { return _slogan; }
		}

		private FormattedString _CooldowmNote = "";
		public FormattedString CooldowmNote
		{
			set { SetProperty(ref _CooldowmNote, value); }
			get { return _CooldowmNote; }
		}

		#endregion

		#region binding command

		public ICommand ResendVerifyCodeCommand { set; get; }
		public ICommand VerifyCommand { set; get; }

		#endregion

		/// <summary>
		/// Starts a year in the past so no cooldown is running when the page opens. The timer and
		/// the resend command both treat a time later than now as "still cooling down".
		/// </summary>
		public DateTime ResendAvailableTime = DateTime.Now.AddYears(-1);

		public Page_0_1_8_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
		{
			NavigationService = navigationService;
			PageDialogService = pageDialogService;


            // Ticks every 500 ms. The callback always returns true, so the timer keeps repeating;
            // nothing in this class stops it.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
			{
				if (ResendAvailableTime > DateTime.Now)
				{
					CooldowmNote = new FormattedString()
					{
						Spans =
						{
							new Span {
								Text = "沒有收到簡訊驗證碼?" + Environment.NewLine + "重寄驗證碼倒數 ",
								TextColor = Color.Black,
								FontSize = DataCentre.Instance.BasicFont * 16
							},
							new Span {
								Text = $"{Convert.ToInt16(Math.Floor((this.ResendAvailableTime - DateTime.Now).TotalSeconds))}",
								TextColor = Color.Red,
								FontSize = DataCentre.Instance.BasicFont * 16
							},
							new Span {
								Text = " 秒",
								TextColor = Color.Black,
								FontSize = DataCentre.Instance.BasicFont * 16
							},
						}
					};
				}
				else
				{
					// The string converts to an empty FormattedString, which hides the countdown
					// once the window has passed.
					CooldowmNote = "";
				}
				return true;
			});
			ResendVerifyCodeCommand = new DelegateCommand(async () =>
            {
                // Ignores taps while the countdown is running.
                if (ResendAvailableTime > DateTime.Now)
                    return;

                // Set before the request is awaited, so a second tap during the call is already
                // rejected.
                ResendAvailableTime = DateTime.Now.AddSeconds(61);

                DataCentre.Instance.ShowLoading("", "");
                try
                {
                    var result = await ApiCentre.Instance.Request0105(Phone);

                    if (result.result != "0")
                    {
                        // On failure the time moves into the past: resend is available again at
                        // once, and the next tick clears the note.
                        ResendAvailableTime = DateTime.Now.AddSeconds(-1);

                        DataCentre.Instance.ToastMessage(result);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage("簡訊已發送，若無收到簡訊驗證碼，請於1分鐘後點選重寄驗證碼", false);
                    }
                }
                catch (Exception e)
                {
                }

                // Placed after the try/catch so the loading indicator is hidden even when the
                // request throws.
                DataCentre.Instance.HideLoading();
            });

			VerifyCommand = new DelegateCommand(async () =>
			{
                try
                {
                    // An empty code never reaches the server.
                    if (string.IsNullOrEmpty(VerifyCode))
                    {
                        await PageDialogService.DisplayAlertAsync("錯誤訊息", "請輸入驗證碼", "確認");

                        return;
                    }

                    ShowLoading("", "", blackBackGround: true);

                    var result = await ApiCentre.Instance.Request0106(Phone, VerifyCode);

                    // Hidden before the popup or toast appears. The catch block hides it too if
                    // the request throws.
                    HideLoading();

                    if (result.result == "0")
                    {
                        Popup_0_2_4 popup_2_1_3 = new Popup_0_2_4();
                        // Navigation waits until the user confirms the popup.
                        popup_2_1_3.Confirmed += async (object sender, EventArgs e) =>
                        {
                          try
                          {
                            await PopPopupAsync();

                            //更新登入後的訊息
                            await ApiCentre.Instance.Request0110();

                            NavigationParameters param = new NavigationParameters();
                            // A saved ticket search takes precedence over a pending product. Each
                            // value is cleared after navigating, so it is used only once. Paths
                            // starting with "/" replace the navigation stack.
                            if (DataCentre.Instance.TicketSearchCondition != null)
                            {
                                param.Add("Conditon", DataCentre.Instance.TicketSearchCondition);

                                IsNavigationBusy = true;
                                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1/Page_2_1_2", param);

                                DataCentre.Instance.TicketSearchCondition = null;
                            }
                            else if (DataCentre.Instance.ProductShoppingID != null && DataCentre.Instance.ProductShoppingID != string.Empty)
                            {
                                param.Add("id", DataCentre.Instance.ProductShoppingID);

                                IsNavigationBusy = true;
                                await NavigationService.NavigateAsync(nameof(Page_3_1_2), param);

                                DataCentre.Instance.ProductShoppingID = string.Empty;
                            }
                            else
                            {
                                //到首頁
                                await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1");
                            }
                          }
                          catch (Exception)
                          {
                          }
                        };

                        // Stored before the popup opens, so the token is already in place when the
                        // confirm handler runs.
                        DataCentre.Instance.LoginInfo.LoginMode = LoginType;
                        DataCentre.Instance.LoginInfo.MemberToken = result.memberToken;

                        await PushPopupAsync(popup_2_1_3);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(result);
                    }
                }
                catch (Exception e)
                {
                    HideLoading();
                }
			});
		}

		/// <summary>
		/// Reads the phone first. A phone parameter sends a code straight away and starts the
		/// countdown, whatever the login type.
		/// </summary>
		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			//設定是手機號碼
			if (parameters.ContainsKey("Phone"))
			{
				var tmp = parameters["Phone"] as string;
				if (tmp != null)
				{
					Phone = tmp;
					ResendVerifyCodeCommand.Execute(null);
				}
			}

			if (parameters.ContainsKey("LoginType"))
			{
				// Only an ELoginMode value is accepted. Any other value keeps MEMBER and leaves
				// the title and slogan unset.
				if (parameters["LoginType"] is ELoginMode)
				{
					LoginType = (ELoginMode)parameters["LoginType"];

					if (LoginType == ELoginMode.MEMBER)
					{
						this.Title = "會員註冊";
						this.Slogan = "系統將會發送簡訊驗證碼至您的行動電話";
					}
					else if (LoginType == ELoginMode.OPEN_ID)
					{
						this.Title = "手機驗證";
						this.Slogan = "請輸入簡訊驗證碼";

						// OauthType, OpenId and Email are read only for OPEN_ID. Their keys are
						// lowercase, unlike "Phone".
						if (parameters.ContainsKey("oauthType"))
						{
                            // The direct cast accepts only a string or null here, unlike the "as"
                            // used for email.
                            var tmp = (string)parameters["oauthType"];
							if (tmp != null)
							{
								OauthType = tmp;
							}
						}

                        if (parameters.ContainsKey("openId"))
                        {
                            var tmp = (string)parameters["openId"];
                            if (tmp != null)
                            {
                                OpenId = tmp;
                            }
                        }

                        if (parameters.ContainsKey("email"))
                        {
                            var tmp = parameters["email"] as string;
                            if (tmp != null)
                            {
                                Email = tmp;
                            }
                        }
                    }
                }

			}
		}
	}
}
