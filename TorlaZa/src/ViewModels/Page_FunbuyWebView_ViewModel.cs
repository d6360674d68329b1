using Prism.Navigation;
using Prism.Services;

namespace TorlaZa.ViewModels
{
    /// <summary>
    /// The shop's web view: the same parameters as Page_WebView (Title, Source, BottomBarVisible,
    /// NavigationBarVisible, CloseConfirmMsg).
    /// </summary>
    public class Page_FunbuyWebView_ViewModel : Page_WebView_ViewModel
    {
        public Page_FunbuyWebView_ViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
            LoadingImageSource = "funbuy24_loading.gif";
        }
    }
}
