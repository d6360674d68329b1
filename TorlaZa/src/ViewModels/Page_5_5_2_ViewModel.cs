/*
 * Change-password screen. The three password fields and the show/hide flag raise change
 * notifications through SetProperty. SendCommand checks the new password locally. Only if that
 * check and the confirmation match pass does it send old, new and confirmation to the server
 * through Request0112. The outcome is shown as an alert on success, or as a toast on failure.
 * PasswordHideCommand only flips IsPasswordHide.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using TorlaZa.Models;
using Utility.Toolbox.Extensions;
using Xamarin.Forms;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Utility.Toolbox;

namespace TorlaZa.ViewModels
{
    public class Page_5_5_2_ViewModel : Page_Base_ViewModel
    {
        private string _oldPassword = "";
        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                SetProperty(ref _oldPassword, value);
            }
        }

        private string _newPassword = "";
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                SetProperty(ref _newPassword, value);
            }
        }

        private string _confirmNewPassword = "";
        public string ConfirmNewPassword
        {
            get
            {
                return _confirmNewPassword;
            }
            set
            {
                SetProperty(ref _confirmNewPassword, value);
            }
        }

        /// <summary>
        /// Starts false. PasswordHideCommand is the only code here that changes it.
        /// </summary>
        private bool _IsPasswordHide = false;
        public bool IsPasswordHide
        {
            get
            {
                return _IsPasswordHide;
            }
            set
            {
                SetProperty(ref _IsPasswordHide, value);
            }
        }


        public ICommand SendCommand { set; get; }

        public ICommand PasswordHideCommand { set; get; }


        public Page_5_5_2_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            NavigationService = navigationService;
            PageDialogService = pageDialogService;
            Title = "修改密碼";
            SendCommand = new DelegateCommand(async () =>
            {
                // The new password must be 8 to 12 characters, use only ASCII letters and digits,
                // and contain at least one uppercase letter, one lowercase letter and one digit.
                // For example, "Abcdefg1" passes, "abcdefg1" fails for lacking an uppercase
                // letter, and "Abcde_fg1" fails on the underscore.
                if (Regex.IsMatch(NewPassword, "[^A-Za-z0-9]") ||
                Regex.IsMatch(NewPassword, "[A-Z]") == false ||
                Regex.IsMatch(NewPassword, "[a-z]") == false ||
                Regex.IsMatch(NewPassword, "[0-9]") == false ||
                Regex.IsMatch(NewPassword, "^[A-Za-z0-9]{8,12}$") == false)
                {
                    await PageDialogService.DisplayAlertAsync("錯誤訊息", "請輸入8~12碼，須包含英文大小寫及數字", "確認");
                    return;
                }
                // This is an exact, case-sensitive comparison. It runs after the strength check,
                // so a weak password always gets the strength message first.
                if (ConfirmNewPassword != NewPassword)
                {
                    await PageDialogService.DisplayAlertAsync("錯誤訊息", "確認密碼不正確", "確認");
                    return;
                }

                // The confirmation is sent along with the other two values, even though it has
                // already been checked equal.
                var response1 = await ApiCentre.Instance.Request0112(OldPassword, NewPassword, ConfirmNewPassword);
                // On success only an alert is shown: the fields keep their values and the page
                // stays open.
                if (await VerifyResponse(response1, true))
                {
                    await PageDialogService.DisplayAlertAsync("", "密碼修改成功", "確認");
                }
                else if (!response1.message.Contains("token"))
                {
                    // Reached only for failures whose message does not contain the case-sensitive
                    // substring "token". Those messages are toasted, while token-related failures
                    // get no toast here.
                    DataCentre.Instance.ToastMessage(response1);
                }

            });

            // The command parameter is ignored. Each execution simply inverts the current flag.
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
        }



    }
}
