using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PRISALIN.Support;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TorlaZa.Models;
using Xamarin.Forms;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// Base of every page view model: the services, the loading overlay, the back and appearing
    /// commands, and the handling of server results shared by all pages.
    /// </summary>
    public class Page_Base_ViewModel : BaseBindableClass, INavigationAware
    {
        public INavigationService NavigationService { get; set; }
        public IPageDialogService PageDialogService { get; set; }

        private string _title = "";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// 連點防護
        /// </summary>
        private bool _isFuctionEnable = true;
        public bool IsFuctionEnable
        {
            get { return _isFuctionEnable; }
            set { SetProperty(ref _isFuctionEnable, value); }
        }

        /// <summary>
        /// Set by a page that starts navigating; cleared whenever this page is navigated to or
        /// from.
        /// </summary>
        public bool IsNavigationBusy { get; set; }

        public bool IsInitialized { get; set; }

        /// <summary>
        /// True while the page is shown (set by PageBase).
        /// </summary>
        public bool IsCurrentPage { get; set; }

        public bool IsLogin => !string.IsNullOrEmpty(Settings.MemberToken);

        /// <summary>
        /// 車票起訖文字大小
        /// </summary>
        public double 車票起訖文字大小 => 22 * BasicFont;

        /// <summary>
        /// Run by PageBase on every appearance.
        /// </summary>
        public ICommand AppearingCommand { get; set; }
        public ICommand DisappearingCommand { get; set; }
        public ICommand BackCommand { get; set; }

        /// <summary>
        /// Pushes the page whose name is the command parameter.
        /// </summary>
        public ICommand NavigateCommand { get; set; }

        /// <summary>
        /// BottomBar 的分頁: 首頁, 客運購票, 交通票券, 旅運探索, 會員. Each tab starts a new stack
        /// on the home page.
        /// </summary>
        public ICommand MainPageCommand { get; set; }
        public ICommand BookingPageCommand { get; set; }
        public ICommand BookingMenuCommand { get; set; }
        public ICommand OfferPageCommand { get; set; }
        public ICommand MemberPageCommand { get; set; }

        public Page_Base_ViewModel()
        {
            BackCommand = new DelegateCommand(async () => await GoBack());
            NavigateCommand = new DelegateCommand<string>(async page => await NavigationService.NavigateAsync(page));

            MainPageCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1"));
            BookingPageCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_1_1"));
            BookingMenuCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_2_0_0"));
            OfferPageCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_3_1_1"));
            MemberPageCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("/NavigationPage/Page_1_1_1/Page_5_1_1"));
        }

        #region Navigation
        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            IsNavigationBusy = false;
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            IsNavigationBusy = false;
        }

        public async Task GoBack()
        {
            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Opens the url in Page_WebView, pushed on navigationPath.
        /// </summary>
        public async void OpenUrl(string url, string title = "", bool bottomBarVisible = false, string navigationPath = "", string closeConfirmMsg = "")
        {
            try
            {
                var param = new NavigationParameters();
                param.Add("Title", title);
                param.Add("Source", url);
                param.Add("BottomBarVisible", bottomBarVisible);
                param.Add("CloseConfirmMsg", closeConfirmMsg);
                await NavigationService.NavigateAsync(navigationPath + "Page_WebView", param);
            }
            catch (Exception ex)
            {
                ExcLogWriteLine(ex);
            }
        }

        /// <summary>
        /// Removes every page of that type from the current navigation stack.
        /// </summary>
        public void ClearPageFromNavigationStack(string pageName)
        {
            var navigation = Application.Current?.MainPage?.Navigation;
            if (navigation == null)
                return;
            foreach (var page in navigation.NavigationStack.Where(w => w?.GetType().Name == pageName).ToList())
                navigation.RemovePage(page);
        }

        public void RemovePage(string pageName) => ClearPageFromNavigationStack(pageName);

        public async Task PushPopupAsync(PopupPage page)
        {
            await PopupNavigation.Instance.PushAsync(page);
        }

        public async Task PopPopupAsync()
        {
            await PopupNavigation.Instance.PopAsync();
        }
        #endregion

        #region Loading
        public void ShowLoading(string text = "", string text2 = "", bool blackBackGround = false)
        {
            DataCentre.Instance.ShowLoading(text, text2, blackBackGround);
        }

        public void HideLoading()
        {
            DataCentre.Instance.HideLoading();
        }
        #endregion

        /// <summary>
        /// True when the server answered "0". With checkToken, a message about the token means the
        /// account was signed in elsewhere, so the user is offered the login page. Any other
        /// failure is the caller's to show.
        /// </summary>
        public async Task<bool> VerifyResponse(ResponseBase response, bool checkToken = false)
        {
            if (response?.result == "0")
                return true;

            if (checkToken && response != null && response.message.Contains("token"))
            {
                if (await PageDialogService.DisplayAlertAsync("", "您的帳號已被重複登入", "重新登入", "取消"))
                    await NavigationService.NavigateAsync("/NavigationPage/Page_0_1_1");
            }
            return false;
        }

        public Color GetStaticResourceColor(string key)
        {
            return DataCentre.Instance.GetStaticResourceColor(key);
        }

        public void IssueLogWriteLine(string message)
        {
            Debug.WriteLine($"[{GetType().Name}] {message}");
        }

        public void ExcLogWriteLine(Exception ex)
        {
            Debug.WriteLine($"[{GetType().Name}] {ex}");
        }
    }
}
