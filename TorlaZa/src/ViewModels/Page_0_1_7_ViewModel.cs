/*
 * Completes an open-ID login by collecting a phone number, an email and how the user heard of the
 * app. OnNavigatingTo copies the provider type, id, phone, email and picture URL sent by the
 * third-party login screen. SendCommand validates the form and posts everything to Request0103. On
 * result "0", ContinueLogin stores the returned token in the shared LoginInfo and moves on to
 * Page_0_1_8. RecmdCommand fills recmdName from a server-supplied list shown as an action sheet.
 */
using System;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Windows.Input;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using Utility.Toolbox.Extensions;
using TorlaZa.Models;
using System.Linq;

namespace TorlaZa.ViewModels
{
    public class Page_0_1_7_ViewModel : Page_Base_ViewModel
    {
        /// <summary>
        /// Filled from navigation parameters and sent unchanged in the Request0103 body; empty if
        /// the parameter is missing.
        /// </summary>
        public string OauthType { get; set; } = "";
        public string OpenId { get; set; } = "";

        /// <summary>
        /// The constructor adds spans straight to this instance, giving two lines of prompt text
        /// separated by a newline span.
        /// </summary>
        FormattedString _slogan = "";
        public FormattedString Slogan
        {
            get { return _slogan; }
            set { SetProperty(ref _slogan, value); }
        }

        private string _phone = "";
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        private string _email = "";
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        private string _photo = "";
        public string Photo
        {
            get { return _photo; }
            set { SetProperty(ref _photo, value); }
        }

        /// <summary>
        /// Placeholder held in recmdName until a choice is made; SendCommand treats this exact text
        /// as no choice.
        /// </summary>
        string defaultRecmdName
        {
            get
            {
                return "從哪得知這個APP?";
            }
        }

        private string _recmdName = "";
        public string recmdName
        {
            get { return _recmdName; }
            set { SetProperty(ref _recmdName, value); }
        }

        private string _recmdNote = "";
        public string recmdNote
        {
            get { return _recmdNote; }
            set { SetProperty(ref _recmdNote, value); }
        }

        public ICommand SendCommand { get; set; }

        public ICommand RecmdCommand { get; set; }

        public Page_0_1_7_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            #region Constructor

            NavigationService = navigationService;
            PageDialogService = pageDialogService;


            #region [會員驗證]

            Title = "會員驗證";
            recmdName = defaultRecmdName;

            // Both text spans take their size from the fontSizeSmall application resource.
            Slogan.Spans.Add(new Span() { Text = "請輸入您的行動電話與Email", FontSize = Convert.ToDouble(Application.Current.Resources["fontSizeSmall"]), TextColor = Color.Black });
            Slogan.Spans.Add(new Span() { Text = System.Environment.NewLine });
            Slogan.Spans.Add(new Span() { Text = "系統將發送簡訊驗證碼至您的手機", FontSize = Convert.ToDouble(Application.Current.Resources["fontSizeSmall"]), TextColor = Color.Black });

            SendCommand = new DelegateCommand(async () =>
            {
                try
                {
                    #region [驗證資料]

                    // The pattern reads as 0, one or more 9s, then exactly eight digits. For
                    // example, 0912345678 matches as 0, 9 and 12345678, while 0812345678 and the
                    // nine-digit 091234567 fail.
                    if (!Regex.IsMatch(Phone, "^09+[0-9]{8}$"))
                    {
                        await PageDialogService.DisplayAlertAsync("錯誤訊息", "行動電話格式不符", "確認");
                        return;
                    }

                    // The checks run in order, and each failure shows one alert and returns, so at
                    // most one alert appears per tap and nothing is sent until all pass.
                    if (!Regex.IsMatch(Email, DataCentre.EmailVerify))
                    {
                        await PageDialogService.DisplayAlertAsync("錯誤訊息", "Email格式不符", "確認");

                        return;
                    }

                    // Rejects both an empty value and the untouched placeholder.
                    if (recmdName.IsEmpty() || recmdName == defaultRecmdName)
                    {
                        await PageDialogService.DisplayAlertAsync("輸入提示", "請選擇從哪得知這個APP", "確認");
                        return;
                    }
                    #endregion
                    // Combines the ids received through navigation with the edited form fields.
                    ITB_O_0103 request = new ITB_O_0103() { openType = OauthType, openId = OpenId, phone = Phone, email = Email, photo = Photo, recmdName = recmdName, recmdNote = recmdNote };
                    ShowLoading("處理資訊", "", true);

                    ITB_O_0103R result = await ApiCentre.Instance.Request0103(request);
                    HideLoading();
                    // Only "0" continues; any other result is shown as a toast and the user stays
                    // on the form.
                    if (result.result == "0")
                    {
                        ContinueLogin(result);
                    }
                    else
                    {
                        DataCentre.Instance.ToastMessage(result);
                    }
                }
                catch (Exception)
                {
                    // Any exception, including a failed request, hides the indicator without a
                    // message.
                    HideLoading();
                }
            });

            RecmdCommand = new DelegateCommand(async () =>
            {
                try
                {
                    ShowLoading("處理資訊", "", true);

                    // The list of referral choices is fetched again each time the command runs.
                    ITB_O_0121R result = await ApiCentre.Instance.Request0121();
                    HideLoading();
                    if (result.result == "0")
                    {
                        // An empty list shows no sheet and leaves recmdName unchanged.
                        if (result.list.Any())
                        {
                            // The sheet has a cancel button and no destructive button; picking
                            // cancel keeps the current value, and any other pick replaces it.
                            var recmdSheetAction = await PageDialogService.DisplayActionSheetAsync("", "取消", null, result.list.ToArray());
                            if (recmdSheetAction != "取消")
                            {
                                recmdName = recmdSheetAction;
                            }
                        }
                    }
                    else
                    {
                        // Uses the message-string form of ToastMessage here, unlike the
                        // whole-result form in SendCommand.
                        DataCentre.Instance.ToastMessage(result.message, false);
                    }
                }
                catch (Exception)
                {
                    HideLoading();
                }
            });
            #endregion

            #endregion
        }

        /// <summary>
        /// The token and OPEN_ID mode are written to LoginInfo before navigating, so they are in
        /// place when Page_0_1_8 opens. That page gets the same LoginType and Phone keys that
        /// Page_0_1_2 sends with MEMBER. Exceptions are swallowed.
        /// </summary>
        public async void ContinueLogin(ITB_O_0103R result)
        {
            try
            {
                DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.OPEN_ID;
                DataCentre.Instance.LoginInfo.MemberToken = result.memberToken;
                NavigationParameters param = new NavigationParameters();
                param.Add("LoginType", ELoginMode.OPEN_ID);
                param.Add("Phone", Phone);
                await NavigationService.NavigateAsync($"Page_0_1_8", param);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Each value is copied only when its key is present and holds a string, so a missing key
        /// keeps the empty default. The keys match those added by Page_0_1_1's OpenIDLogin, and the
        /// phone and email become editable starting values of the form.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (parameters.ContainsKey("openType"))
            {
                if (parameters["openType"] is string openType)
                {
                    OauthType = openType;
                }
            }

            if (parameters.ContainsKey("openId"))
            {
                if (parameters["openId"] is string openId)
                {
                    OpenId = openId;
                }
            }

            if (parameters.ContainsKey("phone"))
            {
                if (parameters["phone"] is string phone)
                {
                    Phone = phone;
                }
            }

            if (parameters.ContainsKey("email"))
            {
                if (parameters["email"] is string email)
                {
                    Email = email;
                }
            }

            if (parameters.ContainsKey("Photo"))
            {
                if (parameters["Photo"] is string photo)
                {
                    Photo = photo;
                }
            }
        }
    }
}
