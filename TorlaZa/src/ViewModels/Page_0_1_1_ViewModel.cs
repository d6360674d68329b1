/*
 * Drives the login choice screen: member login, guest entry, registration, and third-party sign-in
 * through Google, Facebook, Line and Apple. Each third-party path ends in OpenIDLogin, which sends
 * a provider code and the provider's user id to Request0104 and routes on the returned result
 * code. Google and Apple results arrive through a callback or an awaited call inside their
 * commands. Line and Facebook results come back as navigation parameters handled in OnNavigatedTo,
 * or through the static App.PostSuccessFacebookAction delegate set in the constructor. A
 * successful login writes into the shared DataCentre.Instance.LoginInfo and then resumes any
 * ticket search or product purchase saved on DataCentre.
 */
using System;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using static TorlaZa.ViewModels.Page_OAuth_ViewModel;
using Xamarin.Auth;
using TorlaZa.Models;
using Toolbox.Interface;
using Toolbox.AppleSignIn;
using Utility.Toolbox.Extensions;
using Xamarin.Essentials;

namespace TorlaZa.ViewModels
{
    public class Page_0_1_1_ViewModel : Page_Base_ViewModel
    {

        /// <summary>
        /// Bound visibility of the third-party login buttons, recomputed each time AppearingCommand
        /// runs.
        /// </summary>
        private bool _Login3rdVisible;
        public bool Login3rdVisible
        {
            get { return _Login3rdVisible; }
            set { SetProperty(ref _Login3rdVisible, value); }
        }

        /// <summary>
        /// Set only from AppearingCommand, as iOS and Login3rdVisible together, so it is false
        /// whenever third-party login is hidden.
        /// </summary>
        private bool _IsIOS;
        public bool IsIOS
        {
            get { return _IsIOS; }
            set { SetProperty(ref _IsIOS, value); }
        }

        public ICommand MemberLoginCommand { set; get; }
        public ICommand GuestLoginCommand { set; get; }
        public ICommand GoogleLoginCommand { set; get; }
        public ICommand LineLoginCommand { set; get; }
        public ICommand RegisterCommand { set; get; }
        public ICommand FacebookCommand { set; get; }

        /// <summary>
        /// Resolved once in the constructor through DependencyService and used only by
        /// SignInWithAppleCommand.
        /// </summary>
        IAppleSignInService appleSignInService;

        ////add for apple login
        public event EventHandler OnSignIn = delegate { };
        public ICommand SignInWithAppleCommand { get; set; }

        public Page_0_1_1_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            #region Constructor

            NavigationService = navigationService;
            PageDialogService = pageDialogService;

            appleSignInService = DependencyService.Get<IAppleSignInService>();

            // Runs each time the page appears, so the visibility flags follow any change to
            // DataCentre's review value between visits; it also hides any loading indicator.
            AppearingCommand = new DelegateCommand(() =>
            {
                // Third-party buttons show when DataCentre's review value differs from the
                // device version or review.IsEmpty() holds.
                Login3rdVisible = DataCentre.Instance.review != DependencyService.Get<IDevice>().Version || DataCentre.Instance.review.IsEmpty();
                // Reads Login3rdVisible after the line above has set it, so the order of these two
                // assignments matters.
                IsIOS = Device.RuntimePlatform == Device.iOS && Login3rdVisible;
                HideLoading();
            });

            MemberLoginCommand = new DelegateCommand(async () =>
            {
                try
                {
                    #region [會員登入]
                    // Relative navigation pushes the member login page onto the current stack;
                    // navigation exceptions are swallowed.
                    await NavigationService.NavigateAsync($"Page_0_1_2");
                    #endregion
                }
                catch (Exception)
                {

                }
            });

            GuestLoginCommand = new DelegateCommand(async () =>
            {
                try
                {
                    #region [訪客]
                    // The leading slash makes this an absolute navigation, replacing the stack
                    // with a navigation page rooted at Page_1_1_1.
                    await NavigationService.NavigateAsync($"/{Page_Navigate_Key.NavigationPage}/Page_1_1_1");
                    #endregion
                }
                catch (Exception)
                {

                }
            });

            RegisterCommand = new DelegateCommand(async () =>
            {
                try
                {
                    #region [會員註冊]
                    await NavigationService.NavigateAsync($"Page_0_3_1");
                    #endregion
                }
                catch (Exception)
                {

                }
            });


            FacebookCommand = new DelegateCommand(() =>
            {
                try
                {
                    // Not awaited, so the try only catches exceptions thrown synchronously before
                    // NavigateAsync returns its task.
                    NavigationService.NavigateAsync($"Page_Facebook");
                }
                catch (Exception)
                {

                }
            });

            GoogleLoginCommand = new DelegateCommand(() =>
            {
                try
                {
                    // The callback hides both loading layers before checking the user, so the
                    // indicator is cleared even when user is null and no login follows; only a
                    // non-null user goes on to OpenIDLogin with code GP.
                    DataCentre.Instance.GoogleManager.Login((user, e) =>
                    {
                        DataCentre.Instance.HideLoading();
                        DependencyService.Get<ILodingPageService>().ClearLoading();
                        if (user != null)
                        {
                            // Picture is turned into a string with ToString before being passed as
                            // the picture URL.
                            OpenIDLogin("GP", user.id, user.Name, user.Email, user.Picture.ToString());
                        }
                    });
                }
                catch (Exception)
                {
                    // Only exceptions thrown while starting Login reach here; the callback does
                    // its own loading cleanup.
                    DataCentre.Instance.HideLoading();
                }
            });

            SignInWithAppleCommand = new DelegateCommand(async () =>
            {
                try
                {
                    // A null account ends the command with no state change; any exception from the
                    // sign-in service is swallowed.
                    var account = await appleSignInService.SignInAsync();
                    if (account != null)
                    {
                        // The flag and the Apple user id are stored before OnSignIn fires and
                        // before OpenIDLogin runs, so they persist even when the server login that
                        // follows fails.
                        Preferences.Set("LoggedIn", true);

                        await SecureStorage.SetAsync("AppleUserIdKey", account.UserId);

                        OnSignIn?.Invoke(this, null);

                        // No email or picture is supplied on this path, so empty strings reach
                        // LoginInfo or the parameters sent to Page_0_1_7.
                        OpenIDLogin("AP", account.UserId, account.Name, "", "");
                    }
                }
                catch (Exception)
                {
                }
            });

            LineLoginCommand = new DelegateCommand(async () =>
                                 {
                                     try
                                     {
                                         // Line login is delegated to Page_OAuth with
                                         // AuthorizationType.Line; OnNavigatedTo below handles a
                                         // User that arrives under the "Line" key.
                                         NavigationParameters param = new NavigationParameters();
                                         param.Add("LoginType", AuthorizationType.Line);
                                         await NavigationService.NavigateAsync($"Page_OAuth", param);
                                     }
                                     catch (Exception)
                                     {
                                         DataCentre.Instance.HideLoading();
                                     }
                                 });
            #endregion

            // Static hook: each new instance of this view model overwrites it, so a Facebook token
            // delivered through App reaches the most recently constructed instance.
            App.PostSuccessFacebookAction = new Action<string>(async token =>
                                            {
                                                try
                                                {
                                                    // Asks the Facebook Graph "me" endpoint for id,
                                                    // name, picture and email with the token; the
                                                    // picture URL passed on is built from the user id
                                                    // rather than taken from the response.
                                                    FacebookResponse user = await ApiCentre.Instance.FacebookUserInfoAsync("https://graph.facebook.com/me?fields=id" + ",name,picture,email" + "&access_token=" + token);
                                                    OpenIDLogin("FB", user.id, user.name, user.email, "http://graph.facebook.com/" + user.id + "/picture?type=large");
                                                }
                                                catch (Exception)
                                                {
                                                    // A failed user-info request only hides the loading
                                                    // indicator; no message is shown.
                                                    DataCentre.Instance.HideLoading();
                                                }
                                            });
        }


        /// <summary>
        /// Shared final step for every third-party login in this class. It is async void, so
        /// callers cannot await it and every exception is caught here. Request0104 gets the
        /// provider code (GP, AP, FB or Line) and the provider's user id, and result.result picks
        /// the next screen.
        /// </summary>
        async void OpenIDLogin(string oauthType, string openId, string name, string email, string pictireUrl)
        {

            try
            {
                #region [登入]
                DataCentre.Instance.ShowLoading("處理登入資訊", "");
                var result = await ApiCentre.Instance.Request0104(oauthType, openId);
                // Hidden before the switch, so the failure cases only need to show a toast.
                DataCentre.Instance.HideLoading();
                switch (result.result)
                {
                    // Success: the provider's name and email and the returned member token fill
                    // the shared LoginInfo, and the mode is marked OPEN_ID.
                    case "0":
                        {
                            DataCentre.Instance.LoginInfo.Name = name;
                            DataCentre.Instance.LoginInfo.Email = email;
                            DataCentre.Instance.LoginInfo.MemberToken = result.memberToken;
                            DataCentre.Instance.LoginInfo.LoginMode = ELoginMode.OPEN_ID;

                            DataCentre.Instance.ChangeLoadingText("載入用戶資訊", "");
                            // Awaited before any navigation so Request0110 finishes first; its
                            // response is not read here.
                            var response0104 = await ApiCentre.Instance.Request0110();

                            NavigationParameters param = new NavigationParameters();

                            // Pending work is resumed in this order: a saved ticket search
                            // condition first, then a saved product id, otherwise the home stack.
                            // Each saved value is cleared after its navigation so it is resumed
                            // only once. The parameter key is the exact string "Conditon", which
                            // the receiving page must read by that string.
                            if (DataCentre.Instance.TicketSearchCondition != null)
                            {
                                param.Add("Conditon", DataCentre.Instance.TicketSearchCondition);
                                IsNavigationBusy = true;
                                // The absolute path rebuilds the whole stack: navigation page,
                                // Page_1_1_1, Page_2_1_1, then Page_2_1_2 on top.
                                await NavigationService.NavigateAsync($"/{Page_Navigate_Key.NavigationPage}/{Page_Navigate_Key.Page_1_1_1}/{Page_Navigate_Key.Page_2_1_1}/Page_2_1_2", param);
                                DataCentre.Instance.TicketSearchCondition = null;
                            }
                            else if (!string.IsNullOrEmpty(DataCentre.Instance.ProductShoppingID))
                            {
                                param.Add("id", DataCentre.Instance.ProductShoppingID);
                                IsNavigationBusy = true;
                                // Relative navigation pushes the product page on top of this login
                                // screen.
                                await NavigationService.NavigateAsync($"Page_3_1_2", param);
                                DataCentre.Instance.ProductShoppingID = "";
                            }
                            else
                            {
                                await NavigationService.NavigateAsync($"/{Page_Navigate_Key.NavigationPage}/{Page_Navigate_Key.Page_1_1_1}");
                            }
                        }
                        break;
                    // These result codes send the user to Page_0_1_7 with the provider type, id,
                    // email, picture URL and the phone returned by the server; the display name is
                    // not forwarded.
                    case "S001":
                    case "S004":
                    case "S006":
                    case "S007":
                    case "S052":
                        {

                            DependencyService.Get<IDevice>().ToastMessage(result);
                            NavigationParameters param = new NavigationParameters();
                            param.Add("openType", oauthType);
                            param.Add("openId", openId);
                            param.Add("email", email);
                            param.Add("Photo", pictireUrl);
                            param.Add("phone", result.Phone);
                            await NavigationService.NavigateAsync($"Page_0_1_7", param);
                        }
                        break;
                    case "S046":
                    case "S047":
                    case "S002":
                        {
                            // Same routing as the group above, with an extra HideLoading call
                            // before the toast.
                            DataCentre.Instance.HideLoading();
                            DependencyService.Get<IDevice>().ToastMessage(result);
                            NavigationParameters param = new NavigationParameters();
                            param.Add("openType", oauthType);
                            param.Add("openId", openId);
                            param.Add("email", email);
                            param.Add("Photo", pictireUrl);
                            param.Add("phone", result.Phone);
                            await NavigationService.NavigateAsync($"Page_0_1_7", param);
                        }
                        break;
                    // S003 and any unlisted code only show the server result as a toast and leave
                    // the user on this page.
                    case "S003":
                        {
                            DependencyService.Get<IDevice>().ToastMessage(result);
                        }
                        break;
                    default:
                        {
                            DependencyService.Get<IDevice>().ToastMessage(result);
                        }
                        break;
                }
                #endregion
            }
            catch (Exception)
            {
                DataCentre.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Handles login results that arrive by navigation. A User under "Line" is checked first
        /// and returns, so a FacebookToken in the same parameters is then ignored. A FacebookToken
        /// string is turned into user info and passed to OpenIDLogin as FB. Values of other types
        /// under either key are skipped.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            try
            {
                if (parameters.ContainsKey("Line"))
                {
                    if (parameters["Line"] is User user)
                    {
                        // Clears the loading page before OpenIDLogin shows its own indicator.
                        DependencyService.Get<ILodingPageService>().ClearLoading();
                        OpenIDLogin("Line", user.Id, user.Name, user.Email, user.PictureUrl);
                        return;
                    }
                }

                if (parameters.ContainsKey("FacebookToken"))
                {
                    if (parameters["FacebookToken"] is string token)
                    {
                        var user = await ApiCentre.Instance.FacebookUserInfoAsync("https://graph.facebook.com/me?fields=id" + ",name,picture,email" + "&access_token=" + token);
                        OpenIDLogin("FB", user.id, user.name, user.email, "http://graph.facebook.com/" + user.id + "/picture?type=large");
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Xamarin.Auth completion handler: it proceeds only when authentication succeeded and the
        /// account carries an access_token property, then takes the same user-info and OpenIDLogin
        /// path as the constructor's Facebook delegate; otherwise it does nothing.
        /// </summary>
        private async void OnFacebookAuthCompleted(object s, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                if (e.Account.Properties.ContainsKey("access_token"))
                {
                    string accessToken = e.Account.Properties["access_token"];

                    var user = await ApiCentre.Instance.FacebookUserInfoAsync("https://graph.facebook.com/me?fields=id" + ",name,picture,email" + "&access_token=" + accessToken);
                    OpenIDLogin("FB", user.id, user.name, user.email, "http://graph.facebook.com/" + user.id + "/picture?type=large");
                }
            }
        }
    }
}
