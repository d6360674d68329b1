/*
 * Handles phone-and-password member login. LoginCommand calls Request0102, which awaits the login
 * request and checks it with VerifyResponse; when that passes, it also awaits Request0110, and in
 * either case it returns the response. On result "0" the member token is stored in the shared
 * DataCentre.Instance.LoginInfo and any saved ticket search or product purchase is resumed. Other
 * result codes lead to registration, verification or reset pages, or just a toast. Arriving with a
 * temp_password parameter turns the screen into password-reset mode.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TorlaZa.Models;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;


namespace TorlaZa.ViewModels
{
    public class Page_0_1_2_ViewModel : Page_Base_ViewModel
    {

        private string _phone = "";
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        private string _password = "";
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// Toggled by PasswordHideCommand; starts false.
        /// </summary>
        private bool _IsPasswordHide;
        public bool IsPasswordHide
        {
            get { return _IsPasswordHide; }
            set { SetProperty(ref _IsPasswordHide, value); }
        }

        /// <summary>
        /// Login button caption, set in the constructor and replaced in OnNavigatingTo when a
        /// temp_password parameter is present.
        /// </summary>
        private string _login = "";
        public string Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        /// <summary>
        /// Starts visible; OnNavigatingTo hides it in reset mode, and nothing in this class shows
        /// it again.
        /// </summary>
        private bool _forgetBtnVisible = true;
        public bool ForgetBtnVisible
        {
            get { return _forgetBtnVisible; }
            set { SetProperty(ref _forgetBtnVisible, value); }
        }


        /// <summary>
        /// 登入指令
        /// </summary>
        public ICommand LoginCommand { get; set; }


        public ICommand ForgetPasswordCommand { get; set; }


        public ICommand PasswordHideCommand { set; get; }

        /// <summary>
        /// 初始化
        /// </summary>
        public Page_0_1_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            #region Constructor

            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            #region [初始化會員登入資料]

            Title = "會員登入";
            Login = "登入";

            // The command parameter is ignored; each execution flips IsPasswordHide.
            PasswordHideCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    IsPasswordHide = !IsPasswordHide;

                }
                catch (Exception)
                {
                }
            });

            LoginCommand = new DelegateCommand(async () =>
            {
                // A new parameter set is created on each tap and filled only by the branch that
                // navigates with it.
                NavigationParameters param = new NavigationParameters();
                ShowLoading("處理登入資訊", "", true);
                // No input check runs first: Phone and Password go to the server as typed, and an
                // empty value is left to the server's result code.
                var result = await Request0102(Phone, Password);
                HideLoading();


                // Routing depends only on result.result, because the response comes back whether
                // or not VerifyResponse passed.
                switch (result.result)
                {
                    case "0":
                        {
                            DataCentre.Instance.LoginInfo.MemberToken = result.memberToken;
                            DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.MEMBER;


                            // Same resume order as the open-ID login: saved ticket search first,
                            // then saved product id, else an absolute reset to Page_1_1_1; each
                            // saved value is cleared after its navigation.
                            if (DataCentre.Instance.TicketSearchCondition != null)
                            {
                                param.Add("Conditon", DataCentre.Instance.TicketSearchCondition);
                                IsNavigationBusy = true;
                                await NavigationService.NavigateAsync($"/{Page_Navigate_Key.NavigationPage}/{Page_Navigate_Key.Page_1_1_1}/{Page_Navigate_Key.Page_2_1_1}/Page_2_1_2", param);
                                DataCentre.Instance.TicketSearchCondition = null;
                            }
                            else if (!string.IsNullOrEmpty(DataCentre.Instance.ProductShoppingID))
                            {

                                param.Add("id", DataCentre.Instance.ProductShoppingID);
                                IsNavigationBusy = true;
                                await NavigationService.NavigateAsync($"Page_3_1_2", param);
                                DataCentre.Instance.ProductShoppingID = "";
                            }
                            else
                            {
                                await NavigationService.NavigateAsync($"/{Page_Navigate_Key.NavigationPage}/{Page_Navigate_Key.Page_1_1_1}");
                            }

                        }
                        break;

                    case "S001":
                        {
                            // Goes to Page_0_3_1 with no phone parameter, unlike the S042 case
                            // below.
                            await NavigationService.NavigateAsync($"Page_0_3_1");
                        }
                        break;

                    case "S002":
                        {
                            // MEMBER is passed as the login type here, since this is a
                            // phone-and-password login.
                            param.Add("LoginType", ELoginMode.MEMBER);
                            param.Add("Phone", Phone);
                            await NavigationService.NavigateAsync($"Page_0_1_8", param);

                        }
                        break;

                    case "S003":
                        {
                            // Page_0_2_3 receives only the typed phone.
                            param.Add("Phone", Phone);
                            await NavigationService.NavigateAsync($"Page_0_2_3", param);
                        }
                        break;

                    // These codes keep the user on this page and only show the result as a toast.
                    case "S004":
                    case "S005":
                    case "S006":
                    case "S007":
                    case "S008":
                    case "S009":
                    case "S010":
                        {

                            DataCentre.Instance.ToastMessage(result);
                        }
                        break;
                    case "S042":
                        {
                            param.Add("Phone", Phone);
                            // The toast is shown only after the navigation to Page_0_3_1, which
                            // carries the typed phone, has been awaited.
                            await NavigationService.NavigateAsync($"Page_0_3_1", param);
                            DataCentre.Instance.ToastMessage(result);
                        }
                        break;
                    default:
                        {
                            DataCentre.Instance.ToastMessage(result);
                        }
                        break;
                }

            });


            // No parameters are passed, so the forgot-password page starts with no phone.
            ForgetPasswordCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync("Page_0_2_1");
            });
            #endregion

            #endregion
        }


        /// <summary>
        /// Only the presence of temp_password matters; its value is not read. The changes run
        /// before the page appears and are not undone later in this class.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (parameters.ContainsKey("temp_password"))
            {
                ForgetBtnVisible = false;
                Login = "重設密碼";
            }
        }



        /// <summary>
        /// Both lifecycle overrides only defer to the base class.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Returns the raw response in both branches; verification decides only whether Request0110
        /// runs first.
        /// </summary>
        async Task<ITB_O_0102R> Request0102(string phone, string pwd)
        {
            ITB_O_0102R response = await ApiCentre.Instance.Request0102(phone, pwd);
            var result = await VerifyResponse(response, true);

            if (result)
            {
                await ApiCentre.Instance.Request0110();
                return response;
            }

            return response;
        }
    }
}
