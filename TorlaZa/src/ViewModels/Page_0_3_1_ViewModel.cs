using System;
using System.Linq;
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
using Utility;
using Utility.Toolbox.Extensions;
using System.Text.RegularExpressions;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Member sign-up screen. On success it stores the token and moves to SMS verification.
    /// </summary>
    public class Page_0_3_1_ViewModel : Page_Base_ViewModel
    {
        #region binding 變數
        private string _phone = "";
        public string Phone
        {
            set { SetProperty(ref _phone, value); }
            get { return _phone; }
        }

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

        private string _email = "";
        public string Email
        {
            set { SetProperty(ref _email, value); }
            get { return _email; }
        }

        private bool _PasswordNotMatch = false;
        public bool PasswordNotMatch
        {
            set { SetProperty(ref _PasswordNotMatch, value); }
            get { return _PasswordNotMatch; }
        }

        private string _recmdName = "";
        public string recmdName
        {
            get { return _recmdName; }
            set { SetProperty(ref _recmdName, value); }
        }

        /// <summary>
        /// Placeholder text that also marks "nothing picked yet". RegisterCommand rejects it.
        /// </summary>
        private string defaultRecmdName
        {
            get
            {
                return "從哪得知這個APP?";
            }
        }

        private string _recmdNote = "";
        public string recmdNote
        {
            get { return _recmdNote; }
            set { SetProperty(ref _recmdNote, value); }
        }

        #endregion

        #region binding command
        public ICommand TermsCommand { set; get; }
        public ICommand RegisterCommand { set; get; }
        public ICommand RecmdCommand { set; get; }

        public ICommand PasswordHideCommand { set; get; }
        #endregion

        public Page_0_3_1_ViewModel (INavigationService navigationService, IPageDialogService pageDialogService)
        {
            this.NavigationService = navigationService;
            this.PageDialogService = pageDialogService;
            this.Title = "會員註冊";

            // Stays until a choice is made in RecmdCommand's action sheet.
            this.recmdName = this.defaultRecmdName;

            PasswordHideCommand = new DelegateCommand<object>((obj) =>
            {
                try
                {
                    //進行顯示密碼反轉
                    IsPasswordHide = !IsPasswordHide;
                }
                catch (Exception e) { }
            });

            //跳轉到使用條款
            TermsCommand = new DelegateCommand(async () =>
            {
                await NavigationService.NavigateAsync(nameof(Page_0_3_3));
            });

            RegisterCommand = new DelegateCommand(async () =>
            {
                // Checks run in order (phone, password, confirmation, email, referral source), and
                // the first failure stops the rest. Same phone pattern as Page_0_2_1: 0912345678
                // passes.
                if (!Regex.IsMatch(Phone, "^09+[0-9]{8}$"))
                {
                    await PageDialogService.DisplayAlertAsync("錯誤訊息", "行動電話格式不符", "確認");
                    return;
                }

                // Same rule as Page_0_2_3: 8–12 letters or digits, with at least one uppercase
                // letter, one lowercase letter and one digit.
                if (Regex.IsMatch(Password, "[^A-Za-z0-9]") ||
                    !Regex.IsMatch(Password, "[A-Z]") ||
                    !Regex.IsMatch(Password, "[a-z]") ||
                    !Regex.IsMatch(Password, "[0-9]") ||
                    !Regex.IsMatch(Password, "^[A-Za-z0-9]{8,12}$"))
                {
                    await PageDialogService.DisplayAlertAsync("密碼錯誤", "請輸入8~12碼，須包含英文大小寫及數字", "確認");
                    return;
                }

                if (Password != PasswordConfirm)
                {
                    await PageDialogService.DisplayAlertAsync("密碼錯誤", "確認密碼不正確", "確認");
                    return;
                }

                if (!System.Text.RegularExpressions.Regex.IsMatch(Email, DataCentre.EmailVerify))
                {
                    await PageDialogService.DisplayAlertAsync("輸入提示", "Email格式不符", "確認");
                    return;
                }

                // Rejected if empty or if the placeholder is still showing.
                if (recmdName.IsEmpty() || recmdName == defaultRecmdName)
                {
                    await PageDialogService.DisplayAlertAsync("輸入提示", "請選擇從哪得知這個APP", "確認");
                    return;
                }

                ITB_O_0101 request = new ITB_O_0101()
                {
                    phone = Phone,
                    pwd = Password,
                    pwdCk = PasswordConfirm,
                    email = Email,
                    recmdName = this.recmdName,
                    recmdNote = this.recmdNote.IsAny() ? this.recmdNote : "無"
                };

                var result = await ApiCentre.Instance.Request0101(request);

                var rcode = result.result;
                // Both "0" and "0000" count as success.
                switch (rcode)
                {
                       case "0":
                       case "0000":
                          {
                               ContinueLogin(result);
                          }
                          break;
                       default:
                          {
                               DataCentre.Instance.ToastMessage(result);
                          }
                          break;
                }
            });

            RecmdCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ShowLoading("", "", blackBackGround: true);

                    var result = await ApiCentre.Instance.Request0121();
                    // Hidden before the action sheet opens. The catch block also hides it on
                    // failure.
                    HideLoading();

                    if (result.result == "0")
                    {
                        // An empty list opens no sheet and leaves the current choice.
                        if (result.list.Any())
                        {
                            var action = await PageDialogService.DisplayActionSheetAsync("", "取消", null, result.list.ToArray());

                            // Cancel keeps the previous choice.
                            if (action != "取消")
                            {
                                recmdName = action;
                            }
                        }
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(result.message, false);
                    }
                }
                catch (Exception e)
                {
                    HideLoading();
                }
            });
        }

        /// <summary>
        /// Marks the login as MEMBER, then opens Page_0_1_8. Because a phone is passed, that page
        /// sends a code as soon as it opens.
        /// </summary>
        public async void ContinueLogin(ITB_O_0101R result)
        {
            try
            {
                DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.MEMBER;
                DataCentre.Instance.LoginInfo.MemberToken = result.memberToken;

                NavigationParameters param = new NavigationParameters();
                param.Add("LoginType", ELoginMode.MEMBER);
                param.Add("Phone", Phone);
                // Page_0_1_8 reads "email" only for OPEN_ID, so under MEMBER this value is not
                // stored there.
                param.Add("email", Email);

                await NavigationService.NavigateAsync(nameof(Page_0_1_8), param);
            }
            catch (Exception e) { }
        }


        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            try
            {
                // Re-evaluated whenever either field changes.
                if (args.PropertyName == nameof(PasswordConfirm) || args.PropertyName == nameof(Password))
                {
                    // Shows the mismatch hint only after something is typed in the confirmation
                    // field. An empty confirmation never shows it.
                    this.PasswordNotMatch = (!string.IsNullOrEmpty(PasswordConfirm) && Password != PasswordConfirm);
                }
            }
            catch (Exception e) { }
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
        }

    }
}
